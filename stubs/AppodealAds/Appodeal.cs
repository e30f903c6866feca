// Stands in for the Appodeal ads SDK. No ad network: no rewarded video is loaded unless a run sets
// `rewardedVideoLoaded`. Once initialized for rewarded videos, canShow answers that flag; show
// with one loaded tells the listener it was shown, finished and closed (finished), and uses it up.
// The other settings are accepted and ignored.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public enum LogLevel
		{
			None,
			Verbose
		}

		public const int REWARDED_VIDEO = 128;

		// Device side: a rewarded video is loaded and ready.
		public static bool rewardedVideoLoaded;

		static int initializedTypes;
		static IRewardedVideoAdListener rewardedVideoListener;

		public static void initialize(string appKey, int adTypes, bool hasConsent)
		{
			initializedTypes |= adTypes;
			Console.WriteLine("[Appodeal] initialize " + adTypes + " consent=" + hasConsent);
		}

		public static bool canShow(int adTypes)
		{
			return (adTypes & REWARDED_VIDEO) != 0 && (initializedTypes & REWARDED_VIDEO) != 0 && rewardedVideoLoaded;
		}

		public static bool show(int adTypes)
		{
			return show(adTypes, "default");
		}

		public static bool show(int adTypes, string placement)
		{
			if (!canShow(adTypes))
				return false;
			rewardedVideoLoaded = false;
			Console.WriteLine("[Appodeal] rewarded video shown at " + placement);
			var listener = rewardedVideoListener;
			if (listener != null)
			{
				listener.onRewardedVideoShown();
				listener.onRewardedVideoFinished(1, "reward");
				listener.onRewardedVideoClosed(true);
			}
			return true;
		}

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
		{
			rewardedVideoListener = listener;
		}

		// Takes src's own IPermissionGrantedListener (not visible from here); no permission
		// dialog exists on this device, so nothing is asked and no answer comes back.
		public static void requestAndroidMPermissions(object listener)
		{
		}

		public static void setLogLevel(LogLevel logLevel) { }
		public static void setTesting(bool test) { }
		public static void disableLocationPermissionCheck() { }
		public static void disableWriteExternalStoragePermissionCheck() { }
		public static void setChildDirectedTreatment(bool value) { }
		public static void muteVideosIfCallsMuted(bool value) { }
		public static void disableNetwork(string network) { }
		public static void onResume() { }
	}
}
