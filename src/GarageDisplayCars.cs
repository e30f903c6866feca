/*
 * Sets up a car model for the garage or a race by swapping renderer materials and activating
 * upgrade parts. Init gives the real material to cars whose status counts as owned or finished and
 * a black material to the rest. RaceInit always uses the real material and shows one upgrade part
 * for each stat level of at least 1. Upgrade parts are only activated here, never hidden, so an
 * instance keeps any part shown by an earlier call.
 */
using UnityEngine;

public class GarageDisplayCars : MonoBehaviour 
{
    [SerializeField] private Material originalMaterial;
    [SerializeField] private Material blackMaterial;
    [SerializeField] private Sprite uiImage;
    [SerializeField] private GameObject bodyReference;
    [SerializeField] private GameObject oldTyreReference;
    [SerializeField] private GameObject tyreUpgrade;
    [SerializeField] private GameObject speedUpgrade;
    [SerializeField] private GameObject armourUpgrade;

    private SportsCarData carData;

    public SportsCarData CarData
    {
        get { return carData; }
        set { carData = value; }
    }

    public void Init(SportsCarData data)
    {
        carData = data;

        // Unlocked, Repaired and ProgressComplete get the real look; any other status renders as a
        // black silhouette.
        if (data.status == SportsCarStatus.Unlocked || data.status == SportsCarStatus.Repaired || data.status == SportsCarStatus.ProgressComplete)
        {
            bodyReference.GetComponent<Renderer>().sharedMaterial = originalMaterial;
            oldTyreReference.GetComponent<Renderer>().sharedMaterial = originalMaterial;
            // The emission change is made on the serialized material itself, so every renderer
            // sharing originalMaterial is affected, not just this car.
            originalMaterial.SetColor("_EmissionColor", Color.black);
        }
        else
        {
            bodyReference.GetComponent<Renderer>().sharedMaterial = blackMaterial;
            oldTyreReference.GetComponent<Renderer>().sharedMaterial = blackMaterial;
        }
    }

    public void RaceInit(int index)
    {
        bodyReference.GetComponent<Renderer>().sharedMaterial = originalMaterial;
        oldTyreReference.GetComponent<Renderer>().sharedMaterial = originalMaterial;
        originalMaterial.SetColor("_EmissionColor", Color.black);

        // Without a GameController instance no saved car data is read, and all three upgrades are
        // shown.
        if(GameController.instance)
        {
            // This local carData hides the field of the same name, so the field is not changed
            // here.
            SportsCarData carData = InventoryManager.SportsCars.GetCarForID(index);
            
            if (carData.speedLevel >= 1)
            {
                SpeedUpgrade();
            }

            if (carData.healthLevel >= 1)
            {
                ArmourUpgrade();
            }

            if (carData.tyreHealthLevel >= 1)
            {
                TyreUpgrade();
            }
        }
        else
        {
            SpeedUpgrade();
            ArmourUpgrade();
            TyreUpgrade();
        }
    }

    public void SpeedUpgrade()
    {
        speedUpgrade.gameObject.SetActive(true);
    }

    public void ArmourUpgrade()
    {
        armourUpgrade.gameObject.SetActive(true);
    }

    public void TyreUpgrade()
    {
        tyreUpgrade.gameObject.SetActive(true);
    }

    public void HandleSelection(bool value)
    {
        gameObject.SetActive(value);
    }
}
