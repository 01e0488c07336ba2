// Stand-in for the BxAds plug-in's listener interface: BxAds calls these when an ad it showed has closed.
namespace BxLib.BxAds {
	public interface IBXListener {
		void onAdLoadClosed();
		void onAdWinClosed();
		void onAdLoseClosed();
		void onAdExitClosed();
		void onAdRewardedClosed();
	}
}
