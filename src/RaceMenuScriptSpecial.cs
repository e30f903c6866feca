/*
 * Runs the special race menu. When enabled, it binds two fixed entries of the race manager's event
 * list to its event containers and refreshes them. The tab highlight follows GameController's
 * raceMenu number rather than a local selection, and ChangeLocation always resets it to the
 * default with no button group shown. Choosing an event raises the final race loadout popup only
 * for unlocked events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceMenuScriptSpecial : BaseMenu {

	public Sprite[] RaceRewardsIcons;
	public Sprite[] neon;
	public Sprite[] snow;
	public Sprite[] desert;

	[SerializeField]
	GameObject neonButtons;
	[SerializeField]
	GameObject snowButtons;
	[SerializeField]
	GameObject desertButtons;

	[SerializeField]
	GameObject neonUp;
	[SerializeField]
	GameObject snowUp;
	[SerializeField]
	GameObject desertUp;
	[SerializeField]
	GameObject raceMapImage;
	[SerializeField]
	GameObject raceEventDetails;
	[SerializeField]
	GameObject raceEventButtons;
	[SerializeField]
	GameObject[] raceEventContainers;
	[SerializeField]
	GameObject cancelRacePopUp1;
	[SerializeField]
	GameObject cancelRacePopUp2;
	[SerializeField]
	GameObject switchDestinationPopup;



	public override void OnEnabled() {
		InitializeContainersContent();
		UpdateInformation();
	}

	private void InitializeContainersContent() {
		List<RaceEventItem> activeEvents = new List<RaceEventItem>();
		// Uses entries 13 and 17 of EventsList, so the list needs at least 18 events. Binding goes
		// ahead only when maxUnlockedRaceEvents equals 2, the count built here.
		activeEvents.Add( ProgressManager.RacesManager.EventsList[13]);
		activeEvents.Add( ProgressManager.RacesManager.EventsList[17]);




		if (activeEvents.Count != FindObjectOfType<GameConfigs>().maxUnlockedRaceEvents) {
			Debug.Log("DEBUG: Failed to initialize, invalid amount of active race events!!!");
			return;
		}

		for (int i = 0; i < raceEventContainers.Length; i++) {
			RaceMenuEventContainerSpecial nextContainer = raceEventContainers[i].GetComponent<RaceMenuEventContainerSpecial>();
			if (nextContainer != null) {
				nextContainer.SetRaceEventItem(activeEvents[i]);
			}
		}
	}

	public override void UpdateInformation() {
		Debug.Log("Dev: <color=red> raceMenuScript HUD manager null </color>");

		for (int i = 0; i < raceEventContainers.Length; i++) {
			RaceMenuEventContainerSpecial nextContainer = raceEventContainers[i].GetComponent<RaceMenuEventContainerSpecial>();
			if (nextContainer != null) {
				nextContainer.UpdateInformation();
			}
		}

		// raceMenu values 1 to 4 select Day, Night, Snow and Desert; any other value shows no
		// button group.
		switch (GameController.instance.raceMenu)
		{
		case 1:
			DisableBackGround(RaceLocation.Day);
			break;
		case 2:
			DisableBackGround(RaceLocation.Night);
			break;
		case 3:
			DisableBackGround(RaceLocation.Snow);
			break;
		case 4:
			DisableBackGround(RaceLocation.Desert);
			break;
		default:
			DisableBackGround(0);
			break;
		}
	}

	public void GoToGarage()
	{
		EventManager.TriggerEvent(Constants.EVENT_SHOW_MENU, MenuType.GarageScreen);
	}

	public void ShowFastestCarMessage()
	{
		EventManager.TriggerEvent(Constants.EVENT_SHOW_MENU, MenuType.GarageScreen);
		EventManager.TriggerEvent(Constants.EVENT_SHOW_POPUP, PopupType.ACQUIRED_POPUP);
	}

	public void DisableBackGround(RaceLocation type)
	{
		switch (type)
		{
		case RaceLocation.Day:
			neonButtons.SetActive(true);
			neonUp.SetActive(false);
			snowButtons.SetActive(false);
			snowUp.SetActive(true);
			desertButtons.SetActive(false);
			desertUp.SetActive(true);
			break;
		case RaceLocation.Night:
			neonButtons.SetActive(false);
			neonUp.SetActive(true);
			snowButtons.SetActive(false);
			snowUp.SetActive(true);
			desertButtons.SetActive(false);
			desertUp.SetActive(true);
			break;
		case RaceLocation.Snow:
			neonButtons.SetActive(false);
			neonUp.SetActive(true);
			snowButtons.SetActive(true);
			snowUp.SetActive(false);
			desertButtons.SetActive(false);
			desertUp.SetActive(true);
			break;
		case RaceLocation.Desert:
			neonButtons.SetActive(false);
			neonUp.SetActive(true);
			snowButtons.SetActive(false);
			snowUp.SetActive(true);
			desertButtons.SetActive(true);
			desertUp.SetActive(false);
			break;
		default:
			neonButtons.SetActive(false);
			neonUp.SetActive(true);
			snowButtons.SetActive(false);
			snowUp.SetActive(true);
			desertButtons.SetActive(false);
			desertUp.SetActive(true);
			break;
		}
	}

	public void ShowFinalRace(RaceEventItem eventItem) {
		// A locked event only logs. An unlocked one goes out as one popup event whose payload is
		// an array of the popup type followed by the event.
		if (!eventItem.IsUnlocked) {
			Debug.Log("DEBUG: Select race failed! Event is locked!");
			return;
		}

		EventManager.TriggerEvent(Constants.EVENT_SHOW_POPUP, new object[] { PopupType.FINAL_RACE_LOADOUT, eventItem });
	}

	public void ShowCancelRacePopUp()
	{
		// Both cancel popups are hidden before the race is ended early through GameplayManager.
		cancelRacePopUp1.SetActive(false);
		cancelRacePopUp2.SetActive(false);
		GameplayManager.instance.PrematureEndRace();
	}

	public void HideCancelRacePopUp()
	{
		cancelRacePopUp1.SetActive(false);
		cancelRacePopUp2.SetActive(false);
	}

	public void ChangeLocation(int locationType = 0)
	{
		// The argument is ignored; every call resets the tabs to the default state.
		DisableBackGround(0);
	}
}
