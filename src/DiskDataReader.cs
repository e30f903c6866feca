/*
 * Loads a CSV from Resources and wraps it, together with its expected column titles, in FileData.
 * It then passes that to the parser at the same index as the file type and casts the results to
 * the caller's type. Every lookup uses that index. Initialize sets the lookups up once, and
 * LoadFileData runs it lazily on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class DiskDataReader
{
    private static DataFilesInfo dataFilesInfo = null;

    private static CSVColumns csvFormatColumns;
    private static List<BaseFileDataParser> fileParsersList;

    private static bool isInitialized;

    public static void Initialize()
    {
        dataFilesInfo = new DataFilesInfo();
        dataFilesInfo.Initialize();

        csvFormatColumns = new CSVColumns();
        csvFormatColumns.Initialize();

        fileParsersList = new List<BaseFileDataParser>();
        fileParsersList.Add( new PlayerControlsParser() );
        fileParsersList.Add( new VehicleDataParser() );
        fileParsersList.Add( new SportsCarsParser() );
        fileParsersList.Add( new ClothingItemsParser( CostumeItemTypes.Top ) );
        fileParsersList.Add( new ClothingItemsParser( CostumeItemTypes.Bottom ) );
        fileParsersList.Add( new ClothingItemsParser( CostumeItemTypes.Accessories ) );
        fileParsersList.Add( new ClothingItemsParser( CostumeItemTypes.Shoes ) );
        fileParsersList.Add( new MissionsParser() );
        fileParsersList.Add( new RacesParser() );

        isInitialized = true;
    }

    public static List<T> GetFileData<T>( DataFileType givenFileType ) where T : IParsedObject
    {
        // This call must come before the parser lookup below, since it triggers Initialize and so
        // fills fileParsersList.
        FileData loadedFileData = LoadFileData( givenFileType );

        List<IParsedObject> intermediateList = fileParsersList[(int)givenFileType].ParseFileData( loadedFileData );
        if ( intermediateList == null )
        {
            return null;
        }

        // Cast throws InvalidCastException when T does not match the objects this file's parser
        // builds, for example when asking for VehicleData from the SportsCars file.
        List<T> typedObjectsList = intermediateList.Cast<T>().ToList();

        return typedObjectsList;
    }

    private static FileData LoadFileData( DataFileType givenFileType )
    {
        if ( !isInitialized )
        {
            //  Just a fool-proofing, the game shouldn't get here in any situation but just in case the Manager System has a bug or something
            Initialize();
        }

        // Resources.Load returns null when no asset sits at the path, and reading text from it
        // then throws.
        TextAsset mytxtData = Resources.Load<TextAsset>( dataFilesInfo.GetPath( givenFileType ) );
        string[,] loadedGrid = CSVReader.SplitCsvGrid( mytxtData.text );

        FileData loadedFileData = new FileData( loadedGrid, csvFormatColumns.GetColumnTitlesFor( givenFileType ) );

        return loadedFileData;
    }
}
