// Stand-in for UnityEngine: a force and torque that the Rigidbody step adds to its body every physics step.
namespace UnityEngine
{
	public class ConstantForce : Behaviour
	{
		public Vector3 force;
		public Vector3 relativeForce;
		public Vector3 torque;
		public Vector3 relativeTorque;
	}
}
