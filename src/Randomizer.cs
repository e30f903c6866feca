/*
 * Places cash, obstacle and cone packs ahead of the player along Z on a multi-lane road. Every
 * frame, Update recomputes the obstacle chance. Then three generators spawn packs until their own
 * forward cursor passes the player's Z plus visualDistance. Each cursor only ever increases. Other
 * game code sets one-shot flags (blockades, spikes, front sliding cop car, chase barriers) and the
 * nitro timing, and the next SpawnObstacles call uses the highest-priority pending flag.
 * SetLaneLineValues must run before the first Update, since every spawner reads laneCenters.
 */
using UnityEngine;

public class Randomizer : MonoBehaviour
{
	[SerializeField]private Transform nitro;
	[SerializeField]private Transform[] obstacles;
	/// <summary>
	/// Chance that a normal obstacle pack is instantiated. SetDifficulty overwrites it every frame,
	/// so the inspector value and Start's assignment do not survive the first Update.
	/// </summary>
	[SerializeField]private float forwardProbability=.5f;
	[SerializeField]private Transform coins;
	[SerializeField]private float distanceBetweenCoins=20;
	[SerializeField]private float visualDistance=150f;
	[SerializeField]private Transform mysteryBoxCommon;
	[SerializeField]private Transform mysteryBoxEpic;
	[SerializeField]private Transform mysteryBoxRare;
	float minDistanceBetweenPacks=50;
	float maxDistanceBetweenPacks=150;
	/// <summary>
	/// Three independent cursors, each holding the Z where its stream places its next pack. They
	/// all start 100 units ahead of the origin.
	/// </summary>
	float currentCashForwardZ=100;
	float currentConesForwardZ=100;
	float currentObstaclesForwardZ=100;
	/// <summary>
	/// Integer Random.Range excludes the upper bound, so a cash pack has 5 to 14 coins.
	/// </summary>
	int coinsMinNumber=5;
	int coinsMaxNumber=15;
	/// <summary>
	/// Positions of the lines between lanes, used by objects that are not placed at lane centers.
	/// </summary>
	float[]laneLineValues;
	float[]laneCenters;
	[SerializeField]float minDistanceBetweenObstacles=30;
	[SerializeField]float maxDistanceBetweenObstacles=50;
	bool spawnBlockade;
	[SerializeField]private Transform[] blockades;
	[SerializeField]private Transform frontSlidingCopCar;
	bool spawnFrontSlidingCopCar;
	[SerializeField]private Transform spikesL;
	[SerializeField]private Transform spikesR;
	bool spawnSpikes;
	bool spawnMysteryBox;
	[SerializeField]private float mysteryBoxMinDistance=1000f;
	[SerializeField]private float mysteryBoxMaxDistance=3200f;
	/// <summary>
	/// Once the obstacle cursor passes this Z, the next obstacle pack becomes a mystery box.
	/// </summary>
	float mysteryBoxDistance;
	[SerializeField]private Transform raceFinish;
	float raceDistance;
	bool finishLineSpawned;
	Transform cashGroup; 
	//a group where all cash instances will be put within the hierarchy to not pollute the main hierarchy.
	Transform obstaclesGroup;
	//a group where all obstacles instances will be put within the hierarchy to not pollute the main hierarchy.
	Transform copVehiclesGroup;
	bool spawnNitro;
	/// <summary>
	/// Nitro triggers when the obstacle cursor passes this Z, so the large default holds it back
	/// until SetNitroSpawning schedules it.
	/// </summary>
	float nitroSpawnDistance=100000;
	bool shouldObstaclesCome;
	[SerializeField]private Transform cone;

	//Cop Chase Positions
	[SerializeField]private Transform copChaseStartingBarrier;
	bool spawnCopChaseStartingBarrier;
	[SerializeField]private Transform copChaseEndingBarrier;
	bool spawnCopChaseEndingBarrier;



	/// <summary>
	/// Read from PlayerPrefs only when the run started from the menu; otherwise the serialized
	/// value stays.
	/// </summary>
	[SerializeField]private bool coinDoublerActivated=true;

	/// <summary>
	/// Coins-per-pickup multiplier, from 1 to 3 by distance and doubled by the doubler, giving 1,
	/// 2, 3, 4 or 6.
	/// </summary>
	int cashNumber=1;

