/*
 * Holds the game's item catalogues in static lists that are loaded from the CSV files on first
 * access. Every getter calls Initialize, which reads all the files in one pass and returns at once
 * on later calls. The lists are therefore shared by all callers, and edits to them last for the
 * whole session.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameItemsCatalogue
{
    private static List<SportsCarData> allSportsCars = null;

    private static List<ClothingItemData> allClothingTops;
    private static List<ClothingItemData> allClothingBottoms;
    private static List<ClothingItemData> allClothingAccessories;
    private static List<ClothingItemData> allClothingFootwear;
    private static List<Mission> allMissions;
    private static List<RaceData> allRaceEventsData;

    /// <summary>
    /// Set only after every file has loaded, so if a load throws, the flag stays false and the next
    /// access tries all the files again.
    /// </summary>
    private static bool isInitialized;

    //  Data Getters

    public static List<SportsCarData> SportsCars { get { Initialize(); return allSportsCars; } }

    /// <summary>
    /// A getter returns null if DiskDataReader gave back null for that file.
    /// </summary>
    public static List<ClothingItemData> ClothingTops { get { Initialize(); return allClothingTops; } }
    public static List<ClothingItemData> ClothingBottoms { get { Initialize(); return allClothingBottoms; } }
    public static List<ClothingItemData> ClothingAccessories { get { Initialize(); return allClothingAccessories; } }
    public static List<ClothingItemData> ClothingFootwear { get { Initialize(); return allClothingFootwear; } }

    public static List<Mission> Missions { get { Initialize(); return allMissions; } }

    public static List<RaceData> RaceEventsData { get { Initialize(); return allRaceEventsData; } }

    //  Methods

    public static void Initialize()
    {
        // This early return keeps every getter cheap after the first call.
        if ( isInitialized )
        {
            return;
        }

        //  SPORTAS CARS
        allSportsCars = LoadSportsCars();

        //  CLOTHING
        allClothingTops = DiskDataReader.GetFileData<ClothingItemData>( DataFileType.ClothingTops );
        // Each clothing list comes from its own file and is typed by the ClothingItemsParser at
        // the same index.
        allClothingBottoms = DiskDataReader.GetFileData<ClothingItemData>( DataFileType.ClothingBottom );
        allClothingAccessories = DiskDataReader.GetFileData<ClothingItemData>( DataFileType.ClothingAccessories );
        allClothingFootwear = DiskDataReader.GetFileData<ClothingItemData>( DataFileType.ClothingFootwear );

        //  MISSIONS
        allMissions = DiskDataReader.GetFileData<Mission>( DataFileType.Missions );

        // RACE EVENTS
        allRaceEventsData = DiskDataReader.GetFileData<RaceData>( DataFileType.Races );

        isInitialized = true;
    }


    //  This data is loaded from a file and modifies in-game during the playthrough; unlike the Catalogue Prefabs that are implemented as Serialized fields we have to implement this the hard way
    private static List<SportsCarData> LoadSportsCars()
    {
        return DiskDataReader.GetFileData<SportsCarData>( DataFileType.SportsCars );
    }
}
