using UnityEngine;

public static class MyMath
{
	/// <summary>
	/// True when the circle touches or overlaps the axis-aligned rectangle: the point of the
	/// rectangle nearest the centre lies within the radius.
	/// </summary>
	public static bool CircleRectangleIntersectTest(Rect rect, Vector2 center, float radius)
	{
		float dx = center.x - Mathf.Clamp(center.x, rect.x, rect.x + rect.width);
		float dy = center.y - Mathf.Clamp(center.y, rect.y, rect.y + rect.height);
		return dx * dx + dy * dy <= radius * radius;
	}
}
