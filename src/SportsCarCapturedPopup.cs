/*
 * Shows a sports car's sprite and name, taken from the in-game menu controller, in the popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SportsCarCapturedPopup : MonoBehaviour
{

    public void GetMissionData()
    {

    }

    public void ResumeButtonCallBack()
    {

    }

    public void SetCar()
    {
        // Car 0 is shown unless the run started from the menu, in which case the current capture
        // index is used.
        int carIndex = 0;

        if( GameplayManager.instance.GetStartedFromMenu() )
            carIndex = GameplayManager.instance.GetSportsCarCaptureIndex();

        transform.Find("PictureGroup/SportsCarSprite").GetComponent<Image>().sprite = GameplayManager.ingameMenuController.GetSportsCarSprite( carIndex );
        transform.Find("PictureGroup/Text").GetComponent<TextMeshProUGUI>().text = GameplayManager.ingameMenuController.GetSportsCarsNames(carIndex);
    }
}
