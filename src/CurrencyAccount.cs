/*
 * One currency's balance, clamped at zero on every change.
 */
using UnityEngine;

[System.Serializable]
public class CurrencyAccount
{
    private int accountBalance;

    public int Balance { get { return accountBalance; }}

    public void Initialize(int givenAmount)
    {
        accountBalance = givenAmount;    
    }

    /// <summary>
    /// Returns the new balance. For example, 3 plus -5 is -2, which is stored as 0.
    /// </summary>
    public int Add(int givenAmount)
    {
        accountBalance += givenAmount;
        accountBalance = Mathf.Max(0, accountBalance);
        return accountBalance;
    }

    public int Subtract(int givenAmount)
    {
        return Add(-1 * givenAmount);
    }

}