	private void Start() 
	{
		// A missing key or a stored 0 turns the doubler off, and any other stored int turns it on.
		if(GameplayManager.instance.startedFromMenu)
		{
			if(PlayerPrefs.HasKey("CashDoublerBought"))
			{
				if(PlayerPrefs.GetInt("CashDoublerBought")==0)
				{
					coinDoublerActivated=false;
				}
				else
				{
					coinDoublerActivated=true;
				}
			}
			else
			{
				coinDoublerActivated=false;
			}
		}
		SetCashNumber();
		// GameObject.Find returns null when no object has that name, so these three groups must
		// exist in the scene at Start or reading .transform throws.
		obstaclesGroup=GameObject.Find("ObstaclesGroup").transform;
		copVehiclesGroup=GameObject.Find("CopVehiclesGroup").transform;
		cashGroup=GameObject.Find("CashGroup").transform;
		// In racing mode the normal obstacle chance starts at zero, the mystery box trigger is
		// pushed far ahead, and only the first two obstacle prefabs stay in the pool.
		if(GameplayManager.instance.GetRacingMode())
		{
			forwardProbability=0;
			raceDistance=GameplayManager.instance.GetRaceDistance();
			mysteryBoxDistance=100000;
			RemoveLastElementFromObstacles();
		}
		else
		{
			// The float Random.Range includes both ends, so the first mystery box lands between
			// 1000 and 3200 by default.
			mysteryBoxDistance=Random.Range(mysteryBoxMinDistance,mysteryBoxMaxDistance);
		}
		
	}

	void SetCashNumber()
	{
		// Player Z below 1500 gives 1, below 4000 gives 2, and otherwise 3. For example, Z 2500
		// with the doubler gives 4.
		if(GameplayManager.instance.GetPlayerPositionZ()<1500)
		{
			cashNumber=1;
		}
		else if(GameplayManager.instance.GetPlayerPositionZ()<4000)
		{
			cashNumber=2;
		}
		else
		{
			cashNumber=3;
		}

		if(coinDoublerActivated)
		{
			cashNumber*=2;
		}
	}

	public int GetCashNumber()
	{
		return cashNumber;
	}

	/// <summary>
	/// Copies the lane centers, then writes three fixed divider positions. The array has one entry
	/// fewer than the lane count, so at least four lanes are needed or writing index 2 throws.
	/// </summary>
	public void SetLaneLineValues(float[] laneCentersFromVehiclesManager)
	{
		laneCenters=new float[laneCentersFromVehiclesManager.Length];
		for(int i=0;i<laneCenters.Length;i++)
		{
			laneCenters[i]=laneCentersFromVehiclesManager[i];
		}

		laneLineValues=new float[laneCenters.Length-1];

		laneLineValues[0]=-8.2f;
		laneLineValues[1]=0;
		laneLineValues[2]=8.2f;
	}

	void Update ()
	{

		SetDifficulty();
		// No cash in racing or tutorial mode. Keeping the cash cursor 150 past the player stops
		// the generator from backfilling the whole skipped stretch when cash spawning resumes.
		if(!GameplayManager.instance.GetRacingMode()&&!GameplayManager.instance.GetTutorialMode())
		{
			GenerateCashTillVisualEnd();
		}
		else
		{
			currentCashForwardZ=GameplayManager.instance.GetPlayerPositionZ()+150;
		}
		GenerateObstaclesTillVisualEnd();
		GenerateConesTillVisualEnd();
	}

	void SetDifficulty()
	{
		// Reset to zero first, so obstacles stop as soon as ShouldObstaclesCome(false) is called.
		// Racing uses 0.4; otherwise Lerp between 1 and 1 gives 1 whatever the difficulty.
		forwardProbability=0;
		if(shouldObstaclesCome)
		{
			if(GameplayManager.instance.GetRacingMode())
			{
				forwardProbability=.4f;
			}
			else
			{
				forwardProbability=Mathf.Lerp(1,1,GameplayManager.instance.GetDifficulty());
			}
		}
	}

	void GenerateObstaclesTillVisualEnd()	//generates obstacles each time the last instance and the player are closer than visual distance value
	{
		int iteration=0;
		float playerZ=GameplayManager.instance.GetPlayerPositionZ();
		
		// Spawns packs until the cursor passes the visual horizon. The 100-iteration cap bounds
		// one frame's work, and any remainder is filled on later frames.
		while(currentObstaclesForwardZ<playerZ+visualDistance)
		{
			SpawnObstacles(Random.Range(0,obstacles.Length));
			iteration++;
			if(iteration>100)
			{
				break;
			}	
		}
	}

