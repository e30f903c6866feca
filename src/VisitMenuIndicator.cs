/*
 * Computes badge counts for the garage, gear and shop menus from InventoryManager's currency
 * balances and item states, and saves the last unlocked sports car id to PlayerPrefs. Each getter
 * recounts from scratch on every call.
 */
using UnityEngine;

public class VisitMenuIndicator : MonoBehaviour
{
    public VisitMenuIndicator() { }


    /// <summary>
    /// Saves the id under "currentCarUnlocked"; none of the getters here read it back.
    /// </summary>
    public void SetCurrentCar()
    {
        PlayerPrefs.SetInt("currentCarUnlocked", InventoryManager.SportsCars.LastUnlockedSportsCarID);
    }

    /// <summary>
    /// Counts from 0 to 3, one for each of the health, speed and tyre upgrades the player can
    /// afford, and only when the last unlocked car is Repaired. Each check reads index 1 of its
    /// cost list, so every list needs at least two entries. For example, affording health and tyres
    /// but not speed gives 2.
    /// </summary>
    public int GetGarageIndicator()
    {
        int indicatorsAvailable = 0;

        int id = InventoryManager.SportsCars.LastUnlockedSportsCarID;
        // CarsList is indexed directly by the car id, so that id must be a valid index.
        if (InventoryManager.SportsCars.CarsList[id].status == SportsCarStatus.Repaired)
        {
            //Check for Health Item
            if (InventoryManager.Currencies.CanAfford(InventoryManager.SportsCars.CarsList[id].healthUpgradeCost[1]))
            {
                indicatorsAvailable++;
            }

            //Check for Speed Item
            if (InventoryManager.Currencies.CanAfford(InventoryManager.SportsCars.CarsList[id].speedUpgradeCost[1]))
            {
                indicatorsAvailable++;
            }

            //Check for Tire Item
            if (InventoryManager.Currencies.CanAfford(InventoryManager.SportsCars.CarsList[id].tyreHealthUpgradeCost[1]))
            {
                indicatorsAvailable++;
            }
        }

        return indicatorsAvailable;
    }

    /// <summary>
    /// Counts every Locked item in the tops, accessories, bottoms and footwear lists whose cost is
    /// affordable; unlocked or equipped items never count. The balance logs only report values and
    /// do not affect the count.
    /// </summary>
    public int GetGearIndicator()
    {
        int indicatorsAvailable = 0;

        Debug.Log("Amount Available: Accessories , top, bottom, footwear");
        Debug.Log(InventoryManager.Currencies.GetBalance(CurrencyType.ClothingAccessories).ToString());
        Debug.Log(InventoryManager.Currencies.GetBalance(CurrencyType.ClothingTop).ToString());
        Debug.Log(InventoryManager.Currencies.GetBalance(CurrencyType.ClothingBottom).ToString());
        Debug.Log(InventoryManager.Currencies.GetBalance(CurrencyType.Footwear).ToString());


        foreach (ClothingItemData clothing in InventoryManager.ClothingTops.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(clothing.cost) && clothing.status == ClothingItemStatus.Locked)
            {
                Debug.Log("can afford: " + clothing.name);
                indicatorsAvailable++;
            }
        }

        foreach (ClothingItemData clothing in InventoryManager.ClothingAccessories.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(clothing.cost) && clothing.status == ClothingItemStatus.Locked)
            {
                Debug.Log("can afford: " + clothing.name);
                indicatorsAvailable++;
            }
        }

        foreach (ClothingItemData clothing in InventoryManager.ClothingBottoms.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(clothing.cost) && clothing.status == ClothingItemStatus.Locked)
            {
                Debug.Log("can afford: " + clothing.name);
                indicatorsAvailable++;
            }
        }

        foreach (ClothingItemData clothing in InventoryManager.Footwear.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(clothing.cost) && clothing.status == ClothingItemStatus.Locked)
            {
                Debug.Log("can afford: " + clothing.name);
                indicatorsAvailable++;
            }
        }

        return indicatorsAvailable;
    }

    /// <summary>
    /// Returns 2 at 1000 Standard or more, 1 from 400 up to below 1000, and 0 otherwise; for
    /// example, 650 gives 1 and 1000 gives 2.
    /// </summary>
    public int GetShopIndicator()
    {
        int indicatorsAvailable = 0;

        if(InventoryManager.Currencies.GetBalance(CurrencyType.Standard) >= 1000)
        {
            indicatorsAvailable += 2;
        }
        else if(InventoryManager.Currencies.GetBalance(CurrencyType.Standard) >= 400)
        {
            indicatorsAvailable++;
        }

        return indicatorsAvailable;
    }

}
