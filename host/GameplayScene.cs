/*
 * Builds the gameplay scene: the named scene objects with their components, plus the prefabs for
 * everything the run spawns, with serialized fields filled by name through Make.Set. Build makes
 * the GameplayManager first, then the spawners with their prefabs, then the canvas (through
 * Canvas, which needs the manager), the camera, the road patches and empty groups. The prefab
 * helpers build on each other: Obstacle extends Spawnable, Spikes extends Obstacle, and Cop adds
 * physics and the cop layer to whatever it is given. A GameObject passed to Set for a
 * component-typed field resolves to that object's component.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using static Make;

// The run: the objects GameplayManager finds by name, the in-game canvas with its screens, the
// spawn groups, and the prefabs of everything the run spawns.
public static class GameplayScene
{
	/// <summary>
	/// Unity layer indices given to vehicle prefabs, obstacle prefabs, and every object passed
	/// through Cop, including each blockade car.
	/// </summary>
	const int VehicleLayer = 9, ObstacleLayer = 10, CopCarLayer = 11;

	public static void Build()
	{
		// First, so its Start (which sets GameplayManager.instance) runs before the others'.
		GameObject manager = Obj("GameplayManager", null, typeof(GameplayManager));
		Obj("PoolManager", null, typeof(PoolManager));

		GameObject player = Obj("Player", null, typeof(Character), typeof(CharacterAnimation));
		Obj("Lasso", player);
		Obj("Collector", player);
		// The only skin is a prefab dressed like the menu character: 31 clothing children (10 + 7
		// + 7 + 7), each marked with its type and uid.
		Set(player.GetComponent<Character>(), "allCharacters", new[] { TitleScene.Dress(Prefab("Character", typeof(CharacterSkin))) });

		// Traffic (ids as in Vehicles.csv), the twelve sports cars by uid and their race rivals.
		GameObject angry = Prefab("Angry", typeof(WTFAngry));
		// One Angry prefab is shared as myAngry by every vehicle built below, including the twelve
		// sports cars and their twelve AI rivals.
		Set(angry.GetComponent<WTFAngry>(), "myType", WTFAngryType.Angry);
		// The Select is lazy, so the sports-car prefabs are only created when Set enumerates it
		// into the field's array or list. Their ids run 0 to 11, and each uses the Bull kind with
		// length 5.
		Set(Obj("VehicleManager", null, typeof(VehicleManager)).GetComponent<VehicleManager>(),
			"allOstriches", new[] { Vehicle("Ostrich", VehicleType.Normal, NormalVehicleType.Ostrich, 6, 3f, angry) },
			"allBulls", new[] { Vehicle("Bull", VehicleType.Normal, NormalVehicleType.Bull, 5, 4f, angry) },
			"allElephants", new[] { Vehicle("Elephant", VehicleType.Normal, NormalVehicleType.Elephant, 4, 7f, angry) },
			"specialElephant", Vehicle("SpecialElephant", VehicleType.Normal, NormalVehicleType.Elephant, 4, 7f, angry),
			"sportsCars", Enumerable.Range(0, 12).Select(i => Vehicle("SportsCar" + i, VehicleType.SportsCar, NormalVehicleType.Bull, i, 5f, angry)),
			"wtf", Prefab("WTF", typeof(WTFAngry)), "forcedJumpRotater", Prefab("ForcedJumpRotater", typeof(ForcedJumpRotater)),
			"damageParticles", Prefab("DamageParticles", typeof(DamageParticleManagerController)));

		// Jumping is on as the scene left it; InputController.Start turns it off for races.
		Set(Obj("InputController", null, typeof(InputController)).GetComponent<InputController>(), "jumpDisabled", false);

		// Lanes: 0 to 3 are lane centres; for objects off the centres, 0 to 2 are the lines between.
		int[] allLanes = { 0, 1, 2, 3 };
		// With laneCentre false, index 1 is the middle of the three lines between the four lanes.
		int[] middleLine = { 1 };
		Set(Obj("Randomizer", null, typeof(Randomizer)).GetComponent<Randomizer>(), "nitro", Spawnable("Nitro", allLanes, true, 1, typeof(Nitro)), "coins", Prefab("Cash", typeof(Collectable), typeof(DestroyRearObjects)),
			"obstacles", new[] { Obstacle("Barrier", 0, 5f, true, allLanes, true, 1), Obstacle("Rock", 1, 2000f, false, allLanes, true, 1), Obstacle("Crate", 2, 0.1f, true, allLanes, true, 1) },
			"cone", Obstacle("Cone", 3, 0f, true, new[] { 0, 1, 2 }, false, 4),
			"spikesL", Spikes("SpikesL", new[] { 0, 1 }), "spikesR", Spikes("SpikesR", new[] { 2, 3 }),
			"mysteryBoxCommon", MysteryBox("MysteryBoxCommon"), "mysteryBoxEpic", MysteryBox("MysteryBoxEpic"), "mysteryBoxRare", MysteryBox("MysteryBoxRare"),
			"blockades", new[] { Blockade("Blockade2", 2, middleLine), Blockade("Blockade3", 3, middleLine) },
			"frontSlidingCopCar", Cop(Spawnable("FrontSlidingCop", allLanes, true, 1, typeof(FrontSlidingCop))),
			"copChaseStartingBarrier", Spawnable("CopChaseStartingBarrier", middleLine, false, 1, typeof(CopChaseStartingBlockade)),
			"copChaseEndingBarrier", Spawnable("CopChaseEndingBarrier", middleLine, false, 1, typeof(CopChaseEndingBlockade)));

		// Both back-sliding cops get a RedLane child. The following cop goes through Cop but gets
		// no DestroyRearObjects.
		Set(Obj("CopChase", null, typeof(CopChase)).GetComponent<CopChase>(), "backSlidingCop", BackSlidingCop("BackSlidingCop"), "backSlidingSwatCop", BackSlidingCop("BackSlidingSwatCop"),
			"followingCop", Cop(Prefab("FollowingCop", typeof(FollowingCop))));
		// The rivals share ids 0 to 11 with the player's sports cars. Vehicle skips
		// DestroyRearObjects for SportsCarAI, so rivals stay after falling behind.
		Set(Obj("RacingMode", null, typeof(RacingModeManager)).GetComponent<RacingModeManager>(),
			"sportsCarsAI", Enumerable.Range(0, 12).Select(i => Vehicle("SportsCarAI" + i, VehicleType.SportsCarAI, NormalVehicleType.Bull, i, 5f, angry)));
		// PostEffects exists from here, but its fields are set only after the camera exists,
		// because cameraPostScript lives on the camera.
		GameObject postEffects = Obj("PostEffects", null, typeof(PostEffects));

		// Must follow the manager's creation, since Canvas fills the manager's tutGroup.
		Canvas(manager);
		Obj("IngameTracker", null, typeof(IngameTracker));
		// The camera is a child of CameraGroup, which carries the CameraController. CameraShake is
		// pointed at the camera's own transform.
		GameObject camera = Obj("Main Camera", Obj("CameraGroup", null, typeof(CameraController)), typeof(Camera), typeof(CameraShake));
		Set(camera.GetComponent<CameraShake>(), "camTransform", camera.transform);
		// The profile is a new, empty PostProcessingProfile. The behaviour is added to the camera
		// here, not built as a separate object.
		Set(postEffects.GetComponent<PostEffects>(), "ppProfile", new PostProcessingProfile(), "cameraPostScript", camera.AddComponent<PostProcessingBehaviour>());

		// Road: city and desert patches and the connector between them.
		Set(Obj("PatchesGroup", null, typeof(PatchGenerator)).GetComponent<PatchGenerator>(),
			"allBasePatches", new[] { Patch("City1", EnvArea.City), Patch("City2", EnvArea.City), Patch("Desert1", EnvArea.Desert), Patch("Desert2", EnvArea.Desert) },
			"connector", Patch("Connector", EnvArea.CityDesertConnector));

		// These are created at the root with no components; nothing in this method places anything
		// under them.
		foreach (string group in new[] { "VehiclesGroup", "ObstaclesGroup", "CopVehiclesGroup", "CashGroup", "ParticlesGroup" })
		{
			Obj(group, null);
		}
	}

	// The in-game canvas: HUD, shop, tutorial hints and the screens IngameMenuController opens.
	static void Canvas(GameObject manager)
	{
		GameObject canvas = Obj("Canvas", null, typeof(Canvas), typeof(IngameMenuController));
		GameObject death = Obj("DeathMenu", canvas, typeof(DeathMenuScreen));
		death.transform.Find("DoublerGroup/CashDoublerButton").gameObject.AddComponent<GlowBlinker>();
		death.transform.Find("DoublerGroup/ContainerMask/Sunrays").gameObject.AddComponent<SimpleRotater>();
		GameObject pause = Obj("PauseMenu", canvas, typeof(PauseMenuScript));
		GameObject missionCompleted = Obj("MissionCompletedPopup", canvas, typeof(MissionCompletePop));
		GameObject headstart = Obj("HeadstartMenu", canvas, typeof(HeadstartScreen));
		GameObject deathMissions = Obj("DeathMissionsPopup", canvas, typeof(DeathMissionsPopup));
		// Pause, headstart and death-missions screens each get three panels; the mission-completed
		// popup gets one.
		Set(pause.GetComponent<PauseMenuScript>(), "missionPanels", MissionPanels(pause, 3));
		Set(missionCompleted.GetComponent<MissionCompletePop>(), "missionPanel", MissionPanels(missionCompleted, 1));
		Set(headstart.GetComponent<HeadstartScreen>(), "missionPanels", MissionPanels(headstart, 3));
		Set(deathMissions.GetComponent<DeathMissionsPopup>(), "missionPanels", MissionPanels(deathMissions, 3));

		GameObject carCaptured = Obj("SportsCarCapturedPopup", canvas, typeof(SportsCarCapturedPopup));
		GameObject continuePopup = Obj("ContinuePopup", canvas, typeof(ContinuePopup));
		// The HUD and shop come from the menu scene's helpers, so the run gets its own copies
		// under this canvas. Names come from the catalogue and the twelve car sprites are blank.
		Set(canvas.GetComponent<IngameMenuController>(), "deathMenu", death, "pauseMenu", pause, "missionCompletedPopup", missionCompleted, "headstartMenu", headstart,
			"deathMissionsPopup", deathMissions, "sportsCarCapturedPopup", carCaptured, "continuePopup", continuePopup, "hudGroup", TitleScene.Hud(canvas),
			"shop", TitleScene.Shop(canvas), "sportsCarsSprites", Sprites(12), "sportsCarsNames", GameItemsCatalogue.SportsCars.Select(car => car.name));
		// The screens are closed until the run opens them.
		foreach (GameObject screen in new[] { death, pause, missionCompleted, headstart, deathMissions, carCaptured, continuePopup })
		{
			screen.SetActive(false);
		}
		// So are the popups and banner texts the run shows when something happens.
		Closed(canvas.GetComponent<IngameMenuController>(), canvas, "messagePopup", "notEnoughCurrencyPopup", "noAdAvailablePopup", "quitConfirmationPopup",
			"restartConfirmationPopup", "quitRaceConfirmationPopup", "raceResultScreen", "loadingScreen", "adFinishWaitingBlackOverlay", "busted", "copChaseStartedText", "copChaseEndingJumpText", "sportsCarChaseText", "carCapturedText");
		// The tutorial group sits under the canvas, but it is handed to GameplayManager rather
		// than to the menu controller.
		Set(manager.GetComponent<GameplayManager>(), "tutGroup", Obj("TutorialGroup", canvas, typeof(InGameTutorial)),
			"celebrationSpawner", Prefab("CelebrationSpawner", typeof(CelebrationSpawner)));
	}

	static GameObject[] MissionPanels(GameObject screen, int count)
	{
		// Panels are named MissionPanel0 up to count minus 1, and each carries a
		// MissionPanelSetter.
		return Children(screen, "MissionPanel", count, typeof(MissionPanelSetter)).ToArray();
	}

	// A rideable vehicle: body box, StartPoint behind and EndPoint ahead (length apart), the
	// AttachPoint the rider sits on; sports cars show their garage model under Visual. Left behind,
	// it is destroyed, but for the race rivals, which the race ranks to the end.
	static GameObject Vehicle(string name, VehicleType type, NormalVehicleType kind, int id, float length, GameObject angry)
	{
		// For example, an elephant (length 7) gets a 3 by 2 by 7 box centred at height 1, spanning
		// z from -3.5 to 3.5. Its StartPoint is at -3.5, its EndPoint at 3.5, and its AttachPoint
		// sits on the box top at height 2.
		GameObject vehicle = Prefab(name, typeof(Rigidbody), typeof(BoxCollider), typeof(Vehicle));
		if (type != VehicleType.SportsCarAI)
		{
			vehicle.AddComponent<DestroyRearObjects>();
		}
		vehicle.layer = VehicleLayer;
		BoxCollider box = vehicle.GetComponent<BoxCollider>();
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(3f, 2f, length);
		Point("StartPoint", vehicle, 0f, 0f, -length / 2f);
		Point("EndPoint", vehicle, 0f, 0f, length / 2f);
		Point("AttachPoint", vehicle, 0f, 2f, 0f);
		if (type != VehicleType.Normal)
		{
			Obj("Visual", vehicle, typeof(GarageDisplayCars));
		}
		// Set returns the Vehicle component, so .gameObject hands back the prefab itself.
		return Set(vehicle.GetComponent<Vehicle>(), "vehicleType", type, "normalVehicleType", kind, "vehicleID", id, "myAngry", angry).gameObject;
	}

	// Something Randomizer places: how many in a row and in which lanes (or lines between lanes).
	static GameObject Spawnable(string name, int[] lanes, bool laneCentre, int count, params Type[] components)
	{
		// The caller's components are added first, followed by RandomizerObject and
		// DestroyRearObjects on every spawnable.
		GameObject spawnable = Prefab(name, components.Concat(new[] { typeof(RandomizerObject), typeof(DestroyRearObjects) }).ToArray());
		Set(spawnable.GetComponent<RandomizerObject>(), "laneIndices", lanes, "laneCenterObstacle", laneCentre, "minNumber", count, "maxNumber", count);
		return spawnable;
	}

	static GameObject Obstacle(string name, int id, float healthReduction, bool destructible, int[] lanes, bool laneCentre, int count)
	{
		// Each obstacle gets a solid box collider and the obstacle layer, on top of what Spawnable
		// adds.
		GameObject obstacle = Spawnable(name, lanes, laneCentre, count, typeof(BoxCollider), typeof(Obstacle));
		obstacle.layer = ObstacleLayer;
		Set(obstacle.GetComponent<Obstacle>(), "obstacleID", id, "healthReduction", healthReduction, "destructible", destructible);
		return obstacle;
	}

	static GameObject Spikes(string name, int[] lanes)
	{
		// Spikes use id 4, after the cone's 3. They do no damage and cannot be destroyed. Their
		// collider is a trigger, so vehicles pass through.
		GameObject spikes = Obstacle(name, 4, 0f, false, lanes, true, 1);
		spikes.GetComponent<BoxCollider>().isTrigger = true;
		Set(spikes.GetComponent<Obstacle>(), "obstacleType", ObstacleType.spikes);
		return spikes;
	}

	static GameObject MysteryBox(string name)
	{
		// Mystery boxes can land on any of the four lane centres, one at a time.
		GameObject box = Spawnable(name, new[] { 0, 1, 2, 3 }, true, 1, typeof(Collectable));
		Set(box.GetComponent<Collectable>(), "collectableType", CollectableType.MysteryBox);
		return box;
	}

	static GameObject Cop(GameObject cop)
	{
		// Cop adds physics to an existing object, so it works on a prefab as well as on a
		// blockade's child cars.
		cop.layer = CopCarLayer;
		cop.AddComponent<Rigidbody>();
		cop.AddComponent<BoxCollider>();
		return cop;
	}

	static GameObject Blockade(string name, int cars, int[] lines)
	{
		GameObject blockade = Spawnable(name, lines, false, 1, typeof(PoliceBlockade));
		// Blockade2 gets PoliceCar0 and PoliceCar1, and Blockade3 adds PoliceCar2. Each car is a
		// front-sliding cop on the cop layer.
		Set(blockade.GetComponent<PoliceBlockade>(), "policeCars", Enumerable.Range(0, cars).Select(i => Cop(Obj("PoliceCar" + i, blockade, typeof(FrontSlidingCop)))));
		return blockade;
	}

	// Overtakes from behind, shows its red lane, then stops; destroyed once left behind.
	static GameObject BackSlidingCop(string name)
	{
		GameObject cop = Cop(Prefab(name, typeof(BackSlidingCop), typeof(DestroyRearObjects)));
		Obj("RedLane", cop, typeof(RedLane));
		// The cleanup component starts disabled and is handed to BackSlidingCop, so it does
		// nothing until that script enables it.
		cop.GetComponent<DestroyRearObjects>().enabled = false;
		Set(cop.GetComponent<BackSlidingCop>(), "destroyRearObjects", cop.GetComponent<DestroyRearObjects>());
		return cop;
	}

	static GameObject Patch(string name, EnvArea area)
	{
		GameObject patch = Prefab(name, typeof(Patch), typeof(DestroyRearObjects));
		// Unlike vehicles, a patch starts at its own origin and ends 50 units ahead.
		Point("StartPoint", patch, 0f, 0f, 0f);
		Point("EndPoint", patch, 0f, 0f, 50f);
		Set(patch.GetComponent<Patch>(), "envArea", area);
		return patch;
	}
}
