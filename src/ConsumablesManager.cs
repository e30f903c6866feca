/*
 * Tracks the number of headstarts, never letting it fall below zero, and writes itself into the
 * game state and saves after every change.
 */
using UnityEngine;

[System.Serializable]
public class ConsumablesManager
{
    private int headstarts;
    public int Headstarts {get {return headstarts;} }

    void SaveCurrentStateToDisk()
    {
        GameStateManager.CurrentState.Consumables = this;
        GameStateManager.SaveCurrentState();
    }
    
    public void Initialize(ConsumablesManager givenConsumablesManager)
    {
        headstarts = givenConsumablesManager.headstarts;
    }
    
    public void HandleHeadstartConsumed()
    {
        AddToHeadstarts(-1);
    }

    public void HandleHeadstartObtained()
    {
        AddToHeadstarts(1);
    }

    /// <summary>
    /// Negative amounts spend. For example, 1 headstart plus -3 gives -2, which is clamped to 0.
    /// Each call saves, even when the count stays the same.
    /// </summary>
    public void AddToHeadstarts(int givenAmount)
    {
        headstarts += givenAmount;
        if(headstarts < 0)
        {
            headstarts = 0;
        }
        SaveCurrentStateToDisk();
    }

    public static ConsumablesManager GetDefaultValueObject()
    {
        return new ConsumablesManager()
        {
            headstarts = 0
        };
    }
}
