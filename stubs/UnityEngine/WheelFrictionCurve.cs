// Stand-in for UnityEngine: a wheel's friction settings as state.
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float extremumSlip;
		public float extremumValue;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;

		internal static WheelFrictionCurve Default
		{
			get
			{
				WheelFrictionCurve c = new WheelFrictionCurve();
				c.extremumSlip = 1f; c.extremumValue = 20000f; c.asymptoteSlip = 2f; c.asymptoteValue = 10000f; c.stiffness = 1f;
				return c;
			}
		}
	}
}
