// Stand-in for UnityEngine: how AddForce/AddTorque change a Rigidbody's velocities.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}
}
