// Stand-in for UnityEngine: a spring joint's settings as state (nothing is simulated).
namespace UnityEngine
{
	public class SpringJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 connectedAnchor;
		public float spring;
		public float damper;
		public float minDistance;
		public float maxDistance;
	}
}
