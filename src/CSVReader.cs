using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Splits CSV text into a grid indexed [column, row]. A quoted field may hold commas and doubled
/// quotes. The grid is one column wider and one row taller than the text; cells past the end of a
/// line stay null.
/// </summary>
public static class CSVReader
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		string[] lines = csvText.Split('\n');
		List<string[]> rows = new List<string[]>();
		int width = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			string[] row = SplitCsvLine(lines[i].TrimEnd('\r'));
			width = Mathf.Max(width, row.Length);
			rows.Add(row);
		}

		string[,] grid = new string[width + 1, lines.Length + 1];
		for (int y = 0; y < rows.Count; y++)
		{
			for (int x = 0; x < rows[y].Length; x++)
			{
				grid[x, y] = rows[y][x];
			}
		}
		return grid;
	}

	static string[] SplitCsvLine(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
			{
				field.Append('"');
				i++;
			}
			else if (c == '"')
			{
				quoted = !quoted;
			}
			else if (c == ',' && !quoted)
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else
			{
				field.Append(c);
			}
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}

	public static void DebugOutputGrid(string[,] grid)
	{
		StringBuilder text = new StringBuilder();
		for (int y = 0; y < grid.GetLength(1); y++)
		{
			for (int x = 0; x < grid.GetLength(0); x++)
			{
				text.Append(grid[x, y]).Append('|');
			}
			text.Append('\n');
		}
		Debug.Log(text.ToString());
	}
}
