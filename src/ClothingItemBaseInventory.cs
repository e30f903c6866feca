/*
 * Shared logic for the clothing slots. It keeps a list of item records looked up by uid, offers a
 * catalogue refresh that subclasses run from Initialize, and provides an unlock that checks the
 * price and spends it through InventoryManager.Currencies. After a successful unlock, the subclass
 * stores and saves the inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public abstract class ClothingItemBaseInventory
{
    protected List<ClothingItemData> listOfItems;

    public List<ClothingItemData> ItemsList {get {return listOfItems;} }

    public abstract void Initialize(ClothingItemBaseInventory givenInventory);

    /// <summary>
    /// Copies name, type and cost from the catalogue entry with the same uid onto each held item,
    /// keeping the held status. Items with no match keep their old values, and catalogue entries
    /// that are not held are not added.
    /// </summary>
    protected void UpdateStats(List<ClothingItemData> updatedStatsList)
    {
        for(int i = 0; i < listOfItems.Count; i++)
        {
            ClothingItemData currentItem = listOfItems[i];
            for(int j = 0; j < updatedStatsList.Count; j++)
            {
                if (updatedStatsList[j].uid == currentItem.uid)
                {
                    currentItem.name = updatedStatsList[j].name;
                    currentItem.type = updatedStatsList[j].type;
                    currentItem.cost = updatedStatsList[j].cost;
                    break;
                }
            }
        }
    }

    protected abstract void UpdateGameState();

    /// <summary>
    /// Returns null for an unknown id, for an item whose status is already Unlocked or later in the
    /// enum order, or when the price is above the balance. On success the status is set, the unlock
    /// is logged, the cost is deducted (which saves on its own), and UpdateGameState saves again
    /// with this inventory.
    /// </summary>
    public ClothingItemData UnlockItem(int givenItemID)
    {
        ClothingItemData itemData = GetItemForID(givenItemID);
        if (itemData != null && itemData.status < ClothingItemStatus.Unlocked)
        {
            if (InventoryManager.Currencies.CanAfford(itemData.cost))
            {
                itemData.status = ClothingItemStatus.Unlocked;

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("item_type", itemData.type.ToString());
                parameters.Add("item_id", itemData.uid);
                parameters.Add("item_cost_amount", itemData.cost.Amount);
                parameters.Add("item_cost_currency", itemData.cost.Currency.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.costume_item_unlocked.ToString(), parameters);

                InventoryManager.Currencies.Deduct(itemData.cost);
                UpdateGameState();
                return itemData;
            }
            else
            {
                Debug.Log("DEBUG: Not enough currency!");
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Linear search: the first item with the uid wins, and null means no match.
    /// </summary>
    public ClothingItemData GetItemForID(int givenID)
    {
        for (int i = 0; i < listOfItems.Count; i++)
        {
            if (givenID == listOfItems[i].uid)
            {
                return listOfItems[i];
            }

        }

        return null;
    }
}
