/*
 * The whole saved game as one serializable object graph: currencies, the car and clothing
 * inventories, consumables, missions, races, stats, and the distance left before the next sports
 * car. The managers shown replace their own field through the setters before each save.
 * GetFirstEverGameState builds a new game when no save can be loaded.
 */
using UnityEngine;

[System.Serializable]
public class GameState
{
    private CurrencyManager currencyAccounts;
    private SportsCarInventory sportsCarsInventory;
    private ClothingTopInventory clothingTopsInventory;
    private ClothingBottomInventory clothingBottomsInventory;
    private ClothingAccessoryInventory clothingAccessoriesInventory;
	private ClothingFootwearInventory footwearInventory;
	private ConsumablesManager consumablesManager;
	private MissionsManager missionsManager;
    private RacesManager racesManager;
    private StatsManager statsManager;
    /// <summary>
    /// Only a GameState built with new starts from this value. GetFirstEverGameState replaces it
    /// with ProgressManager.TotalDistanceToNextSportsCar.
    /// </summary>
    private float distanceRemainingForNextSportsCar = 50.0f;

    public CurrencyManager CurrencyAccounts { get { return currencyAccounts; } set {currencyAccounts = value; } }
    public SportsCarInventory SportsCars { get { return sportsCarsInventory; } set { sportsCarsInventory = value; } }
    public ClothingTopInventory ClothingTopsInventory { get { return clothingTopsInventory; } set { clothingTopsInventory = value; } }
    public ClothingBottomInventory ClothingBottomsInventory { get { return clothingBottomsInventory; } set { clothingBottomsInventory = value; } }
    public ClothingAccessoryInventory ClothingAccessoriesInventory { get { return clothingAccessoriesInventory; } set { clothingAccessoriesInventory = value; } }
	public ClothingFootwearInventory FootwearInventory { get { return footwearInventory; } set { footwearInventory = value; } }
	public ConsumablesManager Consumables { get { return consumablesManager; } set { consumablesManager = value; } }
	public MissionsManager MissionsManager { get { return missionsManager; } set { missionsManager = value; } }
    public RacesManager RacesManager { get { return racesManager; } set { racesManager = value; } }
    public StatsManager Stats { get { return statsManager; } set { statsManager = value; } }
    public float DistanceRemainingForNextSportsCar { get { return distanceRemainingForNextSportsCar; } set { distanceRemainingForNextSportsCar = value; } }

    /// <summary>
    /// Runs while GameStateManager.CurrentState is still null, so none of these default factories
    /// may save. The sports car default also needs a DefaultLists object in the loaded scene.
    /// </summary>
    public static GameState GetFirstEverGameState()
    {
        // In this initializer, global:: makes MissionsManager and RacesManager refer to the types
        // rather than to this class's properties of the same names.
        return new GameState()
        {
            currencyAccounts = CurrencyManager.GetDefaultValueObject(),
            sportsCarsInventory = SportsCarInventory.GetDefaultValueObject(),
            clothingTopsInventory = ClothingTopInventory.GetDefaultValueObject(),
            clothingBottomsInventory = ClothingBottomInventory.GetDefaultValueObject(),
            clothingAccessoriesInventory = ClothingAccessoryInventory.GetDefaultValueObject(),
            footwearInventory = ClothingFootwearInventory.GetDefaultValueObject(),
            consumablesManager = ConsumablesManager.GetDefaultValueObject(),
            missionsManager = global::MissionsManager.GetDefaultValueObject(),
            racesManager = global::RacesManager.GetDefaultValueObject(),
            statsManager = StatsManager.GetDefaultValueObject(),
            distanceRemainingForNextSportsCar = ProgressManager.TotalDistanceToNextSportsCar
        };
    }
}
