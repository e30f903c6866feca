/*
 * Fills a panel that explains how a sports car is unlocked, or how the next one will be. SetText
 * first hides every element, then picks one of three cases from the car's status and progress, and
 * shows only the heading, criteria lines, progress counts and tick icons that case needs. A locked
 * car is described through the car before it: it becomes available once that car is fully upgraded
 * and has won its required races. Car IDs start at 0, and car 11 is treated as the last in the
 * chain.
 */
using UnityEngine;
using TMPro;


public class CarUnlockState : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI carUnlockHeading;

    [SerializeField]
    private TextMeshProUGUI firstCriteria;

    [SerializeField]
    private TextMeshProUGUI firstProgress;

    [SerializeField]
    private GameObject firstGreyTick;

    [SerializeField]
    private GameObject firstGreenTick;

    [SerializeField]
    private TextMeshProUGUI secondCriteria;

    [SerializeField]
    private TextMeshProUGUI secondProgress;

    [SerializeField]
    private GameObject secondGreyTick;

    [SerializeField]
    private GameObject secondGreenTick;

    [SerializeField]
    private TextMeshProUGUI carAvailableText;

    /// <summary>
    /// Example: for car 3 while it is Locked and car 2 still lacks upgrades, the panel lists car
    /// 2's upgrade and race criteria with their progress; once car 2 meets both, only the available
    /// text shows.
    /// </summary>
    public void SetText(int carNumber)
    {
        HideAll();
        SportsCarData data = InventoryManager.SportsCars.GetCarForID(carNumber);
        Debug.Log(data.name + " " + data.uid);
        if (data.status == SportsCarStatus.Locked)
        {
            // Car 0 has no predecessor, so when it is locked it is shown as available directly
            // instead of looking up car -1.
            if (carNumber == 0)
            {
                carAvailableText.gameObject.SetActive(true);
            }
            else
            {
                if (CheckIfCarAvailable(carNumber - 1))
                {
                    carAvailableText.gameObject.SetActive(true);
                }
                else
                {
                    carUnlockHeading.gameObject.SetActive(true);
                    carUnlockHeading.text = "To unlock this car:";
                    firstCriteria.gameObject.SetActive(true);
                    firstCriteria.text = "Upgrade " + InventoryManager.SportsCars.GetCarForID(carNumber - 1).name;
                    SetFirstProgressText(carNumber - 1);
                    secondCriteria.gameObject.SetActive(true);
                    secondCriteria.text = "Win " + InventoryManager.SportsCars.GetCarForID(carNumber - 1).raceVictoriesRequired + " races with " + InventoryManager.SportsCars.GetCarForID(carNumber - 1).name;
                    SetSecondProgressText(carNumber - 1);
                }
            }
        }
        else if (data.IsFullyUpgraded && data.AreRequiredRacesWon)
        {
            // The carNumber < 11 test runs first, so car 12 is never looked up for the last car.
            if (carNumber < 11 && InventoryManager.SportsCars.GetCarForID(carNumber + 1).status == SportsCarStatus.Locked)
            {
                carUnlockHeading.gameObject.SetActive(true);

                carUnlockHeading.text = "Next car available in-game!";
            }
            else
            {
                carUnlockHeading.gameObject.SetActive(true);

                carUnlockHeading.text = InventoryManager.SportsCars.GetCarForID(carNumber).name + " is fully upgraded!";
            }
            firstCriteria.gameObject.SetActive(true);
            firstCriteria.text = "Upgrade " + InventoryManager.SportsCars.GetCarForID(carNumber).name;
            SetFirstProgressText(carNumber);
            secondCriteria.gameObject.SetActive(true);
            secondCriteria.text = "Win " + InventoryManager.SportsCars.GetCarForID(carNumber).raceVictoriesRequired + " races with " + InventoryManager.SportsCars.GetCarForID(carNumber).name;
            SetSecondProgressText(carNumber);

        }
        else
        {
            // Unlocked but unfinished: the car's own progress is shown as the goal toward the next
            // car, except for car 11, which has no next car.
            carUnlockHeading.gameObject.SetActive(true);
            if (carNumber == 11)
            {
                carUnlockHeading.text = "More cars coming soon";
            }
            else
            {
                carUnlockHeading.text = "To unlock next car:";
            }
            firstCriteria.gameObject.SetActive(true);
            firstCriteria.text = "Upgrade " + InventoryManager.SportsCars.GetCarForID(carNumber).name;
            SetFirstProgressText(carNumber);
            secondCriteria.gameObject.SetActive(true);
            secondCriteria.text = "Win " + InventoryManager.SportsCars.GetCarForID(carNumber).raceVictoriesRequired + " races with " + InventoryManager.SportsCars.GetCarForID(carNumber).name;
            SetSecondProgressText(carNumber);
        }
    }

    /// <summary>
    /// True only when the given car is fully upgraded and has all its required race wins; SetText
    /// calls it on the previous car to decide whether a locked car can be obtained.
    /// </summary>
    private bool CheckIfCarAvailable(int carNumber)
    {
        SportsCarData data = InventoryManager.SportsCars.GetCarForID(carNumber);
        if (data.IsFullyUpgraded && data.AreRequiredRacesWon)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Counts how many of speed, health and tyre health are at their maximum level, shows the count
    /// as for example 2/3, and shows the green tick only at 3/3 and the grey tick otherwise.
    /// </summary>
    private void SetFirstProgressText(int carNumber)
    {
        SportsCarData data = InventoryManager.SportsCars.GetCarForID(carNumber);
        var progressDone = 0;
        if(data.speedLevel == data.MaximumSpeedLevel)
        {
            progressDone++;
        }

        if (data.healthLevel == data.MaximumHealthLevel)
        {
            progressDone++;
        }

        if (data.tyreHealthLevel == data.MaximumTyreHealthLevel)
        {
            progressDone++;
        }

        if(progressDone == 3)
        {
            firstGreenTick.gameObject.SetActive(true);
        }
        else
        {
            firstGreyTick.gameObject.SetActive(true);
        }
        firstProgress.gameObject.SetActive(true);
        firstProgress.text = progressDone + "/3";
    }

    /// <summary>
    /// Once the required wins are reached the text shows required over required, for example 5/5,
    /// so extra wins never display above the goal; otherwise it shows races won over races
    /// required.
    /// </summary>
    private void SetSecondProgressText(int carNumber)
    {
        SportsCarData data = InventoryManager.SportsCars.GetCarForID(carNumber);
        var progressDone = data.racesWon;
        secondProgress.gameObject.SetActive(true);
        if (data.AreRequiredRacesWon)
        {
            secondProgress.text = InventoryManager.SportsCars.GetCarForID(carNumber).raceVictoriesRequired + "/" + InventoryManager.SportsCars.GetCarForID(carNumber).raceVictoriesRequired;
            secondGreenTick.SetActive(true);
        }
        else
        {
            secondProgress.text = InventoryManager.SportsCars.GetCarForID(carNumber).racesWon + "/" + InventoryManager.SportsCars.GetCarForID(carNumber).raceVictoriesRequired;
            secondGreyTick.SetActive(true);
        }

    }

    /// <summary>
    /// Resets every element, so each SetText call starts from a blank panel and only the chosen
    /// case's elements end up visible.
    /// </summary>
    private void HideAll()
    {
        carUnlockHeading.gameObject.SetActive(false);
        firstCriteria.gameObject.SetActive(false);
        firstProgress.gameObject.SetActive(false);

        firstGreyTick.gameObject.SetActive(false);
        firstGreenTick.gameObject.SetActive(false);

        secondCriteria.gameObject.SetActive(false);
        secondProgress.gameObject.SetActive(false);

        secondGreyTick.gameObject.SetActive(false);
        secondGreenTick.gameObject.SetActive(false);

        carAvailableText.gameObject.SetActive(false);
    }
}
