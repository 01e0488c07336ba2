// Stand-in for OpenIAB's init options (OnePF.Options and its enums): they only hold what the game sets.
using System.Collections.Generic;

namespace OnePF {
	public enum OptionsVerifyMode { VERIFY_EVERYTHING }

	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options {
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
		public bool checkInventory;
		public Dictionary<string, string> storeKeys;
	}
}
