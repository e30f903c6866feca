// Stands in for UnityEngine.Rigidbody: holds its values; no physics step moves the body.
namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezeRotationX = 1,
		FreezeRotationZ = 2
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool freezeRotation { get; set; }
		public bool isKinematic { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		// Torque in the body's own axes, taken as an angular acceleration for this frame (no mass or inertia).
		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			Vector3 w = angularVelocity + transform.rotation * torque * Time.deltaTime;
			if (w.magnitude > maxAngularVelocity)
				w = w.normalized * maxAngularVelocity;
			angularVelocity = w;
		}
	}
}
