/*
 * Shows or hides a race overlay menu and sends the player from it back to the garage screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceOverlayMenuScript : BaseMenu {

    [SerializeField]
    private GameObject mapView;

    [SerializeField]
    private GameObject eventPrefab;

    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
    }

	public void BackToGarageCallback()
	{
		Debug.Log ("BackToGarage");
        menuController.ShowMenu(MenuType.GarageScreen);
    }
}
