// Stands in for UnityEngine.Camera: renders nothing; projects points through a pinhole at its transform.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		// x and y 0..1 across the view (0.5 at its centre), z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 p = new Quaternion(-r.x, -r.y, -r.z, r.w) * (position - transform.position);
			float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
			float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			if (p.z == 0f)
				return new Vector3(0.5f, 0.5f, 0f);
			return new Vector3(0.5f + p.x / (p.z * h * aspect) / 2f, 0.5f + p.y / (p.z * h) / 2f, p.z);
		}
	}
}
