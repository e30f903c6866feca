/*
 * Drives the main-menu scene. Each BaseMenu in menusList is initialised once in Start, and
 * ShowMenu then enables the menus whose Type matches the requested type and disables the rest.
 * Requests come in directly or through the EVENT_SHOW_MENU event, whose payload is cast to
 * MenuType. ShowMenu also moves one shared camera onto a per-screen anchor, sets its field of
 * view, swaps the garage, costume and main-menu scene groups, and records the last other active
 * menu in previousMenu. Update polls GameController for a pending Firebase callback message and
 * shows it once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {
    /// <summary>
    /// Anchor transforms. ShowMenu copies the position, rotation and scale of one of them onto the
    /// shared camera for the garage, main/shop or gear screen.
    /// </summary>
    [SerializeField]
    Transform garageCamera;
    [SerializeField]
    Transform mainMenuCamera;
    [SerializeField]
    Transform costumeMenuCamera;
    [SerializeField]
    GameObject camera;
    [SerializeField]
    GameObject garageRoom;
    [SerializeField]
    GameObject garageItems;
    [SerializeField]
    GameObject costumeItems;
    [SerializeField]
    GameObject mainMenuGroupParent;
    [SerializeField]
    GameObject garageGroupParent;
    [SerializeField]
    GameObject ratingsPopup;
    [SerializeField]
    GameObject[] tempCharacterGroups;
    [SerializeField]
    GameObject hudBar;
    [SerializeField]
    GameObject firebaseCallBackPopup;

    /// <summary>
    /// Every menu the controller switches between. ShowMenu compares each entry's Type with the
    /// requested type, so two entries with the same Type are enabled together.
    /// </summary>
    [SerializeField]
    List<BaseMenu> menusList = new List<BaseMenu>();

    /// <summary>
    /// Set by ShowMenu to the type of an active menu that differs from the one being opened. If no
    /// other menu is active, it keeps its old value.
    /// </summary>
    public MenuType previousMenu;
    public bool isFromRaceEvent;
    public bool canOpenBundles=false;

    // Use this for initialization
    void Start() {
		// Costume PlayerPrefs are seeded first, and only on the first run. Time is set back to
		// normal speed, and the garage stays hidden until a garage or gear screen is shown.
		SaveCostumeToPlayerPrefs ();
        Time.timeScale = 1;
        garageRoom.SetActive(false);
        garageItems.SetActive(false);

        Debug.Log("DEBUG: Cars: " + InventoryManager.SportsCars.CarsList.Count + ", Tops: " + InventoryManager.ClothingTops.ItemsList.Count + ", Bottoms: " + InventoryManager.ClothingBottoms.ItemsList.Count + ", Accessories: " + InventoryManager.ClothingAccessories.ItemsList.Count + ", Footwear: " + InventoryManager.Footwear.ItemsList.Count);
        Debug.Log("DEBUG: Missions: " + ProgressManager.MissionsManager.MissionsList.Count + ", Current: " + ProgressManager.MissionsManager.ActiveMissions.Count);

        // Every menu is initialised before the listener is registered and before the first
        // ShowMenu call, so the first Enable and Disable calls reach initialised menus.
        for (int i = 0; i < menusList.Count; i++)
        {
            menusList[i].Init();
        }
        // Publishers must pass a MenuType as the payload, because the listener casts it directly.
        EventManager.StartListening(Constants.EVENT_SHOW_MENU, data => ShowMenu((MenuType)data));
        ShowMenu(GameController.instance.GetMenuType());
        // The ratings popup is hidden after the first ShowMenu. Only CheckIfShowRatingsPopup turns
        // it back on.
        ratingsPopup.SetActive(false);
    }

    void Update() {
        // The popup opens once, when GameController holds a non-empty message that is not yet
        // marked as shown. Setting the flag right away stops it reopening on the next frame.
        if (!GameController.instance.GetFirebaseCallBackShown() && GameController.instance.firebaseCallback != string.Empty) {
            EnableFirebaseCallBackPopup();
            GameController.instance.SetFirebaseCallBackShown(true);
        }
    }

    void EnableFirebaseCallBackPopup() {
        firebaseCallBackPopup.SetActive(true);
        // The message goes into a child found by the relative path SettingContainer/Text, so
        // renaming or moving that child breaks the lookup.
        firebaseCallBackPopup.transform.Find("SettingContainer/Text").GetComponent<Text>().text = GameController.instance.firebaseCallback;
    }

    public void ShowMenu(MenuType type) {
        // First pass: if several menus are active, the last one in menusList with a different Type
        // wins. A menu already of the requested type is skipped, so showing the current screen
        // again leaves previousMenu as it was.
        for (int i = 0; i < menusList.Count; i++) {
            if (menusList[i].gameObject.activeSelf) {
                Debug.Log("Dev: <color=green> Previous Menu " + menusList[i].Type + "</color>");
                if (type != menusList[i].Type) {
                    previousMenu = menusList[i].Type;
                }
            }
        }
            // Second pass: each matching menu is enabled and logs one nav_menu analytics event
            // with the menu name, and every other menu is disabled.
            for (int i = 0; i < menusList.Count; i++) {
            if (menusList[i].Type == type) {
                menusList[i].Enable();
                Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
                analyticsParams.Add("menu_opened", type.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.nav_menu.ToString(), analyticsParams);
            }
            else {
                menusList[i].Disable();
            }
        }


        // Only the garage, main/shop and gear screens move the camera and swap scene groups. Any
        // other type leaves them as the previous screen set them.
        if (type == MenuType.GarageScreen) {
            camera.transform.position = new Vector3(garageCamera.transform.position.x, garageCamera.transform.position.y, garageCamera.transform.position.z);
            camera.transform.rotation = new Quaternion(garageCamera.transform.rotation.x, garageCamera.transform.rotation.y, garageCamera.transform.rotation.z, garageCamera.transform.rotation.w);
            camera.transform.localScale = new Vector3(garageCamera.transform.localScale.x, garageCamera.transform.localScale.y, garageCamera.transform.localScale.z);
			// Field of view differs per screen: 100.2 for the garage, 60 for main and shop, and
			// 57.5 for gear.
			camera.GetComponent<Camera> ().fieldOfView = 100.20f;

            garageRoom.SetActive(true);
            garageItems.SetActive(true);
            mainMenuGroupParent.SetActive(false);
            costumeItems.SetActive(false);
        } else if (type == MenuType.MainMenuScreen || type == MenuType.ShopScreen) {
            camera.transform.position = new Vector3(mainMenuCamera.transform.position.x, mainMenuCamera.transform.position.y, mainMenuCamera.transform.position.z);
            camera.transform.rotation = new Quaternion(mainMenuCamera.transform.rotation.x, mainMenuCamera.transform.rotation.y, mainMenuCamera.transform.rotation.z, mainMenuCamera.transform.rotation.w);
            camera.transform.localScale = new Vector3(mainMenuCamera.transform.localScale.x, mainMenuCamera.transform.localScale.y, mainMenuCamera.transform.localScale.z);
			camera.GetComponent<Camera> ().fieldOfView = 60f;

            mainMenuGroupParent.SetActive(true);
            garageRoom.SetActive(false);
            garageItems.SetActive(false);
            costumeItems.SetActive(false);
        } else if (type == MenuType.GearScreen) {

            camera.transform.position = new Vector3(costumeMenuCamera.transform.position.x, costumeMenuCamera.transform.position.y, costumeMenuCamera.transform.position.z);
            camera.transform.rotation = new Quaternion(costumeMenuCamera.transform.rotation.x, costumeMenuCamera.transform.rotation.y, costumeMenuCamera.transform.rotation.z, costumeMenuCamera.transform.rotation.w);
            camera.transform.localScale = new Vector3(costumeMenuCamera.transform.localScale.x, costumeMenuCamera.transform.localScale.y, costumeMenuCamera.transform.localScale.z);
			camera.GetComponent<Camera> ().fieldOfView = 57.5f;

            garageRoom.SetActive(true);
            mainMenuGroupParent.SetActive(false);
            garageItems.SetActive(false);
            costumeItems.SetActive(true);
        }
        // The mystery box screen hides the HUD and turns the whole camera off. Every other type
        // turns the HUD on but leaves the camera alone; among these methods, only HideMysteryBox
        // reactivates it.
        if (type == MenuType.MysteryBoxScreen) {
            hudBar.SetActive(false);
            camera.SetActive(false);
        } else {
            hudBar.SetActive(true);
        }
    }

	//---Save in the PlayerPrefs initially
	public void SaveCostumeToPlayerPrefs(){
		// Runs only while the Top0 key is absent, so values already written are never overwritten
		// here. It creates Top, Bottom and Shoes keys 0 to 6, with index 0 set to 2 and the rest
		// set to 0, and Accessories keys 0 to 9, all set to 0.
		if (PlayerPrefs.HasKey ("Top0")) {
			return;
		}
		for(int index=0; index<7; index++){
			if (index == 0) {
				PlayerPrefs.SetInt ("Top" + index, 2);
				PlayerPrefs.SetInt ("Bottom" + index, 2);
				PlayerPrefs.SetInt ("Shoes" + index, 2);
			} else {
				PlayerPrefs.SetInt ("Top" + index, 0);
				PlayerPrefs.SetInt ("Bottom" + index, 0);
				PlayerPrefs.SetInt ("Shoes" + index, 0);
			}
		}
		for (int index = 0; index < 10; index++) {
			PlayerPrefs.SetInt ("Accessories" + index, 0);
		}

	}
    
    /// <summary>
    /// Hides only the HUD bar. Unlike ShowMenu for the mystery box screen, it leaves the camera
    /// active.
    /// </summary>
    public void ShowMysteryBox() {
        hudBar.SetActive(false);
    }

    
    public void HideMysteryBox() {
        hudBar.SetActive(true);
        camera.SetActive(true);
    }

    public void CheckIfShowRatingsPopup() {
        // The popup opens only when RatingController reports true. It is never hidden here.
        if(ratingsPopup.GetComponent<RatingController>().GetSessionsSinceRatingsPopup()) {
            ratingsPopup.SetActive(true);
        }
    }
}
