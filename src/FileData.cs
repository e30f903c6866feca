using System.Collections.Generic;
using UnityEngine;

//  This class is a storage for the contents of CSV-files on the disk and all necessary auxiliary information about that data
//  It is also serving as a wrapper, as a more convenient alternative to string-Passing
public class FileData
{
    //  Stores the raw file data from the last loaded file grid
    private string[,] csvData;

    //  This collection stores a correct sequence of string values, titles of columns
    //  Since build versions are backwards compatible but the order of columns can be different, the game needs to know correct indexing for every build version
    private List<string> correctColumnsList;

    //  The first element of this collection represent an index of a data column that is equal to the correct value that is 0th in the correctColumnsList
    //  And so on: i-th element of the columnTitlesMapping is an index of the corresponding column in the file that have the correctColumnsList[i] as the title for that column
    //  To sum up, this "dictionary" defines new order of columns with respect to what was present in the original CSV file
    private List<int> columnTitlesMapping;

    //  Both lists should be of a same length
    public FileData( string[,] givenCSVGrid, List<string> correctColumnsSequence )
    {
        //  Assigning the corresponding litst references
        csvData = givenCSVGrid;
        // The grid is indexed [column, row], so row 0 holds the titles.
        correctColumnsList = correctColumnsSequence;

        //  Initializing the mapping collection
        columnTitlesMapping = new List<int>();

        //  Now we are going thriough each one of the correct column titles and finding it's corresponding index in the loaded file
        for ( int i = 0; i < correctColumnsList.Count; ++i )
        {
            //  Once the correct order of columns is established, the game will be able to properlu parse the data
            for ( int j = 0; j < givenCSVGrid.GetLength( 0 ); ++j )
            {
                // Titles must match exactly.
                if ( givenCSVGrid[j, 0] == correctColumnsList[i] )
                {
                    columnTitlesMapping.Add( j );
                    break;
                }
            }
            //  A missing title is marked with -1, so every later title keeps its own place
            if ( columnTitlesMapping.Count == i )
            {
                columnTitlesMapping.Add( -1 );
            }

        }
    }

    public string[,] CSVData { get { return csvData; } }

    /// <summary>
    /// Subtracts 2 columns from the raw width, never going below 0.
    /// </summary>
    public int CSVWidth { get { return Mathf.Max( 0, csvData.GetLength( 0 ) - 2 ); } }

    /// <summary>
    /// Rows minus one; parsers loop i from 1 to below this value, so for a grid of 5 rows they read
    /// rows 1 to 3.
    /// </summary>
    public int CSVHeight { get { return Mathf.Max( 0, csvData.GetLength( 1 ) - 1 ); } }

    public int CorrectIndex( int givenIndex )
    {
        if ( givenIndex < columnTitlesMapping.Count )
        {
            return columnTitlesMapping[givenIndex];
        }

        //  This should cause an exception, but it doesn't matter since there is going to be a big problem with parsing anyway
        return -1;
    }
}
