// Stands in for Appodeal's rewarded-video listener interface: the callbacks the Appodeal
// stand-in makes to the listener set with setRewardedVideoCallbacks.
namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded(bool precache);
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(double amount, string name);
		void onRewardedVideoClosed(bool finished);
		void onRewardedVideoExpired();
	}
}
