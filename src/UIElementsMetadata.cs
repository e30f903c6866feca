/*
 * Cost pairs an amount with a currency, keeps both fields private and sets them only in its
 * constructors, so it offers no way to change a cost after creation. DefaultLists exposes prefab
 * and sprite lists that are assigned in the Unity inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Cost
{
    private int amount;
    private CurrencyType currency;

    public Cost(int costAmount, CurrencyType currencyType)
    {
        amount = costAmount;
        currency = currencyType;
    }

    public Cost(Cost givenCost)
    {
        amount = givenCost.amount;
        currency = givenCost.currency;
    }

    public int Amount { get { return amount; } }

    public CurrencyType Currency { get { return currency; } }
}

public class DefaultLists : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> sportsCarsUIPrefabs;

    [SerializeField]
    private List<Sprite> sportsCarImages;

    [SerializeField]
    private List<Sprite> raceMysteryBoxesImages;

    /// <summary>
    /// These getters hand out the serialized lists themselves, so any change a caller makes to
    /// their contents affects the component.
    /// </summary>
    public List<GameObject> SportsCarsUIPrefabs { get { return sportsCarsUIPrefabs; } }

    public List<Sprite> SportsCarSprites { get { return sportsCarImages; } }

    public List<Sprite> RaceMysteryBoxSprites { get { return raceMysteryBoxesImages; } }
}
