/*
 * Plain data holders that the file parsers fill from CSV rows and return as IParsedObject, for
 * DiskDataReader to cast back to their own types. SportsCarData also carries per-car progress, and
 * it takes its upgrade caps from the length of its per-level lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//  Costume-relatedd stuff
[Serializable]
public class ClothingItemData : IParsedObject
{
    public CostumeItemTypes type;
    public int uid;
    public string name;
    public Cost cost;
    public ClothingItemStatus status;

    public ClothingItemData( CostumeItemTypes givenType, int index )
    {
        uid = index;
        type = givenType;
    }

    /// <summary>
    /// Copies identity, name, type and the Cost reference, so both items share one Cost object;
    /// status is not copied and stays at its default.
    /// </summary>
    public ClothingItemData( ClothingItemData givenItem )
    {
        uid = givenItem.uid;
        name = givenItem.name;
        cost = givenItem.cost;
        type = givenItem.type;
    }

    /// <summary>
    /// ClothingItemsParser uses this constructor and then sets every field except status.
    /// </summary>
    public ClothingItemData()
    {

    }
}

public class PlayerControlParameters : IParsedObject
{
    public float strafeSensitivity;
    public float jumpHeight;
    public float jumpAdditionalForwardSpeed;
    public float jumpGravity;
    public float landingSpeed;
    public float lassoRadius;
    public float lassoOffset;
}

[Serializable]
public class SportsCarData : IParsedObject
{
    public int uid;
    public string name;
    public float handling;
    public float damage;
    public float patienceDuration;
    public float headStartDistance;
    public float acceleration;
    public TimeSpan repairDuration;
    public List<float> speed;
    public List<Cost> speedUpgradeCost;
    public List<float> health;
    public List<Cost> healthUpgradeCost;
    public List<int> tyreHealth;
    public List<Cost> tyreHealthUpgradeCost;
    public int raceVictoriesRequired;
    public int availabilityDistance;

    /// <summary>
    /// The fields from here down hold progress, which SportsCarsParser leaves at their defaults
    /// except for remainingDistance.
    /// </summary>
    public int speedLevel;
    public int healthLevel;
    public int tyreHealthLevel;
    public SportsCarStatus status;
    public bool isRepairInProgress;
    public DateTime repairEndTime;

    public int racesWon;
    public int remainingDistance;

    /// <summary>
    /// Each list holds one value per level, counting from 0, so a speed list of 4 values gives a
    /// top level of 3; a null list throws here.
    /// </summary>
    public int MaximumSpeedLevel { get { return speed.Count - 1; } }
    public int MaximumHealthLevel { get { return health.Count - 1; } }
    public int MaximumTyreHealthLevel { get { return tyreHealth.Count - 1; } }
    /// <summary>
    /// True only when all three levels have reached their caps; a level above its cap also counts.
    /// </summary>
    public bool IsFullyUpgraded
    {
        get
        {
            bool hasReachedMaxSpeedLevel = speedLevel >= MaximumSpeedLevel;
            bool hasReachedMaxHealthLevel = healthLevel >= MaximumHealthLevel;
            bool hasReachedMaxTyreHealthLevel = tyreHealthLevel >= MaximumTyreHealthLevel;
            return ( hasReachedMaxSpeedLevel && hasReachedMaxHealthLevel && hasReachedMaxTyreHealthLevel );
        }
    }

    public bool AreRequiredRacesWon
    {
        get
        {
            return racesWon >= raceVictoriesRequired;
        }
    }
}

public class VehicleData : IParsedObject
{
    public int uid;
    public string name;
    public float forwardSpeedUnmounted;
    public float forwardSpeedMounted;
    public float turnLerpRate;
    public float health;
    public float damage;
    public float patienceDuration;
}
