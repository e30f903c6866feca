/*
 * Keeps the bottom clothing items. Initialize takes over a saved item list and refreshes its
 * catalogue stats, and every unlock stores this object in the game state and saves it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class ClothingBottomInventory : ClothingItemBaseInventory
{
    public ClothingBottomInventory(): base() {}

    public override void Initialize(ClothingItemBaseInventory givenInventory)
    {
        listOfItems = givenInventory.ItemsList;
        UpdateStats(GameItemsCatalogue.ClothingBottoms);
    }
    
    protected override void UpdateGameState()
    {
        GameStateManager.CurrentState.ClothingBottomsInventory = this;
        GameStateManager.SaveCurrentState();
    }

    public static ClothingBottomInventory GetDefaultValueObject()
    {
        List<ClothingItemData> itemsData = GameItemsCatalogue.ClothingBottoms;
        // A fresh game starts with the first catalogue bottom equipped. An empty catalogue gives
        // an empty inventory with nothing equipped.
        if(itemsData.Count > 0)
        {
            itemsData[0].status = ClothingItemStatus.Equipped;
        }
        return new ClothingBottomInventory()
        {
            listOfItems = itemsData
        };
    }
}
