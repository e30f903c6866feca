/*
 * Owns the single live GameState. Initialize loads it from a binary file under
 * Application.persistentDataPath or builds a first-ever state, and every SaveCurrentState rewrites
 * that file. Loading goes through a binder that limits which types the file may name. Initialize
 * must run before anything reads CurrentState or saves, since both use currentState.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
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

    /// <summary>
    /// File.Create truncates any existing save, so each save writes the whole state anew.
    /// </summary>
    private static void SaveState(GameState givenState)
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        using (FileStream fileStream = File.Create(Application.persistentDataPath + "/g.s"))
        {
            binaryFormatter.Serialize(fileStream, givenState);
        }

        currentState = givenState;
    }

    public static void SaveCurrentState()
    {
        // Each save first stores the currency manager that InventoryManager holds, so the file
        // gets those balances whatever was set into CurrencyAccounts before. Until
        // InventoryManager.Initialize runs, this stores null.
        currentState.CurrencyAccounts = InventoryManager.Currencies;
        
        SaveState(currentState); 
    }
    
    /// <summary>
    /// Only a missing file or a SerializationException gives null. Other errors from opening or
    /// reading the file pass out to the caller.
    /// </summary>
    private static GameState LoadSavedStateFromDisk()
    {
        if (File.Exists(Application.persistentDataPath + "/g.s"))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SavedTypesBinder();
            using (FileStream fileStream = File.Open(Application.persistentDataPath + "/g.s", FileMode.Open))
            {
                try
                {
                    GameState savedGameState = (GameState)binaryFormatter.Deserialize(fileStream);
                    return savedGameState;
                }
                // A corrupt, cut-short or refused save counts as none: the first-ever state is used.
                catch (SerializationException)
                {
                    return null;
                }
            }
        }
        else
        {
            return null ;
        }
    }

    // A save holds only the game's own serializable types and Lists of them, of primitives or of
    // strings; any other type the file names is refused before anything is made of it.
    private sealed class SavedTypesBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly game = typeof(GameState).Assembly;
            // Assembly names resolve only to the game's assembly or, for mscorlib, to the assembly
            // holding List<>. Any other name resolves to null, which IsSaved refuses.
            Type type = Type.GetType(typeName + ", " + assemblyName, name => name.Name == game.GetName().Name ? game : name.Name == "mscorlib" ? typeof(List<>).Assembly : null, null, false);
            if (!IsSaved(type))
            {
                throw new SerializationException("Not a saved game type: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Lists are checked through their element type, so List&lt;List&lt;string&gt;&gt; passes
        /// and List&lt;object&gt; does not.
        /// </summary>
        static bool IsSaved(Type type)
        {
            if (type == null)
            {
                return false;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSaved(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type == typeof(string) || (type.Assembly == typeof(GameState).Assembly && type.IsSerializable);
        }
    }
}
