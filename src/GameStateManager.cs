using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class GameStateManager
{
    static GameState currentState = null;
    public static GameState CurrentState { get { return currentState; } }

    public static void Initialize()
    {
        currentState = LoadSavedStateFromDisk();
        if(currentState == null)
        {
            currentState = GameState.GetFirstEverGameState();
        }
    }

    private static void SaveState(GameState givenState)
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream fileStream = File.Create(Application.persistentDataPath + "/g.s");

        binaryFormatter.Serialize(fileStream, givenState);
        fileStream.Close();

        currentState = givenState;
    }

    public static void SaveCurrentState()
    {
        currentState.CurrencyAccounts = InventoryManager.Currencies;
        
        SaveState(currentState); 
    }
    
    private static GameState LoadSavedStateFromDisk()
    {
        if (File.Exists(Application.persistentDataPath + "/g.s"))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            FileStream fileStream = File.Open(Application.persistentDataPath + "/g.s", FileMode.Open);

            GameState savedGameState = (GameState)binaryFormatter.Deserialize(fileStream);
            fileStream.Close();

            return savedGameState;
        }
        else
        {
            return null ;
        }
    }
}
