/*
 * Paces rewarded video ads through three unlock slots, each held as a DateTime.ToBinary value
 * written out as decimal text and spaced eight hours apart. Start restores the slots from the one
 * timestamp the profile keeps, or creates them from the current time on first use. Update recounts
 * every frame how many slot times have passed, which drives the counter, the countdown and the
 * button state. The button opens a confirmation popup headed by the stored box tier. Confirming
 * plays the ad, and the close callback grants the mystery box and moves the slots forward through
 * AdRewardSeen, which reads the count from the latest Update.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RewardedVideoManager : MonoBehaviour
{
    /// <summary>
    /// Unlock times of the three slots. Only the first is persisted, and Start rebuilds the other
    /// two from it by adding 8 and 16 hours.
    /// </summary>
    private string firstTimeReward;
    private string secondTimeReward;
    private string thirdTimeReward;
    /// <summary>
    /// Number of slots whose time has passed, refreshed by Update each frame. AdRewardSeen picks
    /// its branch from this value, so it reflects the last frame before the ad closed.
    /// </summary>
    private int rewardedVideosCount = 0;

    [SerializeField]
    GameObject AdWaitingOverlay;
    [SerializeField]
    private Button rewardedAdsButton;
    [SerializeField]
    private TextMeshProUGUI adsAvailableText;
    [SerializeField]
    private TextMeshProUGUI timeRemainingText;
    [SerializeField]
    private GameObject adConfirmationPopup;
    [SerializeField]
    private GameObject ratingsPopup;

    /// <summary>
    /// Only one heading is shown. RewardedVideoButtonCallBack picks it from the stored box tier 1,
    /// 2 or 3.
    /// </summary>
    [SerializeField]
    private GameObject commonHeading;
    [SerializeField]
    private GameObject epicHeading;
    [SerializeField]
    private GameObject rareHeading;

    /// <summary>
    /// Update shows the animated images while at least one ad is ready and the still images while
    /// none is.
    /// </summary>
    [SerializeField]
    private GameObject animVideoImage;
    [SerializeField]
    private GameObject animMysteryBox;
    [SerializeField]
    private GameObject videoImage;
    [SerializeField]
    private GameObject mysteryBox;

    [SerializeField]
    private GameObject adNotAvailablePopup;

    public void ShowAdNotAvailablePopUp() {
        adNotAvailablePopup.SetActive(true);
    }

    public void AdNotAvailableOkCalback() {
        adNotAvailablePopup.SetActive(false);
    }

    private void Start()
    {
        adConfirmationPopup.SetActive(false);
        if (GameController.instance.profile.CheckIfRewardedVideoExists())
        {
            firstTimeReward = GameController.instance.profile.GetFirstRewardedVideoAd();

            // The stored text is parsed back to its 64-bit binary form. With a saved first slot T,
            // the others become T+8h and T+16h, so one saved value rebuilds the whole schedule.
            Int64 firstReward = Convert.ToInt64(firstTimeReward);
            DateTime dtfirstReward = DateTime.FromBinary(firstReward);

            secondTimeReward = dtfirstReward.AddHours(8).ToBinary().ToString();
            thirdTimeReward = dtfirstReward.AddHours(16).ToBinary().ToString();
        }
        else
        {
            Debug.Log("Velmeria: No ads previously");
            SetRewardedVideoTimesForFirstTime();
        }
        
    }

    /// <summary>
    /// only when we open the ads for the first time
    /// </summary>
    private void SetRewardedVideoTimesForFirstTime() {
        // With nothing saved, the first slot is set to now, so one ad is ready from the next
        // frame.
        DateTime currenttime = System.DateTime.Now;
        
        firstTimeReward = currenttime.ToBinary().ToString();
        secondTimeReward = currenttime.AddHours(8).ToBinary().ToString();
        thirdTimeReward = currenttime.AddHours(16).ToBinary().ToString();

        // Only the first slot is saved, matching how Start restores the other two.
        GameController.instance.profile.SetFirstRewardedVideoAd(firstTimeReward);

        Debug.Log("Velmeria: <color=green> determining mystery box fo the first time </color>");
        // Asks GameController for the box tier that RewardedVideoButtonCallBack later reads back
        // through GetRewardedVideoMysteryBox.
        GameController.instance.DetermineVideoRewardMysteryBox();
    }

   
    public void RewardedVideoButtonCallBack() {
        adConfirmationPopup.SetActive(true);

        Debug.Log("Velmeria: <color=green>rewarded video ad mystery box: " + GameController.instance.profile.GetRewardedVideoMysteryBox() + "</color>");
        int videoRewardBox = GameController.instance.profile.GetRewardedVideoMysteryBox();
        // A tier other than 1, 2 or 3 leaves the headings as they were.
        if (videoRewardBox == 1)
        {
            commonHeading.gameObject.SetActive(true);
            epicHeading.gameObject.SetActive(false);
            rareHeading.gameObject.SetActive(false);
        }
        else if (videoRewardBox == 2)
        {
            commonHeading.gameObject.SetActive(false);
            epicHeading.gameObject.SetActive(true);
            rareHeading.gameObject.SetActive(false);
        }
        else if (videoRewardBox == 3)
        {
            commonHeading.gameObject.SetActive(false);
            epicHeading.gameObject.SetActive(false);
            rareHeading.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Plays the ad before the popup is closed. In the editor, the reward callback has already run
    /// by the time the popup hides.
    /// </summary>
    public void ConfirmShowRewardedVideo() {
        ShowRewardedVideo();
        adConfirmationPopup.SetActive(false);
    }

    public void DontShowRewardedVideo() {
        adConfirmationPopup.SetActive(false);
    }

    void ShowRewardedVideo()
    {
        // In the editor the ad is requested without an availability check and the finish callback
        // runs at once with true. The reward, the slot advance and the rating check therefore all
        // run straight away.
        if (Application.isEditor)
        {
            FindObjectOfType<AdPluginManager>().ShowRewardedVideo(AdLocation.MainMenu);
            RewardedVideoShownCallBack(true);
            return;
        }

        // Each FindObjectOfType call searches the scene again. If no ad is ready, the player sees
        // only the not-available popup and no slot is used.
        if (FindObjectOfType<AdPluginManager>().IsAdAvailable())
        {
            FindObjectOfType<AdPluginManager>().ShowRewardedVideo(AdLocation.MainMenu);
            // The overlay stays up until the video's close callback hides it.
            AdWaitingOverlay.SetActive(true);
        }
        else
        {
            // Ad is not available
            ShowAdNotAvailablePopUp();
        }

    }

    public void RewardedVideoShownCallBack(bool videoFinshed)
    {
        // The overlay goes whatever the outcome; only a finished video grants the box and
        // advances the unlock queue.
        AdWaitingOverlay.SetActive(false);
        if (videoFinshed)
        {
            GameController.instance.ShowVideoRewardMysteryBox();
            AdRewardSeen();
            // The rating popup is shown only after a finished video, and only when
            // GetSessionsSinceRatingsPopup returns true.
            if (ratingsPopup.GetComponent<RatingController>().GetSessionsSinceRatingsPopup())
            {
                ratingsPopup.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Counts the slots whose time is strictly earlier than now, giving 0 to 3. Example: slots at
    /// 9:00, 17:00 and 1:00 the next day, checked at 18:00, give 2. Start runs before the first
    /// Update, so the strings are set before this parses them.
    /// </summary>
    public int SetAdsAvailable()
    {
        int count = 0;

        DateTime currenttime = System.DateTime.Now;

        // get time of first ad
        Int64 firstReward = Convert.ToInt64(firstTimeReward);
        DateTime dtfirstReward = DateTime.FromBinary(firstReward);
        if (currenttime > dtfirstReward)
        {
            count++;
        }

        // get time of second ad
        Int64 secondReward = Convert.ToInt64(secondTimeReward);
        DateTime dtSecondReward = DateTime.FromBinary(secondReward);
        if (currenttime > dtSecondReward)
        {
            count++;
        }

        // get time of third ad
        Int64 thirdReward = Convert.ToInt64(thirdTimeReward);
        DateTime dtThirdReward = DateTime.FromBinary(thirdReward);
        if (currenttime > dtThirdReward)
        {
            count++;
        }


        return count;
    }

    /// <summary>
    /// Builds the countdown to the first slot, which Update shows only when no ad is ready. A time
    /// already past is clamped to zero.
    /// </summary>
    string GetTimeRemainingForUnlockString()
    {
        Int64 firstReward = Convert.ToInt64(firstTimeReward);
        DateTime dtfirstReward = DateTime.FromBinary(firstReward);
        TimeSpan timeLeft = dtfirstReward - System.DateTime.Now;

        if (timeLeft < TimeSpan.Zero)
            timeLeft = TimeSpan.Zero;

        // Parts are added from largest to smallest. Every part except days starts with a space, so
        // text without days has a leading space.
        string timeRemaining = string.Empty;

        int days = Mathf.Abs(timeLeft.Days);
        if (days > 0)
        {
            

            timeRemaining = timeRemaining + days + "d";
        }
        
        int hours = Mathf.Abs(timeLeft.Hours);
        // Hours are dropped once the wait reaches 30 days.
        if (hours > 0 && days < 30)
        {
            

            timeRemaining = timeRemaining + " " + hours + "h";
        }

        int minutes = Mathf.Abs(timeLeft.Minutes);
        // Minutes are dropped whenever at least a day remains.
        if (minutes > 0 && days <= 0)
        {
            
            timeRemaining = timeRemaining + " " + minutes + "m";
        }

        int seconds = Mathf.Abs(timeLeft.Seconds);
        // Seconds appear only under an hour, including " 0 s" at zero. Examples: 1 day 4 h 10 m
        // gives "1d 4h", 2 h 5 m 30 s gives " 2h 5m", and 3 m 10 s gives " 3m 10 s".
        if (seconds >= 0 && hours <= 0 && days <= 0)
        {
            

            timeRemaining = timeRemaining + " " + seconds + " s";
        }


        return timeRemaining;
    }

    /// <summary>
    /// Moves the slots forward after a finished ad, choosing the branch from the ready count seen
    /// by the last Update. With a count of 0, the slots stay unchanged and are only saved again.
    /// </summary>
    public void AdRewardSeen() {
        // have the first ad selected
        if (rewardedVideosCount == 1)
        {
            // One ready: the used slot drops out and a new one is added 8 hours after the last.
            // Example: slots T, T+8h and T+16h become T+8h, T+16h and T+24h, so none is ready
            // until T+8h.
            firstTimeReward = secondTimeReward;
            secondTimeReward = thirdTimeReward;

            Int64 secondReward = Convert.ToInt64(thirdTimeReward);
            DateTime secondDateReward = DateTime.FromBinary(secondReward);
            thirdTimeReward = secondDateReward.AddHours(8).ToBinary().ToString();

            Debug.Log("Velmeria: <color=green>Ï determining mystery box when you have seen ad </color>");
            GameController.instance.profile.SetFirstRewardedVideoAd(firstTimeReward);
        }
        else if (rewardedVideosCount == 3)
        {
            // All three ready: the two remaining slots stay ready and the freed slot reopens 8
            // hours from now. They stay 8 hours apart, so the saved first slot rebuilds all three.
            DateTime currenttime = DateTime.Now;
            firstTimeReward = currenttime.AddHours(-8).ToBinary().ToString();
            secondTimeReward = currenttime.ToBinary().ToString();
            thirdTimeReward = currenttime.AddHours(8).ToBinary().ToString();
        }
        else if (rewardedVideosCount == 2)
        {
            // Two ready: the schedule restarts from now. On the next frame one ad is ready again,
            // and the next opens in 8 hours.
            DateTime currenttime = DateTime.Now;
            firstTimeReward = currenttime.ToBinary().ToString();
            secondTimeReward = currenttime.AddHours(8).ToBinary().ToString();
            thirdTimeReward = currenttime.AddHours(16).ToBinary().ToString();
        }
        // Saved after every branch, so a restart resumes from the advanced schedule.
        GameController.instance.profile.SetFirstRewardedVideoAd(firstTimeReward);

    }

    private void Update()
    {

        // Recomputed every frame, so slots unlock on time without a separate timer.
        rewardedVideosCount = SetAdsAvailable();

        adsAvailableText.text = rewardedVideosCount.ToString();

        // With nothing ready, the button is disabled and the countdown shown. Otherwise the
        // countdown is cleared and the animated images replace the still ones.
        if (rewardedVideosCount == 0)
        {
            timeRemainingText.text = GetTimeRemainingForUnlockString();
            rewardedAdsButton.interactable = false;
            animVideoImage.SetActive(false);
            animMysteryBox.SetActive(false);
            mysteryBox.SetActive(true);
            videoImage.SetActive(true);
        }
        else
        {
            rewardedAdsButton.interactable = true;
            timeRemainingText.text = string.Empty;
            animVideoImage.SetActive(true);
            animMysteryBox.SetActive(true);
            mysteryBox.SetActive(false);
            videoImage.SetActive(false);
        }

        // In Unity, Escape is the Android back key. Here it only closes the confirmation popup,
        // and only when that popup is open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }

    public void HandleAndroidBackButton()
    {
        if (adConfirmationPopup.activeInHierarchy)
        {
            DontShowRewardedVideo();
        }
    }

}
