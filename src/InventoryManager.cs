/*
 * Static holder of the live currency, car, clothing and consumable managers used during play.
 * Initialize builds each one from GameStateManager.CurrentState, so GameStateManager.Initialize
 * must run first. The getters return null until then.
 */
using UnityEngine;

public static class InventoryManager
{
    private static CurrencyManager currenciesManager = null;
    private static SportsCarInventory sportsCars;
    private static ClothingTopInventory clothingItemsTops;
    private static ClothingBottomInventory clothingItemsBottoms;
    private static ClothingAccessoryInventory clothingItemsAccessories;
    private static ClothingFootwearInventory clothingItemsFootwear;
    private static ConsumablesManager consumablesManager;

    public static CurrencyManager Currencies { get { return currenciesManager; } }
    public static SportsCarInventory SportsCars { get { return sportsCars; } }
    public static ClothingTopInventory ClothingTops { get { return clothingItemsTops;} }
    public static ClothingBottomInventory ClothingBottoms { get { return clothingItemsBottoms;} }
    public static ClothingAccessoryInventory ClothingAccessories { get { return clothingItemsAccessories;} }
    public static ClothingFootwearInventory Footwear { get { return clothingItemsFootwear;} }
    public static ConsumablesManager Consumables { get { return consumablesManager;} }

    public static void Initialize()
    {
        GameState gameState = GameStateManager.CurrentState;

        // Currencies come first because SportsCarInventory.Initialize below saves, and every save
        // reads InventoryManager.Currencies.
        currenciesManager = new CurrencyManager();
        currenciesManager.Initialize(gameState.CurrencyAccounts);

        // These are new wrappers over the saved data. The car and clothing inventories share the
        // saved item lists, so changes to items appear in the saved objects at once. Each wrapper
        // replaces its saved counterpart in GameState on its next save.
        sportsCars = new SportsCarInventory();
        sportsCars.Initialize(gameState.SportsCars);

        clothingItemsTops = new ClothingTopInventory();
        clothingItemsTops.Initialize(gameState.ClothingTopsInventory);

        clothingItemsBottoms = new ClothingBottomInventory();
        clothingItemsBottoms.Initialize(gameState.ClothingBottomsInventory);

        clothingItemsAccessories = new ClothingAccessoryInventory();
        clothingItemsAccessories.Initialize(gameState.ClothingAccessoriesInventory);

        clothingItemsFootwear = new ClothingFootwearInventory();
        clothingItemsFootwear.Initialize(gameState.FootwearInventory);

        // Only the headstart count is copied across.
        consumablesManager = new ConsumablesManager();
        consumablesManager.Initialize(gameState.Consumables);
    }
}
