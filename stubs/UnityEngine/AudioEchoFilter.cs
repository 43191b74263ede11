// Stand-in for UnityEngine: an echo filter that is only on or off here.
namespace UnityEngine
{
	public class AudioEchoFilter : Behaviour
	{
	}
}
