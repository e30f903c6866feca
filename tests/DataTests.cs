/*
 * Checks the game's CSV tables two ways: through the public DiskDataReader path the game uses, and
 * by feeding hand-altered grids to the private parsers. The second test reaches DiskDataReader's
 * parser list by reflection, indexes it by the DataFileType value, and pairs it with the column
 * titles from CSVColumns and the file paths from DataFilesInfo. Parsed results are compared as
 * JSON text, so two grids match only if every field of every object matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	// Job 25: each table read through DiskDataReader with what the game relies on, the catalogue
	// loaded at launch, and Localization answering by key.
	[Fact]
	public void EachTableIsReadWithWhatTheGameReliesOn()
	{
		List<SportsCarData> cars = DiskDataReader.GetFileData<SportsCarData>(DataFileType.SportsCars);
		// The uids must run 0 to 11 in file order, not merely be present.
		Assert.Equal(Enumerable.Range(0, 12), cars.Select(car => car.uid));
		Assert.All(cars, car => Assert.True(car.speedUpgradeCost.Count >= 2 && car.healthUpgradeCost.Count >= 2 && car.tyreHealthUpgradeCost.Count >= 2));
		Assert.All(new[] { cars[0].speedUpgradeCost[1], cars[0].healthUpgradeCost[1], cars[0].tyreHealthUpgradeCost[1] }, cost => Assert.Equal((3, CurrencyType.CarParts), (cost.Amount, cost.Currency)));
		// The second entry of each list is checked, so a table holding only one step fails here.
		Assert.Equal((50f, TimeSpan.FromSeconds(10)), (cars[0].speed[1], cars[0].repairDuration));

		var clothing = new (DataFileType file, int count, CurrencyType currency, List<ClothingItemData> loaded)[]
		{
			(DataFileType.ClothingTops, 7, CurrencyType.ClothingTop, GameItemsCatalogue.ClothingTops),
			(DataFileType.ClothingBottom, 7, CurrencyType.ClothingBottom, GameItemsCatalogue.ClothingBottoms),
			(DataFileType.ClothingAccessories, 10, CurrencyType.ClothingAccessories, GameItemsCatalogue.ClothingAccessories),
			(DataFileType.ClothingFootwear, 7, CurrencyType.Footwear, GameItemsCatalogue.ClothingFootwear),
		};
		foreach (var table in clothing)
		{
			List<ClothingItemData> items = DiskDataReader.GetFileData<ClothingItemData>(table.file);
			Assert.Equal(Enumerable.Range(0, table.count), items.Select(item => item.uid));
			Assert.All(items, item => Assert.Equal(table.currency, item.cost.Currency));
			Assert.Equal(table.count, table.loaded.Count);
		}

		List<Mission> missions = DiskDataReader.GetFileData<Mission>(DataFileType.Missions);
		Assert.Equal((MissionEventType.CollectInGameplay, MissionEventDataType.Currency, (int?)null, 50), (missions[0].Event.Type, missions[0].Event.Data.Type, missions[0].Event.Data.DataID, missions[0].TotalSteps));
		string[] reported = { "CollectInGameplay", "JumpOn", "JumpOff", "Stay", "Consume", "Busted", "Evade", "Hit", "FinishRace", "Score", "DistanceCovered", "Spend", "Unlock", "RunStart", "RunEnd", "Revive" };
		// Except leaves any reported event type that no mission uses; each must appear in at least
		// one row.
		Assert.Empty(reported.Except(missions.Select(mission => mission.Event.Type.ToString())));

		List<RaceData> races = DiskDataReader.GetFileData<RaceData>(DataFileType.Races);
		Assert.True(races.Count >= 18);
		Assert.Equal(new[] { RaceScheduleType.Hourly, RaceScheduleType.Daily, RaceScheduleType.Weekly, RaceScheduleType.Weekend }, races.Skip(12).Take(4).Select(race => race.scheduleType));
		// A zero sum of the two counts means race 12 has neither hour nor weekday limits.
		Assert.Equal((12, TimeSpan.FromMinutes(10), -1, 0), (races[12].uid, races[12].cooldownPeriod, races[12].requiredCarID, races[12].validHours.Count + races[12].validDaysOfWeek.Count));
		Assert.Equal(new[] { 6, 0 }, races[15].validDaysOfWeek);

		Assert.Equal(7, DiskDataReader.GetFileData<VehicleData>(DataFileType.Vehicles).Count);
		Assert.Equal(5f, DiskDataReader.GetFileData<PlayerControlParameters>(DataFileType.ControlMechanics).Single().lassoRadius);
		Localization.Init();
		Assert.Equal("Not enough currency, get more in the shop.", Localization.GetText("NOT_ENOUGH_CURRENCY"));
		// An unknown key yields an empty string, not null and not the key itself.
		Assert.Equal(string.Empty, Localization.GetText("NO_SUCH_KEY"));
		Assert.Empty(Engine.Errors);
	}

	// Job 25: columns are found by their titles, so each table with its columns reversed parses to
	// the same objects, and so does Races without a column it does not read (IsLimitedTime, as from
	// a build without it); point decimals read the same under a comma-decimal locale.
	[Fact]
	public void EachTableParsesTheSameWithItsColumnsReversedOrAnUnreadOneMissing()
	{
		DiskDataReader.Initialize();
		// The field is private, so it is read by name; renaming it breaks this test at run time,
		// not at compile time.
		var parsers = (List<BaseFileDataParser>)typeof(DiskDataReader).GetField("fileParsersList", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		CSVColumns columns = new CSVColumns();
		columns.Initialize();
		DataFilesInfo files = new DataFilesInfo();
		files.Initialize();
		// The grid is indexed [column, row], with row 0 holding the titles.
		Func<DataFileType, string[,]> read = type => CSVReader.SplitCsvGrid(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", files.GetPath(type) + ".csv")));
		Func<DataFileType, string[,], List<IParsedObject>> parse = (type, g) => parsers[(int)type].ParseFileData(new FileData(g, columns.GetColumnTitlesFor(type)));
		// Single throws when the title is missing or appears twice, so a renamed column fails
		// loudly.
		Func<string[,], string, int> column = (g, title) => Enumerable.Range(0, g.GetLength(0)).Single(x => g[x, 0] == title);
		// The grid without column skip (none if -1), its columns in reverse order or not.
		Func<string[,], int, bool, string[,]> rearrange = (grid, skip, reverse) =>
		{
			// Only the first GetLength(0) - 1 columns are copied, and the result's last column is
			// left null. For 5 columns with skip 2: width is 3, x = 0, 1, 2 read columns 0, 1, 3,
			// and reversing writes them to 2, 1, 0.
			int width = grid.GetLength(0) - 1 - (skip < 0 ? 0 : 1), height = grid.GetLength(1);
			string[,] result = new string[width + 1, height];
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					result[reverse ? width - 1 - x : x, y] = grid[skip < 0 || x < skip ? x : x + 1, y];
			return result;
		};
		foreach (DataFileType type in Enum.GetValues(typeof(DataFileType)))
		{
			string[,] grid = read(type);
			// IncludeFields is needed because the parsed types keep their data in public fields,
			// which the serializer skips by default.
			Func<string[,], string> json = g => JsonSerializer.Serialize(parse(type, g).Cast<object>(), new JsonSerializerOptions { IncludeFields = true });
			Assert.Equal(json(grid), json(rearrange(grid, -1, true)));
			if (type == DataFileType.Races)
				Assert.Equal(json(grid), json(rearrange(grid, column(grid, "IsLimitedTime"), false)));
		}

		string[,] controls = read(DataFileType.ControlMechanics), cars = read(DataFileType.SportsCars);
		// Row 1 is the first data row; the cells get point decimals so the locale check below has
		// something to misread.
		controls[column(controls, "LassoOffset"), 1] = "2.5";
		// The '>' separates the speed steps, so speed[0] must come out as 40.5.
		cars[column(cars, "Speed"), 1] = "40.5>50";
		cars[column(cars, "Handling"), 1] = "10.5";
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			// de-DE uses a comma as its decimal separator, so culture-dependent parsing would read
			// "2.5" wrongly or fail.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.Equal(2.5f, ((PlayerControlParameters)parse(DataFileType.ControlMechanics, controls).Single()).lassoOffset);
			SportsCarData car = (SportsCarData)parse(DataFileType.SportsCars, cars)[0];
			Assert.Equal((10.5f, 40.5f), (car.handling, car.speed[0]));
		}
		finally
		{
			// The culture is restored even when an assertion throws, since tests run one after
			// another in the same process.
			CultureInfo.CurrentCulture = culture;
		}
	}
}
