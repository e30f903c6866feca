// Stands in for UnityEngine.Collision and ContactPoint: built by the host or a test and handed to the game with SendMessage.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point;

		public ContactPoint(Vector3 point) { this.point = point; }
	}

	public class Collision
	{
		Rigidbody body;

		public GameObject gameObject { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];

		public Collision() { }

		public Collision(GameObject other, params ContactPoint[] contacts)
		{
			gameObject = other;
			this.contacts = contacts;
		}

		// The other object's Rigidbody unless one is set.
		public Rigidbody rigidbody
		{
			get { return body != null || gameObject == null ? body : gameObject.GetComponent<Rigidbody>(); }
			set { body = value; }
		}

		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
	}
}
