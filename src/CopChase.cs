/*
 * Spawns pursuit hazards on separate countdown timers once a chase is started. The timers begin at
 * 10000 seconds, so in practice nothing spawns until SetCopChaseStarted sets shorter values. A
 * following cop is created at Start outside racing mode. Otherwise it is created when the chase
 * starts, if none exists yet.
 */
using UnityEngine;

public class CopChase : MonoBehaviour {
	[SerializeField]private Transform backSlidingCop;
	[SerializeField]private Transform backSlidingSwatCop;
	[SerializeField]private Transform followingCop;
	private bool copChaseStarted;
	private float backSlidingCopTimer = 10000;
	private float blockadeTimer = 10000;
	private float spikesTimer = 10000;
	private float backSlidingSwatCopTimer = 10000;
	private float frontSlidingCopTimer = 10000;
	private FollowingCop currentFollowingCop;
	private int followingCopLane = 1;

	void Start () {
		if (!GameplayManager.instance.GetRacingMode ()) {
			// spawn following cop
			Transform fc = Instantiate (followingCop);
			currentFollowingCop = fc.GetComponent<FollowingCop> ();

		}
	}
	
	// Update is called once per frame
	void Update () {
		// The timers stop counting while the player is dead, almost dead or paused, and after a
		// race has finished.
		if (GameplayManager.instance.dead || GameplayManager.instance.gamePaused || GameplayManager.instance.almostDead)
			return;

		if(GameplayManager.instance.GetRacingMode() && GameplayManager.instance.GetRaceFinished())
			return;

		if (copChaseStarted) {
			backSlidingSwatCopTimer -= Time.deltaTime;
			backSlidingCopTimer -= Time.deltaTime;
			// A back-sliding cop spawns every 15 seconds. After the swat timer runs out (30
			// seconds into a normal chase), it is replaced by the swat variant.
			if (backSlidingCopTimer < 0) {
				if (backSlidingSwatCopTimer > 0) {
					Instantiate (backSlidingCop);
				} else {
					Instantiate (backSlidingSwatCop);
				}
				backSlidingCopTimer = 15;
			}

			blockadeTimer -= Time.deltaTime;
			if(blockadeTimer < 0){
				GameplayManager.randomizer.SpawnBlockade ();
				blockadeTimer = 10;	
			}

			frontSlidingCopTimer -= Time.deltaTime;
			if(frontSlidingCopTimer < 0){
				GameplayManager.randomizer.SpawnFrontSlidingCopCar ();
				frontSlidingCopTimer = 5;	
			}

			spikesTimer -= Time.deltaTime;
			if(spikesTimer < 0){
				GameplayManager.randomizer.SpawnSpikes ();
				spikesTimer = 2;	
			}
		}
	}
	public void SetCopChaseStarted(bool chaseStarted){
		Debug.Log("SetCopChaseStarted : " + chaseStarted);
		copChaseStarted = chaseStarted;
		if (copChaseStarted) {
			// The first back-sliding cop appears 1 second after the chase starts.
			backSlidingCopTimer = 1;
			// The other timers are reset only in a normal chase or when the capture index is above
			// 0. Otherwise they keep their current values.
			if (GameplayManager.instance.GetCopChaseState () == CopChaseState.NormalChase || GameplayManager.instance.GetSportsCarCaptureIndex()>0) {
				blockadeTimer = 13;
				backSlidingSwatCopTimer = 30;
				frontSlidingCopTimer = 20;
				spikesTimer = 8;
			}
			if (currentFollowingCop == null) {
				// spawn following cop
				Transform fc = Instantiate (followingCop);
				currentFollowingCop = fc.GetComponent<FollowingCop> ();
			}
		}
	}
	public FollowingCop GetFollowingCopScript(){
		return currentFollowingCop;
	}
	public void SetFollowingCopLane(int lane){
		followingCopLane = lane;
	}
	public int GetFollowingCopLane(){
		return followingCopLane;
	}
}
