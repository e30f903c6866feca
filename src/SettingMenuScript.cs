using UnityEngine;
using Firebase.Messaging;
using Firebase;
using Firebase.Analytics;
using Firebase.DynamicLinks;
using System.Security.Cryptography;
using UnityEngine.UI;

/// <summary>
/// Runs the settings screen. Its buttons open the privacy and terms pages, show the ad consent
/// dialog and the story, and close the screen. Opening and closing are animated by Update, which
/// eases the local scale toward target. On open the scale starts at 0.75 and eases up to 1. On
/// close it eases down to 0.1 and then switches to the main menu.
/// </summary>
public class SettingMenuScript : BaseMenu {
    [SerializeField]
    private GameObject appodealContainer;
    [SerializeField]
    private GameObject storyContainer;

    Vector3 normalScale = new Vector3(1, 1, 1);
    Vector3 target = new Vector3(1, 1, 1);
    bool canLerp;
    bool canClose;
    
    public override void Disable()
    {
        base.gameObject.SetActive(false);
    }

    public override void Enable()
    {
        gameObject.SetActive(true);

        // Starts the open animation from 75% scale; Update eases it to normalScale.
        base.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        target = normalScale;
        canLerp = true;
    }
 
	public void PrivacyPolicyCallback()
	{
		Debug.Log ("PrivacyPolicyCallback");
		Application.OpenURL("https://www.studio.example/privacy-policy");
	}

	public void TOSPolicyCallback()
	{
		Debug.Log ("TOSPolicyCallback");
		Application.OpenURL("https://www.studio.example/terms-of-service");
    }
	public void AdsPrivacyCallback ()
	{
		Debug.Log ("AdsPrivacyCallback");
        GameController.instance.ShowAppodeal();
	}

	public void PrivacyCallback ()
	{
		Debug.Log ("PrivacyCallback");
	}
	public void AppodealAgreed ()
	{
		Debug.Log ("Agreed Appodeal");
		appodealContainer.SetActive (false);
	}
	public void AppodealIgnored ()
	{
		Debug.Log ("Agreed Ignored");
		appodealContainer.SetActive (false);
	}
	public void ShowStory ()
	{
		storyContainer.SetActive (true);
		storyContainer.GetComponent<StoryScreen> ().StartStory ();
	}
    public void HomeButtonCallback()
    {
        Debug.Log("HomeButton Pressed ");
        // Closing does not switch menus here; Update does that once the shrink reaches the 0.1
        // scale.
        target = new Vector3(0.1f,0.1f,0.1f);
        canClose = true;
    }
    private void Update()
    {
        if (canLerp)
        {
            // Each frame moves a share of deltaTime times 20 of the remaining distance, and the
            // scale snaps to the target once it is within 0.005.
            base.gameObject.transform.localScale = Vector3.Lerp(base.gameObject.transform.localScale, target, Time.deltaTime * 20);
            if ((base.gameObject.transform.localScale - target).magnitude < 0.005)
            {
                canLerp = false;
                base.gameObject.transform.localScale = target;
            }
        }
        if (canClose)
        {
            base.gameObject.transform.localScale = Vector3.Lerp(base.gameObject.transform.localScale, target, Time.deltaTime * 20);
            if ((base.gameObject.transform.localScale - target).magnitude < 0.005)
            {
                base.gameObject.transform.localScale = target;
                canClose = false;
                menuController.ShowMenu(MenuType.MainMenuScreen);
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }
    public void HandleAndroidBackButton()
    {
        var appoDealContainers = FindObjectsOfType<AppoDealContainer>();
        // Escape only closes the settings when no AppoDealContainer object is found.
        if (appoDealContainers.Length <= 0)
        {
            HomeButtonCallback();
        }
    }
}
