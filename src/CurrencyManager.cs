/*
 * Holds one account per CurrencyType, indexed by the enum's integer value, and routes every change
 * through Add or Deduct. Both notify balanceChangedEvent listeners, log analytics for the standard
 * currency only, and save the whole game state. Deduct also reports the spend to the missions
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

// Handles all currency related transactions
[System.Serializable]
public class CurrencyManager
{
    /// <summary>
    /// Index i holds the account for the CurrencyType whose value is i.
    /// </summary>
    private List<CurrencyAccount> currencyAccounts;
    
    /// <summary>
    /// Static, so subscribers hear about changes in every CurrencyManager. The Cost carries the
    /// signed change.
    /// </summary>
    public static event Action<Cost> balanceChangedEvent;

    public int GetBalance(CurrencyType givenType)
    {
        return currencyAccounts[(int)givenType].Balance;
    }

    /// <summary>
    /// True when the amount does not exceed the balance, so an amount equal to the balance is
    /// affordable.
    /// </summary>
    public bool CanAfford(Cost givenCost)
    {
        return givenCost.Amount <= GetBalance(givenCost.Currency);
    }

    public void Add(Cost givenCost)
    {
        currencyAccounts[(int)givenCost.Currency].Add(givenCost.Amount);

        if (balanceChangedEvent != null)
        {
            balanceChangedEvent(givenCost);
        }

        if (givenCost.Currency == CurrencyType.Standard)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("amount", givenCost.Amount);
            parameters.Add("total_cash", GetBalance(givenCost.Currency));
            AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.cash_added.ToString(), parameters);
        }

        GameStateManager.CurrentState.CurrencyAccounts = this;
        GameStateManager.SaveCurrentState();  
    }

    public void Deduct(Cost givenCost)
    {
        // The balance is not checked here. The account clamps at zero, so deducting more than the
        // balance leaves 0 rather than a negative value.
        currencyAccounts[(int)givenCost.Currency].Subtract(givenCost.Amount);

        if (balanceChangedEvent != null)
        {
            // Listeners receive the change as a negative amount: a cost of 10 is reported as -10.
            balanceChangedEvent(new Cost(-1*givenCost.Amount, givenCost.Currency));
        }

        MissionEventData missionEventData = new MissionEventData(MissionEventDataType.Currency, (int)givenCost.Currency, Mathf.Abs(givenCost.Amount));
        MissionEvent missionEvent = new MissionEvent(MissionEventType.Spend, missionEventData);
        ProgressManager.MissionsManager.HandleEvent(missionEvent);

        if (givenCost.Currency == CurrencyType.Standard)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("amount", givenCost.Amount);
            parameters.Add("total_cash", GetBalance(givenCost.Currency));
            AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.cash_deducted.ToString(), parameters);
        }
        GameStateManager.CurrentState.CurrencyAccounts = this;
        GameStateManager.SaveCurrentState();
    }

   

    /// <summary>
    /// Builds a new list holding the same account objects, so balances are shared with the given
    /// manager.
    /// </summary>
    public void Initialize(CurrencyManager givenCurrencyManager)
    {
        currencyAccounts = new List<CurrencyAccount>(givenCurrencyManager.currencyAccounts);
    }

    
    /// <summary>
    /// currenciesList needs at least one value per CurrencyType name, in enum order. Each value
    /// becomes the opening balance of the account at that index.
    /// </summary>
    public void Initialize(List<int> currenciesList)
    {
        int currencyTypeCount = Enum.GetNames( typeof(CurrencyType) ).Length;
        currencyAccounts = new List<CurrencyAccount>(currencyTypeCount);
        for (int i = 0; i < currencyTypeCount; i++)
        {
            CurrencyAccount account = new CurrencyAccount();
            account.Initialize(currenciesList[i]);
            currencyAccounts.Add(account);
        }
    }

    public static CurrencyManager GetDefaultValueObject()
    {
        CurrencyManager value = new CurrencyManager();
        // Opening balances listed in CurrencyType order.
        value.Initialize(new List<int>(){5, 0, 0, 0, 0, 0, 9});
        return value;
    }
}
