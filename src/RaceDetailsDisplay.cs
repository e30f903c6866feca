/*
 * Fills a race-details panel from a RaceEventItem: name, location, remaining cooldown, expedite
 * price, rewards, opponents, entry fee, required car and whether that car is owned. ShowEvent sets
 * every assigned field once. Each frame, Update then rewrites the remaining-time text with a
 * "Please come back after " prefix. Once the tutorial stage reaches RaceTime, Update turns the
 * component off, and ShowEvent makes the race button usable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RaceDetailsDisplay : MonoBehaviour
{

	//
	// Fields & Properties
	//
	[SerializeField]
	private TextMeshProUGUI eventName;

	[SerializeField]
	private TextMeshProUGUI location;

	[SerializeField]
	private TextMeshProUGUI remainingTime;

	[SerializeField]
	private Button expediteButton;

	[SerializeField]
	private TextMeshProUGUI expediteCostText;

	[SerializeField]
	private Image rewardMysteryBoxImage;

	[SerializeField]
	private TextMeshProUGUI reward1;

	[SerializeField]
	private TextMeshProUGUI reward2;

	[SerializeField]
	private TextMeshProUGUI opponents;

	[SerializeField]
	private TextMeshProUGUI cost;

	[SerializeField]
	private TextMeshProUGUI carName;

	[SerializeField]
	private List<GameObject> carImageObjects;

	[SerializeField]
	private Button raceButton;

	[SerializeField]
	private Image costImage;

	[SerializeField]
	private GameObject carOwnedText;

	[SerializeField]
	private GameObject carNotOwnedText;

	[SerializeField]
	private List<Sprite> rewardIcons;

	


	private RaceEventItem eventOnDisplay;


	//
	// Public Methods
	//
	public void ShowEvent( RaceEventItem givenEvent )
	{
		// A null event keeps the event shown before for all the text fields, but the car lookups
		// below still use -1.
		int carIDToUse = -1;
		if (givenEvent != null)
		{
			eventOnDisplay = givenEvent;
			carIDToUse = eventOnDisplay.RequiredCarIDToUse;
		}

		if( null != eventName )
		{
			eventName.text = eventOnDisplay.Name;
		}

		if( null != location )
		{
			location.text = eventOnDisplay.Location.ToString();
		}

		if( null != remainingTime )
		{
			remainingTime.text = eventOnDisplay.GetTimeRemainingForUnlockString(System.DateTime.Now);
		}

		if( null != expediteButton )
		{
			// ExpediteCost is uid + 1 in premium currency, so event 3 costs 4. The cost text below
			// is filled in even when the button is hidden.
			expediteButton.gameObject.SetActive( eventOnDisplay.ID < 12 );
		}

		if( null != expediteCostText )
		{
			expediteCostText.text = "" + eventOnDisplay.ExpediteCost.Amount;
		}

		if( null != reward1 )
		{
			// GetRewardValue returns a zero premium Cost for a position outside the rewards list,
			// so a race with one reward shows "0" here.
			reward1.text = eventOnDisplay.GetRewardValue(1).Amount.ToString();
		}

		if( null != reward2 )
		{
			reward2.text = eventOnDisplay.GetRewardValue(2).Amount.ToString();
		}

		if( null != rewardMysteryBoxImage )
		{
			if (rewardIcons != null)
			{
				// Difficulty is used directly as an index, so rewardIcons needs an entry for every
				// difficulty value in use.
				rewardMysteryBoxImage.sprite = rewardIcons[eventOnDisplay.Difficulty];
			}
		}

		if( null != opponents )
		{
			// just show the first two.
			opponents.text = eventOnDisplay.Opponents[0] + " & " + eventOnDisplay.Opponents[1];
		}

		if( null != cost )
		{
			// "{0:n0}" adds group separators and drops decimals. For example, 12500 gives "12,500"
			// under a culture that groups with commas.
			cost.text = "" + string.Format("{0:n0}", eventOnDisplay.EntryFee.Amount);
		}


		// Set Name Text
		if( null != carName )
		{
			carName.text = InventoryManager.SportsCars.GetCarForID(carIDToUse).name;
			
			
		}

		// Do Ownership Check
		if (carOwnedText != null)
		{
			// A status of Repaired or more counts as owned. carNotOwnedText must be assigned
			// whenever carOwnedText is, because only carOwnedText is null-checked.
			SportsCarStatus requiredCarStatus = InventoryManager.SportsCars.GetCarForID(carIDToUse).status;
			
			// If owned
			if (requiredCarStatus >= SportsCarStatus.Repaired)
			{
				carOwnedText.SetActive(true);
				carNotOwnedText.SetActive(false);
			}
			
			// If car is locked or not yet purchased show car not owned message
			else
			{
				carOwnedText.SetActive(false);
				carNotOwnedText.SetActive(true);
			}
		}

		// Turn off objects
		if(carImageObjects != null && carImageObjects.Count > 0)
		{
			foreach (GameObject item in carImageObjects)
			{
				item.SetActive(false);
			}
			
			// carIDToUse indexes carImageObjects directly, so the list needs an entry for every car ID.
			// A -1 from a null event throws here.
			carImageObjects[carIDToUse].SetActive(true);
		}

		// costImage and cost are used without a null check in this block. In other tutorial stages
		// the button's interactable state and the colours are left as they are.
		if( null != raceButton && GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime )
		{
			raceButton.interactable = true;
			costImage.color = Color.white;
			cost.color = Color.white;
		}
	}

	private void Update()
	{
		// After this point the remaining-time text stops changing until the component is enabled
		// again.
		if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime)
		{
			enabled = false;
			return;
		}
	
		if( eventOnDisplay != null && null != remainingTime )
		{
			remainingTime.text = "Please come back after " + eventOnDisplay.GetTimeRemainingForUnlockString(System.DateTime.Now);
		}
	}
}
