/*
 * Streams rows of vehicles ahead of the player on a lane-based road and tracks which vehicle the
 * player rides or can lasso next. Update recomputes spawn parameters from the game's difficulty.
 * It then spawns rows until a forward marker passes the visual range; the marker is either the
 * EndPoint of the last row or a named placeholder object. Each row takes distinct lanes and pooled
 * vehicle prefabs. CheckForVehicleToMount highlights a reachable vehicle that the lasso overlaps.
 * StartGoingTowardsVehicle, MountThisVehicle and Jump then pass it through the aboutToMount,
 * currentMounted and lastMounted fields. Start must run first, since it builds the lane centres,
 * the vehicle list and the first ridden vehicle.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleManager : MonoBehaviour
{
    [SerializeField] private float minVehicleDistance = 30.0f;
    [SerializeField] private float maxVehicleDistance = 50.0f;
    [SerializeField] private float visualDistance = 100.0f;
    [SerializeField] private float forwardProbability = 0.5f;

    [SerializeField]
    private Transform[] allOstriches;

    [SerializeField]
    private Transform[] allBulls;

    [SerializeField]
    private Transform[] allElephants;

    [SerializeField]
    private Transform[] sportsCars;

    /// <summary>
    /// Gap placed beyond the forward marker before the next row; it is rerolled after every spawn
    /// attempt.
    /// </summary>
    private float currentForwardOffsetZ = 10.0f;
    private float[] laneCenters;
    /// <summary>
    /// Forward marker: the EndPoint of the last placed row, or the scene object named
    /// CurrentForwardTransformZ after a reset.
    /// </summary>
    private Transform currentForwardTransformZ;
    private Transform vehiclesGroup;
    private List<Transform> currentVehicles;
    private bool isFirstVehicleSpawned;
    private Transform currentMounted;
    private Transform lastMounted;
    private Transform aboutToMount;
    private Transform availableToMount;
    private float difficulty;
    /// <summary>
    /// 0 hides traffic, 1 gives light traffic and 2 heavy traffic; see SetDifficulty.
    /// </summary>
    private int shouldShowVehicles = 2;
    public float temp = 0.0f;

    [SerializeField]
    private bool applyTempDifficulty = false;

    [SerializeField]
    private Transform wtf;

    [SerializeField]
    private Transform forcedJumpRotater;
    
    private float tutorialJumpCarDistance = 20;

    private float sportsCarSpawnDistance;

    private int numLanes = 4;
    /// <summary>
    /// Lanes already used by the row being built, so InstantiateVehicle can refuse a second vehicle
    /// in the same lane.
    /// </summary>
    private List<int> currentHorizontalBatch;

    [SerializeField]
    private Transform damageParticles;

    /// <summary>
    /// Upper bound of the roll in GetNumVehiclesToGenerate; larger values allow wider rows.
    /// </summary>
    private float moreCarsinX = 0.0f;
    [SerializeField]
    private Transform intersectionCheckerCircle;
    [SerializeField]
    private Transform intersectionCheckerRect;
    [SerializeField]
    private Transform specialElephant;
    private bool obstaclesAreComing;
    private bool spawnSpecialElephant;

    private bool spawnEndingSpecialElephant;

    [SerializeField]
    private Transform carSmoke;
    [SerializeField]
    private Transform speedLines;
    [SerializeField]
    private Transform vehicleImpact;
    private float endindSpecialElephantPositionZ;
    // Use this for initialization
    void Start()
    {
        // Hiding traffic here also moves or creates the placeholder marker before the lookup
        // below.
        if (GameplayManager.instance.GetTutorialMode())
        {
            ShouldShowVehicles(0);
        }

        currentHorizontalBatch = new List<int>();
        numLanes = GameplayManager.instance.GetNumLanes();
        if(GameObject.Find("CurrentForwardTransformZ"))
        {
            currentForwardTransformZ = GameObject.Find("CurrentForwardTransformZ").transform;
        }
        else
        {
            currentForwardTransformZ = (new GameObject("CurrentForwardTransformZ")).transform;
        }
        

        vehiclesGroup = GameObject.Find("VehiclesGroup").transform;
        currentVehicles = new List<Transform>();
        CalculateLaneCenters();
        isFirstVehicleSpawned = false;
        currentMounted = null;
        lastMounted = null;
        aboutToMount = null;
        sportsCarSpawnDistance = GameplayManager.instance.GetSportsCarSpawnDistance();

        SetDifficulty();

        // The lane argument is ignored for the first vehicle: InstantiateVehicle forces a bull
        // into the middle lane and mounts the player on it.
        Transform firstVehicle = InstantiateVehicle(laneCenters.Length / 2);
        firstVehicle.GetComponent<Vehicle>().IncreaseAngryMeter();
        if (GameplayManager.instance.GetTutorialMode())
        {
            firstVehicle.GetComponent<Vehicle>().InfiniteAngryMeter();
        }
        // The first vehicle's EndPoint replaces the placeholder as the marker, so the next rows
        // are laid out ahead of it.
        currentForwardTransformZ = firstVehicle.Find("EndPoint");

        GenerateVehiclesTillVisualEnd();
    }

    void Update()
    {
        SetDifficulty();
        GenerateVehiclesTillVisualEnd();
    }

    public DamageParticleManagerController SpawnDamageParticles(Transform parentTransform)
    {
        Transform damageParticle = Instantiate(damageParticles);
        damageParticle.parent = parentTransform;
        damageParticle.localPosition = Vector3.zero;
        damageParticle.rotation = Quaternion.identity;
        return damageParticle.GetComponent<DamageParticleManagerController>();
    }
    private void SetDifficulty()
    {
        // Lerp clamps its fraction, so difficulty stays within 0 to 0.9.
        if(shouldShowVehicles == 0)
        {
            difficulty = 0.0f;
        }
        else if(shouldShowVehicles == 1)
        {
            difficulty = Mathf.Lerp(0.2f, 0.3f, GameplayManager.instance.GetDifficulty());
        }
        else if(shouldShowVehicles == 2)
        {
            difficulty = Mathf.Lerp(0.6f, 0.9f, GameplayManager.instance.GetDifficulty());
        }

        // Racing mode overrides every level to 0, no traffic rows: a race holds only the player's
        // car (the first vehicle, from InstantiateVehicle's racing branch) and the four rivals.
        if (GameplayManager.instance.GetRacingMode())
        {
            difficulty = 0.0f;
        }

        // Worked example at level 2 with GetDifficulty 0.5: difficulty 0.75, forwardProbability
        // 0.75, gaps from 16.25 to 21.25, and moreCarsinX 0.66.
        forwardProbability = Mathf.Lerp(0.0f, 1.0f, difficulty);
        minVehicleDistance = Mathf.Lerp(20.0f, 15.0f, difficulty);
        maxVehicleDistance = Mathf.Lerp(40.0f, 15.0f, difficulty);
        moreCarsinX = Mathf.Lerp(0.0f, 0.88f, difficulty);
    }

    private void GenerateVehiclesTillVisualEnd()
    {
        // Caps the loop at 1000 spawn attempts per call, which matters when attempts place no row
        // and the marker stays put.
        int maxTries = 0;
        float playerPositionZ = GameplayManager.instance.GetPlayerPositionZ();

        // Unity's bool check fails for a missing or destroyed marker. The named placeholder is
        // then placed 30 plus maxVehicleDistance short of the visual end; with the player at z 0
        // and a maximum of 40, that is z 30.
        if(!currentForwardTransformZ)
        {
            currentForwardTransformZ = GameObject.Find("CurrentForwardTransformZ").transform;
            currentForwardTransformZ.position = new Vector3(0.0f, 0.0f, playerPositionZ + visualDistance - 30.0f - maxVehicleDistance);
            Debug.Log(currentForwardTransformZ.position);
            Debug.Log(playerPositionZ);
        }
        if(currentForwardTransformZ)
        {
            // Keeps spawning while the marker's z plus the pending gap falls short of the player's
            // z plus visualDistance.
            while (currentForwardTransformZ.position.z + currentForwardOffsetZ < playerPositionZ + visualDistance)
            {
                SpawnVehicle();
                maxTries++;
                if(maxTries > 1000)
                {
                    break;
                }
            }
        }

        // While the placeholder is still the marker, it is re-anchored to the player every frame.
        // Rows therefore begin near the visual end once one is placed.
        if(currentForwardTransformZ == GameObject.Find("CurrentForwardTransformZ").transform)
        {
            currentForwardTransformZ.position = new Vector3(0.0f, 0.0f, playerPositionZ + visualDistance - 30.0f - maxVehicleDistance);
        }
    }

    private void SpawnVehicle()
    {
        Transform lastVehicleInstantiated = null;
        // A row is placed with chance forwardProbability. It is always placed while a special
        // elephant is pending or the tutorial jump car has not spawned. Otherwise only the gap is
        // rerolled.
        if(Random.value < forwardProbability || spawnSpecialElephant || !GameplayManager.instance.GetTutorialJumpCarSpawned())
        {
            int[] lanesToInstantiate = GetLanes();
            // The list is cleared before and after the row, so lane conflicts are checked within
            // one row only.
            currentHorizontalBatch.Clear();
            for (int i = 0; i < lanesToInstantiate.Length; i++)
            {
                Transform vehicleInstantiated = InstantiateVehicle(lanesToInstantiate[i]);
                if (vehicleInstantiated)
                {
                    lastVehicleInstantiated = vehicleInstantiated;
                }
            }
            currentHorizontalBatch.Clear();
            // lastVehicleInstantiated is the last non-null vehicle of the row, and every row has
            // the same offset, so any of them gives the row's end point.
            currentForwardTransformZ = lastVehicleInstantiated.Find("EndPoint");
        }

        // The new gap is used by the next row and by the loop test in
        // GenerateVehiclesTillVisualEnd.
        currentForwardOffsetZ = Random.Range(minVehicleDistance, maxVehicleDistance);
    }

    private int[] GetLanes()
    {
        int i = 0;
        int numVehiclesToGenerate = GetNumVehiclesToGenerate();
        // A pending special elephant gets a row of its own.
        if(spawnSpecialElephant)
        {
            numVehiclesToGenerate = 1;
        }

        int[] lanesToReturn = new int[numVehiclesToGenerate];
        int indexToAssign = 0;
        List<int> availableLanes = new List<int>();
        for (i = 0; i < numLanes; i++)
        {
            availableLanes.Add(i);
        }

        int randomIndex = -1;
        // Draws lanes without replacement, so they are distinct. For example, with 4 lanes and 2
        // vehicles the first draw picks one of 4 and the second one of the 3 left. The count must
        // not exceed numLanes.
        for (i = 0; i < numVehiclesToGenerate; i++)
        {
            randomIndex = Random.Range(0, availableLanes.Count);
            lanesToReturn[i] = availableLanes[randomIndex];
            availableLanes.RemoveAt(randomIndex);
        }

        return lanesToReturn;
    }

    private int GetNumVehiclesToGenerate()
    {
        int numVehiclesToGenerate = 0;
        // Below 0.35 gives one vehicle, below 0.55 two, below 0.7 three, and below 0.95 four.
        // moreCarsinX is at most 0.88, so at least one vehicle is always chosen. Four need
        // difficulty above about 0.8 (0.7 / 0.88). At difficulty 0 the roll is 0, giving one
        // vehicle.
        float randomValue = Random.Range(0.0f, moreCarsinX);
        if(randomValue < 0.35f)
        {
            numVehiclesToGenerate = 1;
        }
        else if(randomValue < 0.55f)
        {
            numVehiclesToGenerate = 2;
        }
        else if (randomValue < 0.7f)
        {
            numVehiclesToGenerate = 3;
        }
        else if (randomValue < 0.95f)
        {
            numVehiclesToGenerate = 4;
        }
        return numVehiclesToGenerate;
    }

    public void ShouldShowVehicles(int value)
    {
        shouldShowVehicles = value;

        // Hiding traffic outside racing mode resets the marker to the placeholder near the visual
        // end, so later rows start ahead of the player instead of after the last row.
        if(value == 0 && !GameplayManager.instance.GetRacingMode())
        {
            SetInstantiateFromVisualEnd();
        }
    }

    private Transform InstantiateVehicle(float laneIndex)
    {
        float probability = Random.value;
        int vehicleToInstantiate = 0;
        // Type weights: 75% bull and 25% ostrich while obstacles are coming; otherwise 50%
        // elephant, 40% bull and 10% ostrich.
        if(obstaclesAreComing)
        {
            if(probability < 0.75f)
            {
                vehicleToInstantiate = 1;
            }
        }
        else if(probability < 0.5f)
        {
            vehicleToInstantiate = 2;
        }
        else if(probability < 0.9f)
        {
            vehicleToInstantiate = 1;
        }

        // The very first vehicle is always a bull in the middle lane (index 2 with 4 lanes),
        // whatever the caller passed.
        if(!isFirstVehicleSpawned)
        {
            vehicleToInstantiate = 1;
            laneIndex = laneCenters.Length / 2;
        }
        int vehicleIndex = -1;
        Transform vehicleTransform = null;
        if(vehicleToInstantiate == 0)
        {
            vehicleIndex = Random.Range(0, allOstriches.Length);
            vehicleTransform = allOstriches[vehicleIndex];
        }
        else if(vehicleToInstantiate == 1)
        {
            vehicleIndex = Random.Range(0, allBulls.Length);
            vehicleTransform = allBulls[vehicleIndex];
        }
        else if(vehicleToInstantiate == 2)
        {
            vehicleIndex = Random.Range(0, allElephants.Length);
            vehicleTransform = allElephants[vehicleIndex];
        }
        
        // A pending special elephant is consumed here and goes to an outer lane, 0 or 3. The
        // ending one goes to an inner lane, 1 or 2, and its flag is cleared only after placement
        // below.
        if(spawnSpecialElephant)
        {
            spawnSpecialElephant = false;
            vehicleTransform = specialElephant;
            if (Random.value > 0.5f)
            {
                laneIndex = 0;
            }
            else
            {
                laneIndex = 3;
            }
        }
        if(spawnEndingSpecialElephant)
        {
            vehicleTransform = specialElephant;
            if(Random.value > 0.5f)
            {
                laneIndex = 1;
            }
            else
            {
                laneIndex = 2;
            }
        }

        // While the sports car lane is reported blocked, lane 3 moves to lane 0, 1 or 2, since the
        // int overload of Random.Range excludes its maximum.
        if(!GameplayManager.instance.GetIsSportsCarLaneClear() && laneIndex == 3)
        {
            laneIndex = Random.Range(0, 3);
        }
        // After the first vehicle, a blocked centre lane 2 moves to lane 3 on half the rolls if
        // that lane is clear; Random.Range(3, 4) always gives 3. Otherwise it moves to lane 0 or
        // 1.
        if (!GameplayManager.instance.GetIsCenterLaneClear() && isFirstVehicleSpawned && laneIndex == 2)
        {
            if(Random.value > 0.5f && GameplayManager.instance.GetIsSportsCarLaneClear())
            {
                laneIndex = Random.Range(3, 4);
            }
            else
            {
                laneIndex = Random.Range(0, 2);
            }
        }

        // Returns null when the row already holds this lane, so callers must handle a null result.
        for(int i = 0; i < currentHorizontalBatch.Count; i++)
        {
            if(laneIndex == currentHorizontalBatch[i])
            {
                return null;
            }
        }

        currentHorizontalBatch.Add((int)laneIndex);

        Transform vehicle = null; 
        // Chooses the prefab in this order of priority: the sports car once past
        // sportsCarSpawnDistance in pattern 1; then the tutorial jump bull in lane 2 past
        // tutorialJumpCarDistance; then the racing sports car; then the type rolled above.
        if(currentForwardTransformZ.position.z > sportsCarSpawnDistance && !GameplayManager.instance.GetSportsCarSpawned() && !GameplayManager.instance.GetHeadStartMode() && GameplayManager.instance.GetCurrentPattern() == 1 && !GameplayManager.instance.IsCurrentPatternNearEnd())
        {
            vehicle = GameplayManager.poolManager.SpawnVehicle(sportsCars[GameplayManager.instance.GetSportsCarCaptureIndex()]);
            laneIndex = 3;
            GameplayManager.instance.SportsCarSpawned();
        }
        else if(currentForwardTransformZ.position.z > tutorialJumpCarDistance && !GameplayManager.instance.GetTutorialJumpCarSpawned() & isFirstVehicleSpawned)
        {
            vehicle = GameplayManager.poolManager.SpawnVehicle(allBulls[Random.Range(0, allBulls.Length)]);
            vehicle.GetComponent<Vehicle>().DisableSwitching();
            laneIndex = 2;
            GameplayManager.instance.TutorialJumpCarSpawned();
            vehicle.GetComponent<Vehicle>().SetTutorialFrontCar();
        }
        else if(GameplayManager.instance.GetRacingMode())
        {
            vehicle = GameplayManager.poolManager.SpawnVehicle(sportsCars[GameplayManager.instance.GetSportsCarCaptureIndex()]);
        }
        else
        {
            vehicle = GameplayManager.poolManager.SpawnVehicle(vehicleTransform);
        }
        
        vehicle.parent = vehiclesGroup;
        if(!spawnEndingSpecialElephant)
        {
            // Subtracting the StartPoint's local z puts the vehicle's StartPoint, not its pivot,
            // currentForwardOffsetZ past the marker.
            vehicle.localPosition = new Vector3(GetLaneCenter(laneIndex), 0.0f, currentForwardTransformZ.position.z - vehicle.Find("StartPoint").localPosition.z + currentForwardOffsetZ);
        }
        else
        {
            vehicle.localPosition = new Vector3(GetLaneCenter(laneIndex), 0.0f, endindSpecialElephantPositionZ);
            // The key is stored in PlayerPrefs, so the arrow appears only for the first ending
            // special elephant on this device, across sessions.
            if (!PlayerPrefs.HasKey("EndingSpecialElephant"))
            {
                vehicle.GetComponent<Vehicle>().EnableArrowOnEndingSpecialElephant();
                PlayerPrefs.SetInt("EndingSpecialElephant", 1);
            }
            spawnEndingSpecialElephant = false;
        }
        vehicle.GetComponent<Vehicle>().SetLane(laneIndex, GetLaneCenter(laneIndex));
        vehicle.GetComponent<Vehicle>().SetX();
        currentVehicles.Add(vehicle);

        // The player is mounted only once here, on the first vehicle placed.
        if(!isFirstVehicleSpawned)
        {
            GameplayManager.instance.MountPlayerOnVehicle(vehicle, false);
            isFirstVehicleSpawned = true;
        }

        return vehicle;
    }

    public void StopCurrentCar()
    {
        if(currentMounted)
        {
            currentMounted.GetComponent<Vehicle>().StopThisCar();
        }
        else if (lastMounted)
        {
            lastMounted.GetComponent<Vehicle>().StopThisCar();
        }
    }

    public void SetSportsCarSpawnDistance()
    {
        sportsCarSpawnDistance = GameplayManager.instance.GetSportsCarSpawnDistance();
    }

    public void CheckForVehicleToMount()
    {
        Transform lasso = GameplayManager.character.GetLasso();
        Vector3 playerPosition = GameplayManager.instance.GetPlayerPosition();
        int availableRopeIndex = -1;
        // A candidate must not be the vehicle just jumped from. Its AttachPoint must lie between 2
        // units behind and 30 units ahead of the player and at least 1 unit below, and it must be
        // mountable. The first in list order whose box the lasso overlaps wins.
        for(int i = 0; i < currentVehicles.Count; i++)
        {
            if(currentVehicles[i] == lastMounted)
            {
                continue;
            }
            if(playerPosition.z > currentVehicles[i].Find("AttachPoint").position.z + 2)
            {
                continue;
            }

            if (playerPosition.z < currentVehicles[i].Find("AttachPoint").position.z - 30)
            {
                continue;
            }

            if(playerPosition.y < currentVehicles[i].Find("AttachPoint").position.y + 1)
            {
                continue;
            }

            if (!currentVehicles[i].GetComponent<Vehicle>().IsMountable())
            {
                continue;
            }
            if (CheckVehicleLassoIntersection(currentVehicles[i], lasso))
            {
                availableRopeIndex = i;
                break;
            }
        }

        // The old highlight is cleared on every call before a new one is chosen, so at most one
        // vehicle is tinted.
        if(availableToMount != null)
        {
            availableToMount.GetComponent<Vehicle>().DisableTint();
        }

        if(availableRopeIndex == -1)
        {
            availableToMount = null;
            return;
        }
        else
        {
            availableToMount = currentVehicles[availableRopeIndex];
            availableToMount.GetComponent<Vehicle>().EnableTint();
        }
        
    }

    private bool CheckVehicleLassoIntersection(Transform vehicle, Transform lasso)
    {
        // Places the helper rectangle at the collider centre, aligned with the vehicle, then makes
        // the lasso helper its child.
        intersectionCheckerCircle.position = lasso.position;

        BoxCollider boxCollider = vehicle.GetComponent<BoxCollider>();
        intersectionCheckerRect.parent = vehicle;
        intersectionCheckerRect.localPosition = Vector3.zero + boxCollider.center;
        intersectionCheckerRect.localRotation = Quaternion.identity;

        intersectionCheckerRect.parent = null;
        intersectionCheckerCircle.parent = intersectionCheckerRect;
        // Zeroing the rectangle's rotation turns its child with it. This carries the lasso point
        // into the vehicle's unrotated frame, so an axis-aligned Rect on X and Z can be tested.
        intersectionCheckerRect.rotation = Quaternion.identity;
        Rect rect = new Rect(intersectionCheckerRect.position.x - boxCollider.size.x / 2, intersectionCheckerRect.position.z - boxCollider.size.z / 2
                , boxCollider.size.x, boxCollider.size.z);

        intersectionCheckerCircle.parent = null;
        // The lasso radius is half its local X scale.
        return MyMath.CircleRectangleIntersectTest(rect, new Vector2(intersectionCheckerCircle.position.x, intersectionCheckerCircle.position.z), lasso.localScale.x / 2);
    }

    public Vector2 GetRoadMinMax()
    {
        return new Vector2(laneCenters[0], laneCenters[laneCenters.Length - 1]);
    }

    public void DestroyVehicle(Transform vehicleToDestroy)
    {
        // Tells GameplayManager about a sports car before the vehicle goes back to the pool.
        if(vehicleToDestroy.GetComponent<Vehicle>().IsSportsCar())
        {
            GameplayManager.instance.SportsCarDestroyed();
        }
        vehicleToDestroy.GetComponent<Vehicle>().DestroyWTF();

        currentVehicles.Remove(vehicleToDestroy);
        GameplayManager.poolManager.DestroyVehicle(vehicleToDestroy);
    }

    private void CalculateLaneCenters()
    {
        float laneWidth = GameplayManager.instance.GetLaneWidth();

        laneCenters = new float[numLanes];

        for (int i = 0; i < numLanes; i++)
        {
            // Centres are laneWidth apart and symmetric about x 0; with 4 lanes of width 3 they
            // are -4.5, -1.5, 1.5 and 4.5.
            laneCenters[i] = numLanes / 2f * -laneWidth + laneWidth / 2 + laneWidth * i;
        }

        GameplayManager.randomizer.SetLaneLineValues(laneCenters);
    }

    public void CopsEvaded()
    {
    }
    public void MountThisVehicle(Transform vehicleToMount)
    {
        // Clearing lastMounted lets the vehicle ridden before be lassoed again.
        currentMounted = vehicleToMount;
        aboutToMount = null;
        lastMounted = null;
    }
    private bool IsLaneEmpty(int isRight)
    {
        float laneWidth = GameplayManager.instance.GetLaneWidth();
        RaycastHit raycastHit;
        Vector3 yOffset = new Vector3(0, 1, 0);
        // Casts three rays one lane width to the side (isRight +1 or -1 along this object's right
        // axis). They start 1 unit above the mounted vehicle's EndPoint, StartPoint and pivot, and
        // any hit on the masked layers marks the lane as occupied. A vehicle must be mounted.
        Ray ray = new Ray(currentMounted.Find("EndPoint").position + yOffset, transform.right * isRight);
        if (Physics.Raycast(ray, out raycastHit, laneWidth, 512))
        {
            return false;
        }

        ray = new Ray(currentMounted.Find("StartPoint").position + yOffset, transform.right * isRight);
        if (Physics.Raycast(ray, out raycastHit, laneWidth, 512))
        {
            return false;
        }

        ray = new Ray(currentMounted.position + yOffset, transform.right * isRight);
        if (Physics.Raycast(ray, out raycastHit, laneWidth, 512))
        {
            return false;
        }

        return true;
    }

    public float GetSpeedOfLastCar()
    {
        if(currentMounted != null)
        {
            return currentMounted.GetComponent<Vehicle>().GetMountedSpeed();
        }
        else if(lastMounted != null)
        {
            return lastMounted.GetComponent<Vehicle>().GetMountedSpeed();
        }
        // Falls back to 30 when no vehicle has been ridden.
        return 30;
    }

    public void Jump()
    {
        if(currentMounted)
        {
            currentMounted.GetComponent<Vehicle>().UnMountVehicle();
            // Remembering the vehicle keeps CheckForVehicleToMount from offering it straight back.
            lastMounted = currentMounted;
            currentMounted = null;
        }
    }

    public Transform GetLastMounted()
    {
        return lastMounted;
    }

    public void StartGoingTowardsVehicle()
    {
        // Requires availableToMount to be set; IsVehicleAvailableToMount tells whether it is.
        aboutToMount = availableToMount;

        availableToMount.GetComponent<Vehicle>().DisableTint();
    }

    public Transform GetAttachPointForMounting()
    {
        // Valid only between StartGoingTowardsVehicle and MountThisVehicle, which clears
        // aboutToMount.
        return aboutToMount.Find("AttachPoint");
    }

    public Transform GetVehicleToMount()
    {
        return aboutToMount;
    }

    public bool IsVehicleAvailableToMount()
    {
        if(availableToMount)
        {
            return true;
        }
        return false;
    }

    public Transform GetMountedVehicle()
    {
        return currentMounted;
    }

    public Transform GetWTF()
    {
        return wtf;
    }
    
    public Transform GetForcedJumpRotater()
    {
        return forcedJumpRotater;
    }

    public int GetNumLanes()
    {
        return numLanes;
    }

    public float GetLaneCenter(float laneIndexToCheck)
    {
        // Fractional indices interpolate; with centres -4.5, -1.5, 1.5 and 4.5, index 1.5 gives 0.
        // The last lane is returned directly because floorLane + 1 would be out of range.
        laneIndexToCheck = Mathf.Clamp(laneIndexToCheck, 0, numLanes - 1);
        if (laneIndexToCheck == numLanes - 1)
        {
            return laneCenters[numLanes - 1];
        }
        
        int floorLane = Mathf.FloorToInt(laneIndexToCheck);
        float remainder = laneIndexToCheck - floorLane;
        return Mathf.Lerp(laneCenters[floorLane], laneCenters[floorLane + 1], remainder);
    }

    public float GetMyLane(float vehiclePositionX)
    {
        vehiclePositionX = Mathf.Clamp(vehiclePositionX, laneCenters[0], laneCenters[numLanes - 1]);
        int index = 0;
        // Finds the first centre at or beyond x, and an exact match returns its whole index.
        // Otherwise index is at least 1, since the clamp and the exact-match case cover the
        // leftmost centre. Example: x 0 between -1.5 and 1.5 gives 1 + 0.5 = 1.5.
        for(int i = 0; i < numLanes; i++)
        {
            if(laneCenters[i] >= vehiclePositionX)
            {
                if(laneCenters[i] == vehiclePositionX)
                {
                    return i;
                }

                index = i;
                break;
            }
        }

        float remainder = Mathf.InverseLerp(laneCenters[index - 1], laneCenters[index], vehiclePositionX);
        return index - 1 + remainder;
    }

    public void NoSportsCarForCapture()
    {
        
    }

    public void SetPlayerOnCarAgain(bool headstart, bool sportsCarChase)
    {
        // The ridden vehicle is unmounted and returned to the pool before a fresh one replaces it.
        if(currentMounted)
        {
            currentMounted.GetComponent<Vehicle>().UnMountVehicle();
            DestroyVehicle(currentMounted);
            lastMounted = null;
            currentMounted = null;
        }
        

        Transform vehicle = null; 
        if(headstart || sportsCarChase)
        {
            int carToSpawnIndex = GameplayManager.instance.GetSportsCarCaptureIndex();
            // A head start uses the car one below the capture index. The clamp keeps the index
            // within 0 to 11, so capture index 0 stays 0.
            if (headstart)
            {
                carToSpawnIndex--;
            }
            carToSpawnIndex = Mathf.Clamp(carToSpawnIndex, 0, 11);
            vehicle = GameplayManager.poolManager.SpawnVehicle(sportsCars[carToSpawnIndex]);
        }
        else
        {
            vehicle = GameplayManager.poolManager.SpawnVehicle(allBulls[Random.Range(0, allBulls.Length)]);
        }
        float lanePosition = 2;
        vehicle.parent = vehiclesGroup;
        // A head start places the car at z 14.4, otherwise at the player's z; the lane is always
        // 2.
        if(headstart)
        {
            vehicle.localPosition = new Vector3(GetLaneCenter(lanePosition), 0.0f, 14.4f);
        }
        else
        {
            vehicle.localPosition = new Vector3(GetLaneCenter(lanePosition), 0.0f, GameplayManager.instance.GetPlayerPositionZ());
        }

        vehicle.GetComponent<Vehicle>().SetLane(lanePosition, GetLaneCenter(lanePosition));
        vehicle.GetComponent<Vehicle>().SetX();
        currentVehicles.Add(vehicle);
        GameplayManager.instance.MountPlayerOnVehicle(vehicle, false);
        vehicle.GetComponent<Vehicle>().IncreaseAngryMeter();
    }

    public void DestroyAllVehiclesInVicinity(bool destroyMounted)
    {
        // With destroyMounted the radius is 50 and includes the ridden vehicle; otherwise it is
        // 300 and skips it.
        float destroyDistance = 300.0f;
        if (destroyMounted)
        {
            destroyDistance = 50.0f;
        }
        float playerPositionZ = GameplayManager.instance.GetPlayerPositionZ();
        List<Transform> vehiclesToDestroy = new List<Transform>();
        for (int i = 0; i < currentVehicles.Count; i++)
        {
            if(!destroyMounted && currentVehicles[i] == GetMountedVehicle())
            {
                continue;
            }

            if (Mathf.Abs(playerPositionZ - currentVehicles[i].position.z) < destroyDistance)
            {
                vehiclesToDestroy.Add(currentVehicles[i]);
            }
        }

        // Removal happens in a second pass because DestroyVehicle removes entries from
        // currentVehicles, which would shift the indices of the first loop.
        for (int i = 0; i < vehiclesToDestroy.Count; i++)
        {
            DestroyVehicle(vehiclesToDestroy[i]);
        }
    }

    public void SpawnTutorialJumpVehicle()
    {
    }

    public void AreObstaclesComing(bool value)
    {
        obstaclesAreComing = value;
    }

    public void SpawnSpecialElephant()
    {
        spawnSpecialElephant = true;
    }

    public Transform GetCarSmoke()
    {
        return carSmoke;
    }

    public Transform GetSpeedLines()
    {
        return speedLines;
    }

    public Transform GetVehicleImpact()
    {
        return vehicleImpact;
    }

    public void SetInstantiateFromVisualEnd()
    {
        if (GameObject.Find("CurrentForwardTransformZ"))
        {
            currentForwardTransformZ = GameObject.Find("CurrentForwardTransformZ").transform;
        }
        else
        {
            currentForwardTransformZ = (new GameObject("CurrentForwardTransformZ")).transform;
        }
        currentForwardTransformZ.position = new Vector3(0.0f, 0.0f, GameplayManager.instance.GetPlayerPositionZ() + visualDistance - 30.0f - maxVehicleDistance);
    }

    public void SpawnEndingSpecialElephant(float position)
    {
        spawnEndingSpecialElephant = true;
        // Places one special elephant 20 units past the given z at once, outside the row loop;
        // InstantiateVehicle overrides the lane to 1 or 2.
        endindSpecialElephantPositionZ = position + 20f;
        InstantiateVehicle(1);
    }

    public bool NearbyCarAvailableToMount(bool immediate)
    {
        float scanDistance = 55.0f;
        if(immediate)
        {
            scanDistance = 20.0f;
        }

        float playerPositionZ = GameplayManager.instance.GetPlayerPositionZ();
        for(int i = 0; i < currentVehicles.Count; i++)
        {
            if(!currentVehicles[i].GetComponent<Vehicle>().IsMountable())
            {
                continue;
            }
            // Returns true for any mountable vehicle between 7 and 55 units ahead of the player,
            // or between 7 and 20 when immediate.
            if(currentVehicles[i].position.z < playerPositionZ + scanDistance)
            {
                if(currentVehicles[i].position.z > playerPositionZ + 7)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
