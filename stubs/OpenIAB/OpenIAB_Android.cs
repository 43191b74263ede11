// Stand-in for OpenIAB: the Android store names.
namespace OnePF
{
	public class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}
}
