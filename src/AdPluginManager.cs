/*
 * Wraps the Appodeal SDK to show rewarded videos and to report how each one ended. Init sets
 * logging, test mode and network options, initializes the rewarded video type with the caller's
 * consent flag, and registers this object for its callbacks. ShowRewardedVideo records a placement
 * in adLocationInManager and shows an ad. onRewardedVideoFinished sets videoFinshed. On close, the
 * Wait coroutine pauses one second and then passes that flag to the screen that matches the stored
 * placement. It then logs an ad_viewed analytics event and turns music back on. Init has to run
 * before any show, because it is the call that registers the callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SonicBloom.Koreo.Demos;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using GoogleMobileAds.Api;
using System;
using Firebase.Analytics;

public class AdPluginManager : MonoBehaviour, IRewardedVideoAdListener, IPermissionGrantedListener
{
    public static event Action<int, string> OnShowRewardedVideo;
    public static event Action<bool> OnRewardeVideoClosedCall;
    /// <summary>
    /// Set to false before each show and set to true only by onRewardedVideoFinished, so Wait
    /// reports false for a video closed before the reward.
    /// </summary>
    private bool videoFinshed = false;
    private bool testingToggle = false;
    private bool loggingToggle = false;
    /// <summary>
    /// Placement of the most recent ShowRewardedVideo call; Wait picks its handler from it.
    /// FirstTimeShowRewardedVideo does not change it, so that video's close is handled for the
    /// previous placement.
    /// </summary>
    private AdLocation adLocationInManager = AdLocation.None;
    private string appKey = "YOUR_APPODEAL_APP_KEY";

    private void Awake()
    {
        // Passes this as the permission listener, so the results arrive at
        // writeExternalStorageResponse and accessCoarseLocationResponse below.
        Appodeal.requestAndroidMPermissions(this);
    }
    public bool IsAdAvailable()
    {
        return Appodeal.canShow(Appodeal.REWARDED_VIDEO);
    }
    /// <summary>
    /// Every setting below is applied before Appodeal.initialize, and the consent flag is handed to
    /// it unchanged.
    /// </summary>
    public void Init(bool consent)
    {
        //Initialize Appodeal plugin
        if (loggingToggle)
        {
            Appodeal.setLogLevel(Appodeal.LogLevel.Verbose);
        }
        else
        {
            Appodeal.setLogLevel(Appodeal.LogLevel.None);
        }

        // Both toggles are private fields that start as false.
        Appodeal.setTesting(testingToggle);

                // Disable all permission checks
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();
        // Disable *child-directed treatment of the user* in Appodeal SDK.
        Appodeal.setChildDirectedTreatment(false);
        //Mute videos if calls are muted on the device for *Video and *Rewarded Video ad types
        Appodeal.muteVideosIfCallsMuted(true);
        //Disable ad network
        Appodeal.disableNetwork(Networks.amazon_ads);
        Appodeal.disableNetwork(Networks.facebook);
        Appodeal.disableNetwork(Networks.inmobi);
        Appodeal.disableNetwork(Networks.openx);
        Appodeal.disableNetwork(Networks.smaato);
        Appodeal.disableNetwork(Networks.yandex);


        // Only the rewarded video type is initialized here.
        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO, consent);

        // Routes the SDK's rewarded events to the onRewardedVideo* methods of this instance.
        Appodeal.setRewardedVideoCallbacks(this);

    }
    public void ShowRewardedVideo(AdLocation adLocation)
    {
        //Show Appodeal Rewarded Video
        adLocationInManager = adLocation;
        // While the profile reports 0 for the first ad, GameController.ShowAppodeal takes over and
        // nothing is shown here, but the placement is already stored for a later close.
        if (GameController.instance.profile.GetHasSeenFirstAd() == 0)
        {
            GameController.instance.ShowAppodeal();
        }
        else
        {
            // If no ad is ready, nothing happens and no callback will follow.
            if (Appodeal.canShow(Appodeal.REWARDED_VIDEO))
            {                
                //Only turn off the music if it is on
                if (GameController.instance.profile.GetMusicEnabled() == 1) AudioManager.instance.SetMusicActive(0);

                videoFinshed = false;
                // The enum name, for example "PTC", is sent as the Appodeal placement name.
                Appodeal.show(Appodeal.REWARDED_VIDEO, adLocation.ToString());
            }
        }
    }

    public void FirstTimeShowRewardedVideo()
    {
        //Show Appodeal Rewarded Video
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO))
        {
            //Only turn off the music if it is on
            if (GameController.instance.profile.GetMusicEnabled() == 1) AudioManager.instance.SetMusicActive(0);

            videoFinshed = false;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }
    /// <summary>
    /// Appodeal.onResume is called each time the app regains focus.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            Appodeal.onResume();
        }
    }

    public void writeExternalStorageResponse(int result)
    {
    }

    public void accessCoarseLocationResponse(int result)
    {
    }
    
    public void onRewardedVideoExpired()
    {
        Debug.Log("AdMAnager::onRewardedVideoExpired");
    }

    /// <summary>
    /// The isFinished argument is not read; the result comes from videoFinshed. The coroutine is
    /// started by name, so renaming Wait breaks it.
    /// </summary>
    public void onRewardedVideoClosed(bool isFinished)
    {
        Debug.Log("AdMAnager::onRewardedVideoClosed" + this.adLocationInManager);
        StartCoroutine("Wait");
    }

IEnumerator Wait()
{
// Handlers run one second after the close callback, not inside it.
yield return new WaitForSeconds(1);
    // Each placement has its own branch. None, GarageRepair, MysteryBoxDoubler and SkipMission
    // only log; CashDoubler, Repairs, PTC and MainMenu pass videoFinshed to a screen.
    if (this.adLocationInManager == AdLocation.None)
    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.None + "Status::");
    }
    else if (this.adLocationInManager == AdLocation.CashDoubler)
    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.CashDoubler + "Status::" + GameplayManager.instance);
        if (GameplayManager.instance != null)
        {
            GameplayManager.instance.CashDoubled(videoFinshed);
           }
    }
    else if (this.adLocationInManager == AdLocation.GarageRepair)
    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.GarageRepair + "Status::");
    }
    else if (this.adLocationInManager == AdLocation.Repairs)
    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.Repairs + "Status::");
        // The handler runs only if a GarageMenuScript is present in the loaded scenes.
        if (FindObjectOfType<GarageMenuScript>() != null)
        {
            FindObjectOfType<GarageMenuScript>().OnRewardeVideoClosedCallHandler(videoFinshed);
        }
    }
    else if (this.adLocationInManager == AdLocation.MysteryBoxDoubler)
    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.MysteryBoxDoubler + "Status::");
    }
    else if (this.adLocationInManager == AdLocation.SkipMission)
    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.SkipMission + "Status::");
    }
    else if (this.adLocationInManager == AdLocation.PTC)
    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.PTC + "Status::");
        GameplayManager.instance.ContinueGame(true, videoFinshed);
    }
    else if (this.adLocationInManager == AdLocation.MainMenu)

    {
        Debug.Log("Rewarded Video closed, finished:  Locoation::" + AdLocation.MainMenu + "Status::");
        // Finds the menu by its hierarchy path and expects a RewardedVideoManager on it.
        if (GameObject.Find("Canvas/MainMenuScreen") != null)
        {
            Debug.Log("GameObjectName" + GameObject.Find("Canvas/MainMenuScreen").name);
            GameObject.Find("Canvas/MainMenuScreen").GetComponent<RewardedVideoManager>().RewardedVideoShownCallBack(videoFinshed);
        }
    }
  
        
    // This event is logged for every placement, including None.
    Dictionary<string, object> eventData = new Dictionary<string, object>();
    eventData.Add("location", this.adLocationInManager.ToString());
    eventData.Add("user_total_ads_viewed", ProgressManager.Stats.TotalAdsViewed);
    AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.ad_viewed.ToString(), eventData);

    //resume game music
    if (GameController.instance.profile.GetMusicEnabled() == 1) AudioManager.instance.SetMusicActive(1);
}

    public  void onRewardedVideoFinished(double amount, string name)
    {
        Debug.Log("AdManger::onRewardedVideoFinished");
        // Read by Wait after the close callback.
        videoFinshed = true;


     }
    public void onRewardedVideoLoaded(bool precache)
    {
        Debug.Log("AdMAnager::onRewardedVideoLoaded");       
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("AdMAnager::onRewardedVideoFailedToLoad");
    }

    public void onRewardedVideoShown()
    {
        Debug.Log("AdMAnager::onRewardedVideoShown");
    }
}
