/*
 * Runs the start of a race when the gameplay manager is in racing mode: it spawns four AI cars,
 * shows a countdown, adds the player's mounted vehicle as the fifth car and starts all of them
 * together. allCars holds AI cars at indices 0 to 3 and the player at index 4. Index 4 stays null
 * until the countdown ends, so the query methods return null or -1 until then. Afterwards they
 * compare car positions along z to rank the player or find the farthest opponent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RacingModeManager : MonoBehaviour
{
    private void Start()
    {
        if (GameplayManager.instance.GetRacingMode())
        {
            // Outside racing mode nothing is spawned and allCars stays null.
            base.StartCoroutine("StartRace");
        }
    }

    private void SpawnAICars()
    {
        // Inserting each number at a random index from 0 to Count gives a random order of the
        // types 1 to 4, one per AI car.
        List<int> numbers = new List<int>() { 1, 2, 3, 4 };
        List<int> shuffled = new List<int>();

        for(int i=0; i< numbers.Count;i++)//Loop for the insertion  
        {
            shuffled.Insert(UnityEngine.Random.Range(0, shuffled.Count + 1), numbers[i]);
        }

        // Slot 4 is filled with the player's vehicle in StartRace.
        this.allCars = new Transform[5];
        // Two cars at z 15 and two at z 27, on lane values 1, 1.5, 3 and 2.5.
        this.allCars[0] = InstantiateAI(1f, 15f, shuffled[0]);
        this.allCars[1] = InstantiateAI(1.5f, 27f, shuffled[1]);
        this.allCars[2] = InstantiateAI(3f, 15f, shuffled[2]);
        this.allCars[3] = InstantiateAI(2.5f, 27f, shuffled[3]);
    }

    /// <summary>
    /// Every AI car uses the same prefab, chosen by GetAICarIndex; only lane, z position and car
    /// type differ. The shuffled type applies only when the race was started from the menu outside
    /// the RaceTime tutorial stage; otherwise the type is -1.
    /// </summary>
    private Transform InstantiateAI(float laneIndex, float zPosition,int raceCarType)
    {
        Transform spawn = null;
        spawn = GameplayManager.poolManager.SpawnVehicle(this.sportsCarsAI[GameplayManager.instance.GetAICarIndex()]);
        spawn.localPosition = new Vector3(GameplayManager.vehicleManager.GetLaneCenter(laneIndex), 0, zPosition);

        spawn.GetComponent<Vehicle>().SetLane(laneIndex, GameplayManager.vehicleManager.GetLaneCenter(laneIndex));
        spawn.GetComponent<Vehicle>().SetX();

        if( GameplayManager.instance.GetStartedFromMenu())
        {
            if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime)
            {
                spawn.GetComponent<Vehicle>().rpSetSportsCarType(-1);
            }
            else
            {
                spawn.GetComponent<Vehicle>().rpSetSportsCarType(raceCarType);
            }
        }
        else
        {
            spawn.GetComponent<Vehicle>().rpSetSportsCarType(-1);
        }
        Debug.Log("DEBUG: Instantiating AI Car. Lane: " + laneIndex + ", Type: " + raceCarType);
        return spawn;
    }

    private IEnumerator StartRace()
    {
        // Spawning waits until the end of the first frame. The countdown shows 1, 2 and 3 at 0.75
        // s intervals, then 4 for one second before clearing with 0.
        yield return new WaitForEndOfFrame();
        SpawnAICars();
        GameplayManager.ingameMenuController.SetRacingText(1);
        yield return new WaitForSeconds(0.75f);

        GameplayManager.ingameMenuController.SetRacingText(2);
        yield return new WaitForSeconds(0.75f);

        GameplayManager.ingameMenuController.SetRacingText(3);
        yield return new WaitForSeconds(0.75f);

        GameplayManager.ingameMenuController.SetRacingHUDPauseButton(true);

        this.allCars[4] = GameplayManager.vehicleManager.GetMountedVehicle();

        // From the menu, each race attribute is on when the matching upgrade level of the player's
        // car is at least 1; otherwise all three are on.
        if (GameplayManager.instance.GetStartedFromMenu())
        {
            SportsCarData sportsCarPlayer = InventoryManager.SportsCars.GetCarForID(this.allCars[4].GetComponent<Vehicle>().GetVehicleID());
            this.allCars[4].GetComponent<Vehicle>().SetSportsCarRaceAttributes(
                (1 <= sportsCarPlayer.speedLevel),
                (1 <= sportsCarPlayer.healthLevel),
                (1 <= sportsCarPlayer.tyreHealthLevel));
        }
        else
        {
            this.allCars[4].GetComponent<Vehicle>().SetSportsCarRaceAttributes(true, true, true);
        }

        // Starts the race in the gameplay manager, then on each of the five cars, which all must
        // be filled by now.
        GameplayManager.instance.StartRace();
        for (int i = 0; i < this.allCars.Length; i++)
        {
            this.allCars[i].GetComponent<Vehicle>().StartRace();
        }

        GameplayManager.ingameMenuController.SetRacingText(4);

        yield return new WaitForSeconds(1.0f);
        GameplayManager.ingameMenuController.SetRacingText(0);
    }

    [SerializeField]
    private Transform[] sportsCarsAI;

    private Transform[] allCars;

    public Transform[] AllCars
    {
        get
        {
            return allCars;
        }
    }

    public Transform[] GetCarTransforms()
    {
        return allCars;
    }

    /// <summary>
    /// Returns the EndPoint child of each car in allCars order, or null if the array is missing,
    /// empty or has any slot still unfilled.
    /// </summary>
    public Transform[] GetCollectorTransforms()
    {
        if (this.allCars == null)
        {
            return null;
        }
        if (this.allCars.Length <= 0)
        {
            return null;
        }
        Transform[] results = new Transform[this.allCars.Length];
        for (int i = 0; i < this.allCars.Length; i++)
        {
            if (null == this.allCars[i])
            {
                return null;
            }
            results[i] = this.allCars[i].Find("EndPoint");
        }
        return results;
    }

    /// <summary>
    /// Returns -1 while cars are missing, 3 whenever the player is dead, and otherwise 1 plus the
    /// number of cars ahead of the player in z. Example: player at 100 with others at 120, 90, 110
    /// and 80 gives 3. The player, as the last entry, is compared with itself and never counted.
    /// </summary>
    public int GetRacingPosition()
    {
        if (this.allCars == null)
        {
            return -1;
        }
        if (this.allCars.Length < 3)
        {
            return -1;
        }
        for (int i = 0; i < this.allCars.Length; i++)
        {
            if (null == this.allCars[i])
            {
                return -1;
            }
        }

        if (GameplayManager.instance.dead)
        {
            return 3;
        }

        int result = 1;
        float playerZPosition = this.allCars[this.allCars.Length - 1].transform.position.z;
        for (int i = 0; i < this.allCars.Length; i++)
        {
            if (this.allCars[i].position.z > playerZPosition)
            {
                result += 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Highest z among non-null entries whose Vehicle reports IsSportsCar as false; starting from 0
    /// means a value below 0 is never returned.
    /// </summary>
    public float rpGetOpponentsHighestDistaceCovered()
    {
        if (this.allCars == null)
        {
            return 0;
        }

        float result = 0;
        for (int i = 0; i < this.allCars.Length; i++)
        {
            if (null != this.allCars[i])
            {
                if (this.allCars[i].transform.position.z > result && false == this.allCars[i].GetComponent<Vehicle>().IsSportsCar())
                {
                    result = this.allCars[i].transform.position.z;
                }
            }   
        }
        return result;
    }

    /// <summary>
    /// Tells every car, the player included, that the race is over.
    /// </summary>
    public void RaceFinished()
    {
        for (int i = 0; i < this.allCars.Length; i++)
        {
            this.allCars[i].GetComponent<Vehicle>().RaceFinished();
        }
    }
}
