// Stand-in for UnityEngine: a low-pass filter that is only on or off here.
namespace UnityEngine
{
	public class AudioLowPassFilter : Behaviour
	{
	}
}
