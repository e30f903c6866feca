/*
 * Maps each DataFileType to the Resources path of its CSV, written without the file extension as
 * Resources.Load expects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataFilesInfo
{
    private List<string> dataFilesPathsList;

    public void Initialize()
    {
        // Order matters: the list is indexed by the DataFileType's integer value, in step with
        // CSVColumns and with the parser list in DiskDataReader.
        dataFilesPathsList = new List<string>();
        dataFilesPathsList.Add( "CSVs/ControlMechanics" );
        dataFilesPathsList.Add( "CSVs/Vehicles" );
        dataFilesPathsList.Add( "CSVs/SportsCars" );
        dataFilesPathsList.Add( "CSVs/ClothingTops" );
        dataFilesPathsList.Add( "CSVs/ClothingBottoms" );
        dataFilesPathsList.Add( "CSVs/ClothingAccessories" );
        dataFilesPathsList.Add( "CSVs/ClothingFootwear" );
        dataFilesPathsList.Add( "CSVs/MissionsData" );
        dataFilesPathsList.Add( "CSVs/Races" );
    }

    public string GetPath( DataFileType givenFileType )
    {
        int indentifier = (int)givenFileType;
        if ( indentifier < dataFilesPathsList.Count )
        {
            return dataFilesPathsList[indentifier];
        }

        return null;
    }
}
