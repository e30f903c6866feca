using System;
using UnityEngine;

/// <summary>
/// Turns a press, drag and release of the mouse or finger into one swipe: its direction is the
/// larger axis of the move, and a move shorter than minDistanceForSwipe is no swipe.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
	public static event Action<SwipeData> OnSwipe;

	[SerializeField]
	float minDistanceForSwipe = 20f;

	Vector2 pressPosition;
	bool pressed;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			pressPosition = Input.mousePosition;
			pressed = true;
		}
		else if (pressed && Input.GetMouseButtonUp(0))
		{
			pressed = false;
			DetectSwipe(pressPosition, Input.mousePosition);
		}
	}

	void DetectSwipe(Vector2 start, Vector2 end)
	{
		float dx = end.x - start.x;
		float dy = end.y - start.y;
		if (dx * dx + dy * dy < minDistanceForSwipe * minDistanceForSwipe)
		{
			return;
		}

		SwipeData data = new SwipeData();
		data.StartPosition = start;
		data.EndPosition = end;
		if (Mathf.Abs(dx) > Mathf.Abs(dy))
		{
			data.Direction = dx > 0 ? SwipeDirection.Right : SwipeDirection.Left;
		}
		else
		{
			data.Direction = dy > 0 ? SwipeDirection.Up : SwipeDirection.Down;
		}

		if (OnSwipe != null)
		{
			OnSwipe(data);
		}
	}
}
