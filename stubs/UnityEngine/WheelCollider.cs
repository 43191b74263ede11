// Stand-in for UnityEngine: a wheel collider's settings as state, tested as the box around the wheel.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public float mass = 1f;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public WheelFrictionCurve forwardFriction = WheelFrictionCurve.Default;
		public WheelFrictionCurve sidewaysFriction = WheelFrictionCurve.Default;

		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
	}
}
