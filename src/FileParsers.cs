/*
 * Turns a loaded FileData grid into game objects, with one parser class per data file, each
 * returning a list of IParsedObject. Every parser reads cells as CSVData[column, row] and gets the
 * column from CorrectIndex, using the title's position in that file's CSVColumns list. The
 * list-building parsers walk data rows starting at 1 while the row stays below CSVHeight. The base
 * class supplies shared helpers for flags and for separator-delimited number lists. A cell that
 * fails to parse throws and aborts the whole file, since no parser catches exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using System.Linq;

//  This file contains a set of classes dedicated to extracting data from files on the disk
//  For each type of file the game reads and processes a dedicated parser class is a part of this file
//  Collection of all instances of file data parsers is placed in the manager class, accessed by using an index which is in fact a member of the DataFileType enum each Parser class refers to

public abstract class BaseFileDataParser
{
    /// <summary>
    /// Implementations receive a FileData whose columns are already mapped to the expected titles,
    /// and DiskDataReader casts the list they return to the caller's type.
    /// </summary>
    public abstract List<IParsedObject> ParseFileData( FileData givenData );

    /// <summary>
    /// Any positive integer counts as true, and zero or a negative number as false, so "2" gives
    /// true and "-1" gives false; text that is not an integer throws FormatException.
    /// </summary>
    protected virtual bool GetBool( string givenString )
    {
        return 0 < int.Parse( givenString );
    }

    /// <summary>
    /// Splits the cell and parses every piece, so "3;5;7" with ';' gives [3, 5, 7]. An empty cell
    /// splits into one empty piece, which throws, so a list column cannot be left blank.
    /// </summary>
    protected virtual List<int> GetIntListOfValues( string givenString, char givenSeparator )
    {
        string[] separateStringValues = givenString.Split( givenSeparator );
        List<int> parsedIntValues = new List<int>( separateStringValues.Length );
        for ( int i = 0; i < separateStringValues.Length; ++i )
        {
            parsedIntValues.Add( int.Parse( separateStringValues[i] ) );
        }

        return parsedIntValues;
    }

    /// <summary>
    /// Works like the int version but parses with the invariant culture, so '.' is the decimal mark
    /// on any device locale; "1.5&gt;2&gt;2.5" gives [1.5, 2, 2.5].
    /// </summary>
    protected virtual List<float> GetFloatListOfValues( string givenString, char givenSeparator )
    {
        string[] separateStringValues = givenString.Split( givenSeparator );
        List<float> parsedFloatValues = new List<float>( separateStringValues.Length );
        for ( int i = 0; i < separateStringValues.Length; ++i )
        {
            parsedFloatValues.Add( float.Parse( separateStringValues[i], CultureInfo.InvariantCulture ) );
        }

        return parsedFloatValues;
    }
}
/// <summary>
/// One instance serves each clothing file. The files hold no type column, so the type given here is
/// stamped onto every item.
/// </summary>
public class ClothingItemsParser : BaseFileDataParser
{
    private CostumeItemTypes clothingItemType;

    public ClothingItemsParser( CostumeItemTypes givenType ) : base()
    {
        clothingItemType = givenType;
    }

    /// <summary>
    /// Builds a new list and new items on each call, so running it twice gives separate objects.
    /// </summary>
    public override List<IParsedObject> ParseFileData( FileData givenData )
    {
        List<IParsedObject> itemsList = new List<IParsedObject>();

        //  The 0th line of the file is reserved for titles of columns, hence the loop is starting from the 1st row
        for ( int i = 1; i < givenData.CSVHeight; ++i )
        {
            // CSVHeight is the grid's row count minus one, so a grid of 5 rows gives CSVHeight 4,
            // and the loop reads rows 1 to 3.
            ClothingItemData newItem = new ClothingItemData();
            // Position 0 of the expected titles is UniqueID, and CorrectIndex turns it into the
            // file's own column. A title missing from the file gives -1, and indexing with -1
            // throws.
            newItem.uid = int.Parse( givenData.CSVData[givenData.CorrectIndex( 0 ), i] );
            newItem.name = givenData.CSVData[givenData.CorrectIndex( 1 ), i];

            int costAmount = int.Parse( givenData.CSVData[givenData.CorrectIndex( 2 ), i] );
            int costCurrencyInt = int.Parse( givenData.CSVData[givenData.CorrectIndex( 3 ), i] );
            // The currency number is cast without a range check, so an unknown number becomes a
            // CurrencyType with no named member rather than an error.
            newItem.cost = new Cost( costAmount, (CurrencyType)costCurrencyInt );

            newItem.type = clothingItemType;

            itemsList.Add( newItem );
        }

        return itemsList;
    }
}
public class MissionsParser : BaseFileDataParser
{
    /// <summary>
    /// Each row becomes one Mission, built from the inside out: first the event data, then the
    /// event, then the mission around it.
    /// </summary>
    public override List<IParsedObject> ParseFileData( FileData givenData )
    {
        List<IParsedObject> itemsList = new List<IParsedObject>();
        for ( int i = 1; i < givenData.CSVHeight; ++i )
        {
            int missionUID = int.Parse( givenData.CSVData[givenData.CorrectIndex( 0 ), i] );
            // The file gives event types and data types by enum member name, and the match is
            // exact, case included.
            MissionEventType parsedMissionEventType = GetEventTypeFromString( givenData.CSVData[ givenData.CorrectIndex( 1 ), i ] );
            MissionEventDataType parsedMissionEventDataType = GetEventDataTypeFromString( givenData.CSVData[ givenData.CorrectIndex( 2 ), i ] );

            int parsedIntValue;
            int? parsedDataTypeID = null;
            // A DataID that is not an integer, or is negative, leaves the ID null; "-1" or "none"
            // give null, while "4" gives 4.
            if ( (int.TryParse( givenData.CSVData[ givenData.CorrectIndex( 3 ), i ], out parsedIntValue ) ) && ( 0 <= parsedIntValue ) )
            {
                parsedDataTypeID = parsedIntValue;
            }

            // Target, attempts, costs and rewards are required integers with no fallback like
            // DataID's, so a blank cell throws.
            int parsedMissionTarget = int.Parse( givenData.CSVData[ givenData.CorrectIndex( 4 ), i ] );
            int parsedAttempts = int.Parse( givenData.CSVData[ givenData.CorrectIndex( 5 ), i ] );
            int parsedSkipCostAmount = int.Parse( givenData.CSVData[ givenData.CorrectIndex( 6 ), i ] );
            int parsedSkipCurrencyInt = int.Parse( givenData.CSVData[ givenData.CorrectIndex( 7 ), i ] );
            int parsedRewardAmount = int.Parse( givenData.CSVData[ givenData.CorrectIndex( 8 ), i ] );
            int parsedRewardCurrencyInt = int.Parse( givenData.CSVData[ givenData.CorrectIndex( 9 ), i ] );
            string parsedMissionTitle = givenData.CSVData[ givenData.CorrectIndex( 10 ), i ];
            // Title and description are taken as raw cell text, with no trimming or parsing.
            string parsedMissionDescription = givenData.CSVData[ givenData.CorrectIndex( 11 ), i ];

            Cost parsedSkipCost = new Cost( parsedSkipCostAmount, (CurrencyType)parsedSkipCurrencyInt );
            Cost parsedRewardCost = new Cost( parsedRewardAmount, (CurrencyType)parsedRewardCurrencyInt );

            MissionEventData parsedEventData = new MissionEventData( parsedMissionEventDataType, parsedDataTypeID, null );
            MissionEvent parsedEvent = new MissionEvent( parsedMissionEventType, parsedEventData );
            Mission newMission = new Mission( parsedEvent, missionUID, parsedMissionTarget, parsedAttempts, parsedSkipCost, parsedRewardCost, parsedMissionTitle, parsedMissionDescription );

            itemsList.Add( newMission );
        }
        return itemsList;
    }

    /// <summary>
    /// Returns the member whose name equals the string, or Unspecified when none does. The position
    /// in the Enum.GetNames array is cast straight to the enum, which gives the matching member
    /// only when the values run 0, 1, 2 and so on.
    /// </summary>
    public MissionEventType GetEventTypeFromString( string givenString )
    {
        string[] enumNames = Enum.GetNames( typeof( MissionEventType) );

        for ( int i = 0; i < enumNames.Length; ++i )
        {
            if ( enumNames[i] == givenString )
            {
                return (MissionEventType)i;
            }
        }

        return MissionEventType.Unspecified;
    }

    /// <summary>
    /// Does the same lookup as GetEventTypeFromString, over MissionEventDataType.
    /// </summary>
    public MissionEventDataType GetEventDataTypeFromString( string givenString )
    {
        string[] enumNames = Enum.GetNames( typeof( MissionEventDataType) );

        for ( int i = 0; i < enumNames.Length; ++i )
        {
            if ( enumNames[i] == givenString )
            {
                return (MissionEventDataType)i;
            }
        }

        return MissionEventDataType.Unspecified;
    }
}
public class PlayerControlsParser : BaseFileDataParser
{
    public override List<IParsedObject> ParseFileData( FileData givenData )
    {
        // The file holds one settings row, so only row 1 is read and the list always has exactly
        // one entry.
        List<IParsedObject> dataContainerList = new List<IParsedObject>( 1 );

        PlayerControlParameters newParameters = new PlayerControlParameters();
        // Values are parsed with the invariant culture, so the file must use '.' as the decimal
        // mark.
        newParameters.strafeSensitivity = float.Parse(givenData.CSVData[givenData.CorrectIndex( 0 ), 1], CultureInfo.InvariantCulture );
        newParameters.jumpHeight = float.Parse( givenData.CSVData[givenData.CorrectIndex( 1 ), 1], CultureInfo.InvariantCulture );
        newParameters.jumpAdditionalForwardSpeed = float.Parse( givenData.CSVData[givenData.CorrectIndex( 2 ), 1], CultureInfo.InvariantCulture );
        newParameters.jumpGravity = float.Parse( givenData.CSVData[givenData.CorrectIndex( 3 ), 1], CultureInfo.InvariantCulture );
        newParameters.landingSpeed = float.Parse( givenData.CSVData[givenData.CorrectIndex( 4 ), 1], CultureInfo.InvariantCulture );
        newParameters.lassoRadius = float.Parse( givenData.CSVData[givenData.CorrectIndex( 5 ), 1], CultureInfo.InvariantCulture );
        newParameters.lassoOffset = float.Parse( givenData.CSVData[givenData.CorrectIndex( 6 ), 1], CultureInfo.InvariantCulture );
        dataContainerList.Add( newParameters );

        return dataContainerList;
    }
}
public class RacesParser : BaseFileDataParser
{
    /// <summary>
    /// Reads every race row into RaceData, turns the time-window columns into filtered lists and
    /// chooses a schedule type.
    /// </summary>
    public override List<IParsedObject> ParseFileData( FileData givenData )
    {
        List<IParsedObject> itemsList = new List<IParsedObject>();

        //  The 0th line of the file is reserved for titles of columns, hence the loop is starting from the 1st row
        for ( int i = 1; i < givenData.CSVHeight; ++i )
        {
            RaceData newItem = new RaceData();
            newItem.uid = int.Parse( givenData.CSVData[givenData.CorrectIndex( 0 ), i] );
            newItem.name = givenData.CSVData[givenData.CorrectIndex( 1 ), i];

            int costAmount = int.Parse( givenData.CSVData[givenData.CorrectIndex( 2 ), i] );
            int costCurrencyInt = int.Parse( givenData.CSVData[givenData.CorrectIndex( 3 ), i] );
            newItem.cost = new Cost( costAmount, (CurrencyType)costCurrencyInt );

            // The two reward column pairs become a list of exactly two Cost entries, with the
            // first pair first.
            List<Cost> parsedRewardsList = new List<Cost>();
            int Rewardamount = int.Parse( givenData.CSVData[givenData.CorrectIndex( 4 ), i] );
            int rewardCurrencyInt = int.Parse( givenData.CSVData[givenData.CorrectIndex( 5 ), i] );
            parsedRewardsList.Add( new Cost( Rewardamount, (CurrencyType)rewardCurrencyInt ) );
            Rewardamount = int.Parse( givenData.CSVData[givenData.CorrectIndex( 6 ), i] );
            rewardCurrencyInt = int.Parse( givenData.CSVData[givenData.CorrectIndex( 7 ), i] );
            parsedRewardsList.Add( new Cost( Rewardamount, (CurrencyType)rewardCurrencyInt ) );
            newItem.rewards = parsedRewardsList;

            newItem.difficulty = int.Parse( givenData.CSVData[givenData.CorrectIndex( 8 ), i] );
            newItem.distance = int.Parse( givenData.CSVData[givenData.CorrectIndex( 9 ), i] );
            // Location is stored as a number and cast to RaceLocation without a range check.
            newItem.location = (RaceLocation)int.Parse( givenData.CSVData[givenData.CorrectIndex( 10 ), i] );

            List<string> parsedOpponentNames = new List<string>();
            parsedOpponentNames.Add( givenData.CSVData[givenData.CorrectIndex( 11 ), i] );
            parsedOpponentNames.Add( givenData.CSVData[givenData.CorrectIndex( 12 ), i] );
            // The two opponent columns give a list of two names in column order, and each column
            // adds one entry whatever its text.
            newItem.opponentsNames = parsedOpponentNames;

            newItem.requiredCarID = int.Parse( givenData.CSVData[givenData.CorrectIndex( 13 ), i] );
            // The cooldown column counts minutes, and TimeSpan normalises larger values, so 90
            // becomes 1 hour 30 minutes.
            newItem.cooldownPeriod = new TimeSpan( 0, int.Parse( givenData.CSVData[givenData.CorrectIndex( 14 ), i] ), 0 );
            // Every race gets 5 attempts; this value does not come from the file.
            newItem.attemptsAllowed = 5;


            // Months outside 1 to 12 are dropped without an error, so "0;3;13" keeps only [3]; a
            // value that is not a number still throws.
            List<int> allMonthsList = GetIntListOfValues( givenData.CSVData[givenData.CorrectIndex( 16 ), i], ';' );
            List<int> parsedPositiveMonths = new List<int>();
            for ( int intIterator = 0; intIterator < allMonthsList.Count; ++intIterator )
            {
                if ( ( allMonthsList[intIterator] > 0 ) && ( allMonthsList[intIterator] <= 12 ) )
                {
                    parsedPositiveMonths.Add( allMonthsList[intIterator] );
                }
            }
            newItem.validMonths = parsedPositiveMonths;

            // Days 1 to 7 are kept and taken modulo 7, so 7 becomes 0 while 1 to 6 stay the same;
            // "1;7;9" gives [1, 0].
            List<int> allDaysList = GetIntListOfValues( givenData.CSVData[givenData.CorrectIndex( 17 ), i], ';' );
            List<int> parsedPositiveDays = new List<int>();
            for ( int intIterator = 0; intIterator < allDaysList.Count; ++intIterator )
            {
                if ( ( allDaysList[intIterator] > 0 ) && ( allDaysList[intIterator] <= 7 ) )
                {
                    parsedPositiveDays.Add( allDaysList[intIterator] % 7 );
                }
            }
            newItem.validDaysOfWeek = parsedPositiveDays;

            // Hours from 0 to 23 are kept, so midnight is 0 and 24 is dropped.
            List<int> allHoursList = GetIntListOfValues( givenData.CSVData[givenData.CorrectIndex( 18 ), i], ';' );
            List<int> parsedPositiveHours = new List<int>();
            for ( int intIterator = 0; intIterator < allHoursList.Count; ++intIterator )
            {
                if ( ( allHoursList[intIterator] >= 0 ) && ( allHoursList[intIterator] <= 23 ) )
                {
                    parsedPositiveHours.Add( allHoursList[intIterator] );
                }
            }
            newItem.validHours = parsedPositiveHours;

            // This value is going to be one of RaceScheduleType, which is an enumeration extracted from the data lines in the file
            // Such process is possible because of a set of conventions in RaceEvent catalogue
            // This is going to be executed on case-by-case basis
            newItem.scheduleType = RaceScheduleType.Cooldown;

            // Hourly
            if( newItem.uid == 12 )
            {
                // The schedule depends on the UID alone. Giving another race UID 12 in the file
                // would make it hourly, and any UID outside 12 to 15 keeps Cooldown.
                newItem.scheduleType = RaceScheduleType.Hourly;
            }
            // Daily
            else if ( newItem.uid == 13 )
            {
                newItem.scheduleType = RaceScheduleType.Daily;
            }
            // Weekly from Monday to Monday
            else if ( newItem.uid == 14 )
            {
                newItem.scheduleType = RaceScheduleType.Weekly;
            }
            // Weekly on weekends
            else if ( newItem.uid == 15 )
            {
                newItem.scheduleType = RaceScheduleType.Weekend;
            }

            itemsList.Add( newItem );
        }

        return itemsList;
    }
}
/// <summary>
/// Each car row carries per-level stats and upgrade costs as '&gt;'-separated lists, which are read
/// into lists indexed by level.
/// </summary>
public class SportsCarsParser : BaseFileDataParser
{
    /// <summary>
    /// Builds one SportsCarData per row and leaves its progress fields at their defaults.
    /// </summary>
    public override List<IParsedObject> ParseFileData( FileData givenData )
    {
        List<IParsedObject> itemsList = new List<IParsedObject>();

        //  The 0th line of the file is reserved for titles of columns, hence the loop is starting from the 1st row
        for ( int i = 1; i < givenData.CSVHeight; ++i )
        {
            SportsCarData newItem = new SportsCarData();
            newItem.uid = int.Parse( givenData.CSVData[givenData.CorrectIndex( 0 ), i] );
            newItem.name = givenData.CSVData[givenData.CorrectIndex( 1 ), i];
            // Stat columns are parsed with the invariant culture, so '.' is the decimal mark.
            newItem.handling = float.Parse( givenData.CSVData[givenData.CorrectIndex( 2 ), i], CultureInfo.InvariantCulture );
            newItem.damage = float.Parse( givenData.CSVData[givenData.CorrectIndex( 3 ), i], CultureInfo.InvariantCulture );
            newItem.patienceDuration = float.Parse( givenData.CSVData[givenData.CorrectIndex( 4 ), i], CultureInfo.InvariantCulture );
            newItem.headStartDistance = float.Parse( givenData.CSVData[givenData.CorrectIndex( 5 ), i], CultureInfo.InvariantCulture );
            newItem.acceleration = float.Parse( givenData.CSVData[givenData.CorrectIndex( 6 ), i], CultureInfo.InvariantCulture );

            int repairDurationHours = int.Parse( givenData.CSVData[givenData.CorrectIndex( 7 ), i] );
            int repairDurationMinutes = int.Parse( givenData.CSVData[givenData.CorrectIndex( 8 ), i] );
            int repairDurationSeconds = int.Parse( givenData.CSVData[givenData.CorrectIndex( 9 ), i] );
            // TimeSpan combines hours, minutes and seconds and carries any overflow, so 1, 90 and
            // 0 give 2 hours 30 minutes.
            newItem.repairDuration = new TimeSpan( repairDurationHours, repairDurationMinutes, repairDurationSeconds );

            // The number of speed values sets MaximumSpeedLevel in SportsCarData, so "10>12>15"
            // gives levels 0 to 2.
            newItem.speed = GetFloatListOfValues( givenData.CSVData[givenData.CorrectIndex( 10 ), i], '>' );
            List<Cost> parsedSpeedUpgradesList = new List<Cost>();
            List<int> intermediateCostValuesList = GetIntListOfValues( givenData.CSVData[givenData.CorrectIndex( 11 ), i], '>' );
            for ( int j = 0; j < intermediateCostValuesList.Count; ++j )
            {
                // Upgrade costs are always in CarParts, since the file holds only the amounts.
                parsedSpeedUpgradesList.Add( new Cost( intermediateCostValuesList[j], CurrencyType.CarParts ) );
            }
            newItem.speedUpgradeCost = parsedSpeedUpgradesList;

            newItem.health = GetFloatListOfValues( givenData.CSVData[givenData.CorrectIndex( 12 ), i], '>' );
            List<Cost> parsedHealthUpgradesList = new List<Cost>();
            intermediateCostValuesList.Clear();
            intermediateCostValuesList = GetIntListOfValues( givenData.CSVData[givenData.CorrectIndex( 13 ), i], '>' );
            for ( int j = 0; j < intermediateCostValuesList.Count; ++j )
            {
                parsedHealthUpgradesList.Add( new Cost( intermediateCostValuesList[j], CurrencyType.CarParts ) );
            }
            newItem.healthUpgradeCost = parsedHealthUpgradesList;

            // Tyre health levels are parsed as integers, while speed and health levels are floats.
            newItem.tyreHealth = GetIntListOfValues( givenData.CSVData[givenData.CorrectIndex( 14 ), i], '>' );
            List<Cost> parsedTyreHealthUpgradesList = new List<Cost>();
            intermediateCostValuesList.Clear();
            intermediateCostValuesList = GetIntListOfValues( givenData.CSVData[givenData.CorrectIndex( 15 ), i], '>' );
            for ( int j = 0; j < intermediateCostValuesList.Count; ++j )
            {
                parsedTyreHealthUpgradesList.Add( new Cost( intermediateCostValuesList[j], CurrencyType.CarParts ) );
            }
            newItem.tyreHealthUpgradeCost = parsedTyreHealthUpgradesList;

            // This value feeds AreRequiredRacesWon in SportsCarData.
            newItem.raceVictoriesRequired = int.Parse( givenData.CSVData[givenData.CorrectIndex( 16 ), i] );
            newItem.availabilityDistance = int.Parse( givenData.CSVData[givenData.CorrectIndex( 17 ), i] );

            //  This is because loading data from file begones all existing vehicles objects, game doesn't keep them alive
            newItem.remainingDistance = newItem.availabilityDistance;

            itemsList.Add( newItem );
        }

        return itemsList;
    }
}
public class VehicleDataParser : BaseFileDataParser
{
    /// <summary>
    /// Reads each vehicle row into VehicleData, with every stat parsed as an invariant-culture
    /// float.
    /// </summary>
    public override List<IParsedObject> ParseFileData( FileData givenData )
    {
        List<IParsedObject> dataContainerList = new List<IParsedObject>();

        // Logs the usable width and height next to the raw grid size; the two differ by 2 columns
        // and 1 row.
        Debug.Log( "DEBUG: Vehicles File Dimensions: ( " + givenData.CSVWidth + ", " + givenData.CSVHeight + " ), [ Original: ( " + givenData.CSVData.GetLength( 0 ) + ", " + givenData.CSVData.GetLength( 1 ) + " ) ]" );

        for ( int i = 1; i < givenData.CSVHeight; ++i )
        {
            VehicleData newData = new VehicleData();
            newData.uid = int.Parse( givenData.CSVData[givenData.CorrectIndex( 0 ), i] );
            newData.name = givenData.CSVData[givenData.CorrectIndex( 1 ), i];
            newData.forwardSpeedUnmounted = float.Parse( givenData.CSVData[givenData.CorrectIndex( 2 ), i], CultureInfo.InvariantCulture );
            newData.forwardSpeedMounted = float.Parse( givenData.CSVData[givenData.CorrectIndex( 3 ), i], CultureInfo.InvariantCulture );
            newData.turnLerpRate = float.Parse( givenData.CSVData[givenData.CorrectIndex( 4 ), i], CultureInfo.InvariantCulture );
            newData.health = float.Parse( givenData.CSVData[givenData.CorrectIndex( 5 ), i], CultureInfo.InvariantCulture );
            newData.damage = float.Parse( givenData.CSVData[givenData.CorrectIndex( 6 ), i], CultureInfo.InvariantCulture );
            newData.patienceDuration = float.Parse( givenData.CSVData[givenData.CorrectIndex( 7 ), i], CultureInfo.InvariantCulture );

            dataContainerList.Add( newData );
        }

        return dataContainerList;

    }
}
