/*
 * Keeps the footwear items. Initialize reuses a saved inventory's list and refreshes name, type
 * and cost from the footwear catalogue, and each unlock writes this object into the game state
 * before saving.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class ClothingFootwearInventory : ClothingItemBaseInventory
{
    public ClothingFootwearInventory(): base() {}

    public override void Initialize(ClothingItemBaseInventory givenInventory)
    {
        listOfItems = givenInventory.ItemsList;
        UpdateStats(GameItemsCatalogue.ClothingFootwear);
    }

    protected override void UpdateGameState()
    {
        GameStateManager.CurrentState.FootwearInventory = this;
        GameStateManager.SaveCurrentState();
    }

    public static ClothingFootwearInventory GetDefaultValueObject()
    {
        List<ClothingItemData> itemsData = GameItemsCatalogue.ClothingFootwear;
        // A new game starts with the first catalogue footwear item equipped. When the catalogue is
        // empty, no item is equipped and the list stays empty.
        if(itemsData.Count > 0)
        {
            itemsData[0].status = ClothingItemStatus.Equipped;
        }
        return new ClothingFootwearInventory()
        {
            listOfItems = itemsData
        };
    }
}
