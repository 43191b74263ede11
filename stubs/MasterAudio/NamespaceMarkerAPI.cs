// Stand-in for MasterAudio: keeps the namespace DarkTonic.MasterAudioAPI that scripts import; it holds no type the scripts use.
namespace DarkTonic.MasterAudioAPI
{
	internal static class NamespaceMarkerAPI
	{
	}
}
