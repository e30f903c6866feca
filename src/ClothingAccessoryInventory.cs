/*
 * Keeps the accessory items. Initialize takes over a saved inventory's item list and refreshes
 * each item's name, type and cost from the accessory catalogue, and every unlock stores this
 * object in the game state and saves it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class ClothingAccessoryInventory : ClothingItemBaseInventory
{
    public ClothingAccessoryInventory(): base() {}

    public override void Initialize(ClothingItemBaseInventory givenInventory)
    {
        listOfItems = givenInventory.ItemsList;
        UpdateStats(GameItemsCatalogue.ClothingAccessories);
    }
    
    protected override void UpdateGameState()
    {
        GameStateManager.CurrentState.ClothingAccessoriesInventory = this;
        GameStateManager.SaveCurrentState();
    }

    public static ClothingAccessoryInventory GetDefaultValueObject()
    {
        // Unlike the bottom, footwear and top defaults, this one does not set any item to
        // equipped.
        List<ClothingItemData> itemsData = GameItemsCatalogue.ClothingAccessories;
        return new ClothingAccessoryInventory()
        {
            listOfItems = itemsData
        };
    }
}
