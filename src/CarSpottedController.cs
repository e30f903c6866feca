/*
 * Shows a popup announcing the next sports car once the last unlocked car has reached
 * ProgressComplete status. The ID of the last announced car is kept in PlayerPrefs under
 * carSpottedID, so each next car is announced once. The sprite list is indexed by car ID, so its
 * order must match the car IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CarSpottedController : MonoBehaviour
{
    [SerializeField]
    private Image carImage;

    [SerializeField]
    private TextMeshProUGUI carName;

    [SerializeField]
    private List<Sprite> carSprites = new List<Sprite>();

    /// <summary>
    /// Writes the same PlayerPrefs key that GetIsCarSpottedIndicator compares against, so storing
    /// an ID here suppresses the popup for that car.
    /// </summary>
    public void SetCurrentCar(int carID)
    {
        PlayerPrefs.SetInt("carSpottedID", carID);
    }

    public void GetIsCarSpottedIndicator()
    {
        if (InventoryManager.SportsCars.GetCarForID(InventoryManager.SportsCars.LastUnlockedSportsCarID).status == SportsCarStatus.ProgressComplete)
        {

            // If the stored ID already equals the next car's ID, nothing is changed, and the popup
            // keeps whatever visibility it had.
            if (PlayerPrefs.GetInt("carSpottedID") != InventoryManager.SportsCars.LastUnlockedSportsCarID + 1)
            {
                PlayerPrefs.SetInt("carSpottedID", InventoryManager.SportsCars.LastUnlockedSportsCarID + 1);
                // Example: a last unlocked ID of 0 gives a next ID of 1, which is below 2, so the
                // popup is hidden instead of shown.
                if (PlayerPrefs.GetInt("carSpottedID") >= 2)
                {
                    Debug.Log("<color=blue>Car spottted</color>");
                    ShowCarSpotted();
                }
                else
                {
                    Debug.Log("<color=blue>Car not spottted</color>");
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            Debug.Log("<color=blue>Car spottted</color>");
            gameObject.SetActive(false);
        }
    }

    public void HideCarSpottedPopup()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The popup is activated before its image and name are set; both use the car after the last
    /// unlocked one.
    /// </summary>
    public void ShowCarSpotted()
    {
        gameObject.SetActive(true);
        carImage.sprite = carSprites[InventoryManager.SportsCars.LastUnlockedSportsCarID + 1];
        carName.text = InventoryManager.SportsCars.GetCarForID(InventoryManager.SportsCars.LastUnlockedSportsCarID + 1).name;
    }
}
