/*
 * Keeps the top clothing items. Initialize adopts a saved item list and refreshes its catalogue
 * stats, and each unlock puts this object into the game state and saves it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class ClothingTopInventory : ClothingItemBaseInventory
{
    public ClothingTopInventory(): base() {}

    public override void Initialize(ClothingItemBaseInventory givenInventory)
    {
        listOfItems = givenInventory.ItemsList;
        UpdateStats(GameItemsCatalogue.ClothingTops);
    }

    protected override void UpdateGameState()
    {
        GameStateManager.CurrentState.ClothingTopsInventory = this;
        GameStateManager.SaveCurrentState();
    }

    public static ClothingTopInventory GetDefaultValueObject()
    {
        List<ClothingItemData> itemsData = GameItemsCatalogue.ClothingTops;
        // A fresh game starts with the first catalogue top equipped. An empty catalogue leaves the
        // inventory empty, with nothing equipped.
        if(itemsData.Count > 0)
        {
            itemsData[0].status = ClothingItemStatus.Equipped;
        }
        return new ClothingTopInventory()
        {
            listOfItems = itemsData
        };
    }
}
