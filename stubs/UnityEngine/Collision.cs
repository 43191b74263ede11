// Stand-in for UnityEngine: what an OnCollision* message carries; the host or a test builds it.
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];

		public Collision() { }
		public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			this.collider = collider;
			this.rigidbody = collider != null ? collider.attachedRigidbody : null;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}

		public GameObject gameObject { get { return collider != null ? collider.gameObject : (rigidbody != null ? rigidbody.gameObject : null); } }
		public Transform transform { get { return collider != null ? collider.transform : (rigidbody != null ? rigidbody.transform : null); } }
	}
}
