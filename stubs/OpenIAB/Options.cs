// Stand-in for OpenIAB: the settings given to OpenIAB.init; kept, not acted on.
using System.Collections.Generic;

namespace OnePF
{
	public class Options
	{
		public int discoveryTimeoutMs = 5000;
		public bool checkInventory = true;
		public int checkInventoryTimeoutMs = 10000;
		public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER;
		public string[] prefferedStoreNames = new string[0];
		public string[] availableStoreNames = new string[0];
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}
}
