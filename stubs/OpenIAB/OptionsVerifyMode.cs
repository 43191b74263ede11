// Stand-in for OpenIAB: how purchases are verified against the store keys.
namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING = 0,
		VERIFY_SKIP = 1,
		VERIFY_ONLY_KNOWN = 2
	}
}