	void GenerateConesTillVisualEnd()
	{
		int iteration=0;
		float playerZ=GameplayManager.instance.GetPlayerPositionZ();

		while(currentConesForwardZ<playerZ+visualDistance)
		{
			SpawnCones();
			iteration++;
			if(iteration>100)
			{
				break;
			}	
		}
	}

	void GenerateCashTillVisualEnd()		//generates cash packs each time the last instance and the player are closer than visual distance value
	{
		int iteration=0;
		float playerZ=GameplayManager.instance.GetPlayerPositionZ();
		SetCashNumber();
		while(currentCashForwardZ<playerZ+visualDistance)
		{
			SpawnCash();
			iteration++;
			if(iteration>100)
			{
				break;
			}	
		}
	}

	void SpawnObstacles(int obstacleIndex)
	{
		bool spawnObstacle=true;
		// A failed roll, tutorial mode or disabled obstacles only suppress the normal obstacle.
		// Flagged special items are checked first in the branches below and still spawn.
		if(Random.value>=forwardProbability||GameplayManager.instance.GetTutorialMode()||!shouldObstaclesCome)
		{
			spawnObstacle=false;
		}
		RandomizerObject randObject=obstacles[obstacleIndex].GetComponent<RandomizerObject>();
		// Once the player is within 300 of the race distance, the finish is placed 50 beyond it,
		// one time only. The early return leaves the cursor unchanged, so the calling loop runs
		// again.
		if(GameplayManager.instance.GetRacingMode()&&GameplayManager.instance.GetPlayerPositionZ()+300>raceDistance&&!finishLineSpawned)
		{
			Instantiate(raceFinish,new Vector3(0,0,raceDistance+50),Quaternion.identity);
			finishLineSpawned=true;
			GameplayManager.mainCamera.GetComponent<CameraShake>().RaceAboutToFinish();
			GameplayManager.postEffects.SetMotionBlur(false);
			return;
		}
		else
		{
			// A mystery box takes precedence over nitro in the same call. Random.Range with equal
			// bounds returns that bound, so the next box is exactly 100000 further.
			if(currentObstaclesForwardZ>mysteryBoxDistance)
			{
				mysteryBoxDistance=currentObstaclesForwardZ+Random.Range(100000,100000);
				spawnMysteryBox=true;
			}
			else if(currentObstaclesForwardZ>nitroSpawnDistance)
			{
				nitroSpawnDistance=currentObstaclesForwardZ+Random.Range(40,60);
				spawnNitro=true;
			}

			bool _isNextSpawnLeft=true;
			if(Random.value>0.5f)
			{
				_isNextSpawnLeft=false;
			}

			Transform _blockade=null;
			// Priority order: ending barrier, starting barrier, blockade, front sliding car,
			// spikes, mystery box, nitro, then the randomly picked obstacle. The chosen prefab's
			// RandomizerObject supplies the count, spacing and lanes.
			if(spawnCopChaseEndingBarrier)
			{
				randObject=copChaseEndingBarrier.GetComponent<RandomizerObject>();
			}
			else if(spawnCopChaseStartingBarrier)
			{
				randObject=copChaseStartingBarrier.GetComponent<RandomizerObject>();
			}
			else if(spawnBlockade)
			{
				if(Random.value>0.5f)
				{
					_blockade=blockades[0];
				}
				else
				{
					_blockade=blockades[1];
				}
				randObject=_blockade.GetComponent<RandomizerObject>();
			}
			else if(spawnFrontSlidingCopCar)
			{
				randObject=frontSlidingCopCar.GetComponent<RandomizerObject>();
			}
			else if(spawnSpikes)
			{
				if(_isNextSpawnLeft)
				{
					randObject=spikesL.GetComponent<RandomizerObject>();
				}
				else
				{
					randObject=spikesR.GetComponent<RandomizerObject>();
				}
			}
			else if(spawnMysteryBox)
			{
				randObject=mysteryBoxCommon.GetComponent<RandomizerObject>();
			}
			else if(spawnNitro)
			{
				randObject=nitro.GetComponent<RandomizerObject>();
			}

			// Integer range, so GetMaxNumber itself is only returned when it equals GetMinNumber.
			int numberToSpawn=Random.Range(randObject.GetMinNumber(),randObject.GetMaxNumber());
			float distBetween=randObject.GetDistanceBetween();
			int[]laneIndex=randObject.GetRandomLaneIndex();
			
			// With no lanes, the pack is skipped and only the gap is added. Pending flags stay set
			// and are retried on the next call.
			if(laneIndex==null)
			{
				currentObstaclesForwardZ+=Random.Range(minDistanceBetweenObstacles,maxDistanceBetweenObstacles);
				return;
			}
				float[] randLaneValue=new float[laneIndex.Length];

				for(int i=0;i<laneIndex.Length;i++)
				{
					if(randObject.IsCenterOfLane())
					{
						randLaneValue[i]=laneCenters[laneIndex[i]];
					}
					else
					{
						randLaneValue[i]=laneLineValues[laneIndex[i]];
					}
				}
		
			Transform lastSpawned=null;
			// Each repetition spawns at the cursor, then advances it by distBetween. Special items
			// use only the first lane; normal obstacles fill every chosen lane at the same Z.
			for(int i=0;i<numberToSpawn;i++)
			{
				if(spawnCopChaseEndingBarrier)
				{
					lastSpawned=Instantiate(copChaseEndingBarrier,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					lastSpawned.parent=obstaclesGroup;
					GameplayManager.vehicleManager.SpawnEndingSpecialElephant(currentObstaclesForwardZ);
				}
				else if(spawnCopChaseStartingBarrier)
				{
					lastSpawned=Instantiate(copChaseStartingBarrier,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					lastSpawned.parent=obstaclesGroup;
				}
				else if(spawnBlockade)
				{
					lastSpawned=Instantiate(_blockade,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					lastSpawned.parent=obstaclesGroup;
				}
				else if(spawnFrontSlidingCopCar)
				{
					lastSpawned=Instantiate(frontSlidingCopCar,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					// The lane index determines which way the sliding car faces.
					lastSpawned.GetComponent<FrontSlidingCop>().SetOrientation(laneIndex[0]);
					lastSpawned.parent=copVehiclesGroup;
				}
				else if(spawnSpikes)
				{
					if(_isNextSpawnLeft)
					{
						lastSpawned=Instantiate(spikesL,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					}
					else
					{
						lastSpawned=Instantiate(spikesR,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					}
					lastSpawned.parent=obstaclesGroup;
				}
				else if(spawnMysteryBox)
				{
					// Roughly 5% rare, 30% epic and 65% common. GameplayManager is told which tier
					// (-3, -2 or -1) was placed.
					float mysteryBoxType=Random.value;

					if(mysteryBoxType>0.95f)
					{
						GameplayManager.instance.SetMysteryBoxStatus(-3);
						lastSpawned=Instantiate(mysteryBoxRare,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					}
					else if(mysteryBoxType>0.65f)
					{
						GameplayManager.instance.SetMysteryBoxStatus(-2);
						lastSpawned=Instantiate(mysteryBoxEpic,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					}
					else
					{
						GameplayManager.instance.SetMysteryBoxStatus(-1);
						lastSpawned=Instantiate(mysteryBoxCommon,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
					}
				}
				else if(spawnNitro)
				{
					// During a cop race, two nitros appear side by side: one in lane 0 or 1 and
					// one in lane 2 or 3, because the integer upper bound is excluded.
					if(GameplayManager.instance.GetCopChaseState()==CopChaseState.RacingCop)
					{
						Instantiate(nitro,new Vector3(GameplayManager.vehicleManager.GetLaneCenter(Random.Range(0,2)),0,currentObstaclesForwardZ),Quaternion.identity);
						Instantiate(nitro,new Vector3(GameplayManager.vehicleManager.GetLaneCenter(Random.Range(2,4)),0,currentObstaclesForwardZ),Quaternion.identity);
					}
					else
					{
						lastSpawned=Instantiate(nitro,new Vector3(randLaneValue[0],0,currentObstaclesForwardZ),Quaternion.identity);
						lastSpawned.parent=obstaclesGroup;
					}
				}
				else if(spawnObstacle)
				{
					for(int j=0;j<laneIndex.Length;j++)
					{
						lastSpawned=Instantiate(obstacles[obstacleIndex],new Vector3(randLaneValue[j],0,currentObstaclesForwardZ),Quaternion.identity);
						lastSpawned.parent=obstaclesGroup;
					}
				}
				currentObstaclesForwardZ+=distBetween;
			}

			// Clears only the flag that was used. The ending barrier also drops any pending
			// blockade, front sliding car or spikes.
			if(spawnCopChaseEndingBarrier)
			{
				spawnCopChaseEndingBarrier=false;
				spawnBlockade=false;
				spawnFrontSlidingCopCar=false;
				spawnSpikes=false;
			}
			else if(spawnCopChaseStartingBarrier)
			{
				spawnCopChaseStartingBarrier=false;
			}
			else if(spawnBlockade)
			{
				spawnBlockade=false;
			}
			else if(spawnFrontSlidingCopCar)
			{
				spawnFrontSlidingCopCar=false;
			}
			else if(spawnSpikes)
			{
				spawnSpikes=false;
			}
			else if(spawnMysteryBox)
			{
				spawnMysteryBox=false;
			}
			else if(spawnNitro)
			{
				spawnNitro=false;
			}

			// Gap after every pack, 30 to 50 units by default.
			currentObstaclesForwardZ+=Random.Range(minDistanceBetweenObstacles,maxDistanceBetweenObstacles);
		}
	}

	/// <summary>
	/// Lays one pack of coins, starting in a random lane out of four and spaced
	/// distanceBetweenCoins apart. After every four coins there is a 50% chance of a lane change:
	/// the next coin sits halfway between the two lanes, and the coin after that sits on the new
	/// lane's center.
	/// </summary>
	void SpawnCash()
	{
		int numberToSpawn=Random.Range(coinsMinNumber,coinsMaxNumber);
		int randomLaneIndex=0;

		randomLaneIndex=Random.Range(0,4);
		

		float randLaneValue=laneCenters[randomLaneIndex];
		bool shouldCurvingStart=false;
		int curvingCounter=0;
		bool isCurvingInProgress=false;


		Transform[] cashTransforms=new Transform[cashNumber];

		for(int i=0;i<numberToSpawn;i++)
		{
			if(isCurvingInProgress)
			{
				isCurvingInProgress=false;
				randLaneValue=laneCenters[randomLaneIndex];
			}
			if(shouldCurvingStart)
			{
				// Edge lanes can only move inward. The middle lanes step by -1 or +1, because
				// Random.Range(0,2) yields 0 or 1.
				if(randomLaneIndex==0)
				{
					randomLaneIndex=1;
				}
				else if(randomLaneIndex==3)
				{
					randomLaneIndex=2;
				}
				else
				{
					int laneStep=Random.Range(0,2)*2-1;
					randomLaneIndex+=laneStep;
				}
				// Midpoint of the old and new lane centers. With centers at -4 and 4 this coin
				// sits at 0.
				randLaneValue=(randLaneValue+laneCenters[randomLaneIndex])/2;
				shouldCurvingStart=false;
				isCurvingInProgress=true;
				
			}
			for(int k=0;k<1;k++)
			{
				cashTransforms[k]=Instantiate(coins,new Vector3(randLaneValue,0,currentCashForwardZ),Quaternion.identity);
				cashTransforms[k].parent=cashGroup;
			}
			currentCashForwardZ+=distanceBetweenCoins;
			curvingCounter++;

			if(curvingCounter>3)
			{
				if(Random.value>0.5f)
				{
					shouldCurvingStart=true;
				}
				curvingCounter=0;
			}

		}
		// Default gap between packs is 50 to 150.
		currentCashForwardZ+=Random.Range(minDistanceBetweenPacks,maxDistanceBetweenPacks);
	}

	/// <summary>
	/// Arranges the Visual child of cashNumber instances into a cluster. Each pair is mirrored
	/// through an X scale of -1 and shifted 0.5 left, the second row moves 0.8 up and forward, and
	/// the third row moves 0.8 down and back. The array must hold cashNumber entries, each with a
	/// Visual child.
	/// </summary>
	void SetCashPositions(Transform[] cashTransforms)
	{
		Vector3 cashPos=cashTransforms[0].Find("Visual").localPosition;
		//double
		if(cashNumber>=2)
		{
			cashTransforms[1].localScale=new Vector3(-1,1,1);
			cashTransforms[0].Find("Visual").localPosition=cashPos+new Vector3(-0.5f,0,0);
			cashTransforms[1].Find("Visual").localPosition=cashPos+new Vector3(-0.5f,0,0);
		}
		//triple
		if(cashNumber>=3)
		{
			cashTransforms[2].Find("Visual").localPosition=cashPos+new Vector3(0,0.8f,0.8f);
		}
		//quadrupple
		if(cashNumber>=4)
		{
			cashTransforms[3].localScale=new Vector3(-1,1,1);
			cashTransforms[2].Find("Visual").localPosition=cashPos+new Vector3(-0.5f,0.8f,0.8f);
			cashTransforms[3].Find("Visual").localPosition=cashPos+new Vector3(-0.5f,0.8f,0.8f);
		}
		//sextupple
		if(cashNumber>=6)
		{
			cashTransforms[5].localScale=new Vector3(-1,1,1);
			cashTransforms[4].Find("Visual").localPosition=cashPos+new Vector3(-0.5f,-0.8f,-0.8f);
			cashTransforms[5].Find("Visual").localPosition=cashPos+new Vector3(-0.5f,-0.8f,-0.8f);
		}
	}

	/// <summary>
	/// Lays one pack of cones in a single lane chosen from the lanes offered by the cone's
	/// RandomizerObject. Unlike obstacles, this assumes a non-empty lane array.
	/// </summary>
	void SpawnCones()
	{
		RandomizerObject randObject=cone.GetComponent<RandomizerObject>();
		
		int numberToSpawn=Random.Range(randObject.GetMinNumber(),randObject.GetMaxNumber());
		float distBetween=randObject.GetDistanceBetween();
		int[]laneIndex=randObject.GetRandomLaneIndex();

		
			float[] randLaneValue=new float[laneIndex.Length];

			for(int i=0;i<laneIndex.Length;i++)
			{
				if(randObject.IsCenterOfLane())
				{
					randLaneValue[i]=laneCenters[laneIndex[i]];
				}
				else
				{
					randLaneValue[i]=laneLineValues[laneIndex[i]];
				}
				

			}
			float laneToUse=randLaneValue[Random.Range(0,randLaneValue.Length)];
	


		for(int i=0;i<numberToSpawn;i++)
		{
	
				Transform cone=Instantiate(this.cone,new Vector3(laneToUse,0,currentConesForwardZ),Quaternion.identity);
				cone.parent=obstaclesGroup;
			
			currentConesForwardZ+=distBetween;
		}

		
		// Integer range, so the gap is 50 to 99.
		currentConesForwardZ+=Random.Range(50,100);
		}

	public void SpawnBlockade()
	{
		spawnBlockade=true;
	}

	public void SpawnSpikes()
	{
		// Ignored when the obstacle cursor is within 50 of the chase's ending barrier, so spikes
		// are not placed at or beyond it.
		if(currentObstaclesForwardZ<GameplayManager.instance.GetCopChaseEndingBarrierDistanceValue()-50)
		{
			spawnSpikes=true;
		}
	}
	public void SpawnFrontSlidingCopCar()
	{
		// Same cutoff as for spikes, 50 before the ending barrier.
		if(currentObstaclesForwardZ<GameplayManager.instance.GetCopChaseEndingBarrierDistanceValue()-50)
		{
			spawnFrontSlidingCopCar=true;
			Debug.Log("spawnFrontSlidingCopCar");
		}
	}

	/// <summary>
	/// Schedules nitro 50 to 70 units past the obstacle cursor, or pushes the trigger 100000 ahead
	/// to switch it off.
	/// </summary>
	public void SetNitroSpawning(bool shouldCome)
	{
		if(shouldCome)
		{
			nitroSpawnDistance=currentObstaclesForwardZ+Random.Range(50,70);
		}
		else
		{
			nitroSpawnDistance=currentObstaclesForwardZ+100000;
		}
	}

	public void ShouldObstaclesCome(bool value) //sets if obstacles need to spawn or not
	{
		shouldObstaclesCome=value;
	}
	public void InstantiateCopChaseStartingBlockade()
	{
		// Consumed by the next SpawnObstacles call. A pending ending barrier is served first.
		spawnCopChaseStartingBarrier=true;
	}
	public void InstantiateCopChaseEndingBlockade()
	{
		spawnCopChaseEndingBarrier=true;
	}
	/// <summary>
	/// Keeps only the first two obstacle prefabs. The serialized array must hold at least two.
	/// </summary>
	void RemoveLastElementFromObstacles()
	{
		Transform[]modifiedArray=new Transform[2];
		for(int i=0;i<modifiedArray.Length;i++)
		{
			modifiedArray[i]=obstacles[i];
		}
		obstacles=new Transform[modifiedArray.Length];
		for(int i=0;i<modifiedArray.Length;i++)
		{
			obstacles[i]=modifiedArray[i];
		}
	}

	
}
