/*
 * Keeps, for each data file, the ordered list of column titles its parser expects, so a file's
 * columns can be found by title rather than by position. Initialize fills the lists, and it must
 * run before GetColumnTitlesFor, which picks a list by the integer value of a DataFileType.
 * DiskDataReader hands the chosen list to FileData, which maps each title to the column where it
 * sits in the loaded CSV. A list's position here, the path's position in DataFilesInfo and the
 * parser's position in DiskDataReader all use the same index, so the three must stay in the same
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVColumns
{
    /// <summary>
    /// The outer index is the file type's integer value. The inner index is the number a parser
    /// passes to FileData.CorrectIndex, so "LassoOffset" at position 6 is what PlayerControlsParser
    /// reads with CorrectIndex(6).
    /// </summary>
    private List<List<string>> titlesSequencesList;

    public void Initialize()
    {
        // A new list replaces any earlier one, so calling Initialize again rebuilds the entries
        // rather than adding duplicates.
        titlesSequencesList = new List<List<string>>();
        titlesSequencesList.Add(
            new List<string>()
            {
                "StrafeSensitivity",
                "JumpHeight",
                "JumpAdditionalForwardSpeed",
                "JumpGravity",
                "LandingSpeed",
                "LassoRadius",
                "LassoOffset"
            }
        );
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "Name",
                "UnmountedForwardSpeed",
                "MountedForwardSpeed",
                "TurnLerpRate",
                "Health",
                "Damage",
                "PatienceDuration"
            }
        );
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "Name",
                "Handling",
                "Damage",
                "PatienceDuration",
                "HeadstartDistance",
                "Acceleration",
                "RepairDurationHours",
                "RepairDurationMinutes",
                "RepairDurationSeconds",
                "Speed",
                "SpeedCost",
                "Health",
                "HealthCost",
                "TyreHealth",
                "TyreHealthCost",
                "RaceVictoriesRequired",
                "AvailabilityDistance"
            }
        );
        // These four identical lists serve the four clothing files, and ClothingItemsParser reads
        // all of them.
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "Name",
                "CostAmount",
                "CostCurrency"
            }
        );
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "Name",
                "CostAmount",
                "CostCurrency"
            }
        );
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "Name",
                "CostAmount",
                "CostCurrency"
            }
        );
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "Name",
                "CostAmount",
                "CostCurrency"
            }
        );
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "EventType",
                "DataType",
                "DataID",
                "Target",
                "Attempts",
                "SkipCostAmount",
                "SkipCostCurrency",
                "RewardAmount",
                "RewardCurrency",
                "Title",
                "Description"
            }
        );
        // Titles must match the header cells exactly; FileData marks any title it cannot find with
        // -1.
        titlesSequencesList.Add(
            new List<string>()
            {
                "UniqueID",
                "Name",
                "CostAmount",
                "CostCurrency",
                "Reward1Amount",
                "Reward1Currency",
                "Reward2Amount",
                "Reward2Currency",
                "Difficulty",
                "Distance",
                "Location",
                "Opponent1Name",
                "Opponent2Name",
                "RequiredCar",
                "CooldownDuration",
                "IsLimitedTime",
                "ValidMonths",
                "ValidDaysOfWeek",
                "ValidHours"
            }
        );
    }

    /// <summary>
    /// Returns the stored list itself, so the caller sees any later change made to it.
    /// </summary>
    public List<string> GetColumnTitlesFor( DataFileType givenFileType )
    {
        if ( (int)givenFileType > titlesSequencesList.Count )
        {
            return null;
        }

        return titlesSequencesList[(int)givenFileType];
    }
}
