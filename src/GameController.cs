/*
 * Keeps one controller alive across scene loads to carry state between them. This state covers
 * whether Gameplay runs as a race, the chosen race event, the menu screen the Title scene should
 * open, and the rolled mystery box type. Awake keeps the first instance and destroys any later
 * duplicate. The mystery box methods roll 1 to 100, turn the roll into a tier, and store it for
 * the Show methods.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

    public static GameController instance;
	[SerializeField]private GameObject appodealPrefab;
	[SerializeField]private GameObject mysteryBoxScreenPrefab;
	[HideInInspector]public PlayerProfile profile;
	[HideInInspector]public TutorialManager tutorialManager;
	public Vector3 lastTappedPos = new Vector3(0f,0f,0f);
	private int mysteryBoxType = 0;
	private int raceMysteryBoxType = 0;
	public String firebaseCallback = string.Empty;

    private bool raceMode = false;
	private RaceEventItem currentRaceEventItem;
	private bool firebaseCallbackShown;
	public int carID;
	public int raceMenu;
	private MenuType menuType;

	void Awake () {
		// This also runs on a duplicate, but it sets only that object's own field before the
		// object is destroyed.
		SetMenuType(MenuType.MainMenuScreen);

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
			profile = GetComponent<PlayerProfile> ();
			tutorialManager = GetComponent<TutorialManager> ();
            
        }
        else
        {
            Destroy(this.gameObject);
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	public void CallAdPluginManagerInit(){
		// Ad plugin initialisation happens only for a stored result of 1 or 0. Any other value
		// skips it.
		if (profile.GetResultGdprSdk () == 1) {
			FindObjectOfType<AdPluginManager> ().Init (true);
		} else if(profile.GetResultGdprSdk () == 0) {
			FindObjectOfType<AdPluginManager> ().Init (false);
		}
	}

	public void SetFirebaseCallBack(String inputString){
		firebaseCallback = inputString;
	}
	public void SetFirebaseCallBackShown(bool value){
		firebaseCallbackShown = value;
	}
	public bool GetFirebaseCallBackShown(){
		return firebaseCallbackShown;
	}
	public void LoadRace(RaceEventItem raceEventItem)
	{
		// Race mode and the event are set before the scene loads so Gameplay can read them through
		// GetRaceMode and GetCurrentRace.
		raceMode = true;
		currentRaceEventItem = raceEventItem;
		SceneManager.LoadScene("Gameplay");
		// Gameplay scenes use a shadow distance of 150, and LoadMenu sets 30 for the title.
		QualitySettings.shadowDistance = 150;
	}
	public void LoadMenu(MenuType mt)
	{
		QualitySettings.shadowDistance = 30;
		SetMenuType (mt);
		SceneManager.LoadScene("Title");
	}
    public void LoadGameplay(bool RaceMode)
    {
        // The stored race event is left unchanged here.
        raceMode = RaceMode;
		SceneManager.LoadScene("Gameplay");
		QualitySettings.shadowDistance = 150;
    }
	public bool GetRaceMode(){ 
		return raceMode;
	}
	public RaceEventItem GetCurrentRace(){
		return currentRaceEventItem;
	}
	public MenuType GetMenuType(){
		return menuType;
	}
	public void SetMenuType(MenuType mt){
		menuType = mt;
	}
	public void ShowAppodeal(){
		Instantiate (appodealPrefab, GameObject.Find ("Canvas").transform);
	}
	public int DetermineMysteryBox(){
		// The integer upper bound is exclusive, so the roll is 1 to 100. Rolls 1 to 65 give type 1
		// (65%), 66 to 95 give type 2 (30%), and 96 to 100 give type 3 (5%). The method returns
		// the roll, not the type.
		int ran = UnityEngine.Random.Range (1,101);
		Debug.Log (ran);

		if (ran > 0 && ran < 66) {
			mysteryBoxType = 1;
		} else if (ran > 65 && ran < 96) {
			mysteryBoxType = 2;
		} else if(ran > 95 && ran < 101) {
			mysteryBoxType = 3;
		}
		return ran;
	}
	public int GetMysteryBox(){
		return mysteryBoxType;
	}
	public void SetMysteryBox(int i){
		mysteryBoxType = i;
	}
	public void ShowMysteryBox(){
		GameObject mysteryBoxInstance = Instantiate (mysteryBoxScreenPrefab);
		mysteryBoxInstance.GetComponent<MysteryBoxScript> ().ShowMysteryBox (mysteryBoxType);
	}

	public int DetermineRaceMysteryBox(){
		int ran = UnityEngine.Random.Range (1,101);
		Debug.Log (ran);

		// Same split as DetermineMysteryBox, mapped to types 4, 5 and 6. The result goes into the
		// same mysteryBoxType field.
		if (ran > 0 && ran < 66) {
			mysteryBoxType = 4;
		} else if (ran > 65 && ran < 96) {
			mysteryBoxType = 5;
		} else if(ran > 95 && ran < 101) {
			mysteryBoxType = 6;
		}
		return ran;
	}
	public void DetermineVideoRewardMysteryBox(){
		int ran = UnityEngine.Random.Range (1,101);
		Debug.Log (ran);

		if (ran > 0 && ran < 66) {
			mysteryBoxType = 1;
		} else if (ran > 65 && ran < 96) {
			mysteryBoxType = 2;
		} else if(ran > 95 && ran < 101) {
			mysteryBoxType = 3;
		}
		// The rewarded-video box is rolled ahead of time and kept in the profile, separate from
		// mysteryBoxType.
		GetComponent<PlayerProfile>().SetRewardedVideoMysteryBox (mysteryBoxType);
	}
	public void ShowVideoRewardMysteryBox(){
		Debug.Log ("Dev: <color=green> rewarded mystery box " + profile.GetRewardedVideoMysteryBox() + "</color>");
		GameObject mysteryBoxInstance = Instantiate (mysteryBoxScreenPrefab);
		mysteryBoxInstance.GetComponent<MysteryBoxScript> ().ShowMysteryBox (profile.GetRewardedVideoMysteryBox());
		// The box just shown is the one rolled earlier, and a new one is rolled here for the next
		// reward.
		DetermineVideoRewardMysteryBox ();
	}
   
}
