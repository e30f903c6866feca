/*
 * Drives a three-panel consent popup. Start shows only the initial panel, and the agree and
 * decline buttons store 1 or 0 through the profile's SetResultGdprSdk and switch to the matching
 * result panel. The back action destroys the popup, but first plays a rewarded video if the
 * profile says no first ad has been seen. The Escape key is routed to these same callbacks
 * according to which panel is active.
 */
using UnityEngine;

public class AppoDealContainer : MonoBehaviour {

    [SerializeField] private GameObject initialDetails;
    [SerializeField] private GameObject agreedDetails;
    [SerializeField] private GameObject notAgreedDetails;

    // Use this for initialization
    void Start()
    {
        initialDetails.SetActive(true);
        agreedDetails.SetActive(false);
        notAgreedDetails.SetActive(false);
    }

    public void AgreedButtonCallBack()
    {
        GameController.instance.profile.SetResultGdprSdk(1);
        initialDetails.SetActive(false);
        agreedDetails.SetActive(true);
    }

    public void NotAgreedButtonCallBack()
    {
        GameController.instance.profile.SetResultGdprSdk(0);
        initialDetails.SetActive(false);
        notAgreedDetails.SetActive(true);
    }

    /// <summary>
    /// Opens the privacy-policy web page in the device's browser.
    /// </summary>
    public void LearnMoreCallBack()
    {
        Application.OpenURL("https://www.appodeal.com/privacy-policy");
    }

    public void BackButtonCallBack()
    {
        // The flag is set to 1 before the video is requested, so only the first close of this
        // popup triggers it.
        if (GameController.instance.profile.GetHasSeenFirstAd() == 0)
        {
            GameController.instance.profile.SetHasSeenFirstAd(1);
            FindObjectOfType<AdPluginManager>().FirstTimeShowRewardedVideo();
        }
        Destroy(this.gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }

    public void HandleAndroidBackButton()
    {
        if (agreedDetails.gameObject.activeInHierarchy)
        {
            BackButtonCallBack();
        }
        else if (notAgreedDetails.gameObject.activeInHierarchy)
        {
            BackButtonCallBack();
        }
        else
        {
           // On the initial panel, Escape records a decline and shows the declined panel rather
           // than closing; a second press then closes the popup.
           NotAgreedButtonCallBack();
        }
    }
}
