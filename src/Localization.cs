/*
 * Init loads the English strings CSV from Resources into a dictionary, and Init must run before
 * GetText.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Localization
{
    static private Dictionary<string, string> allStrings;

    static public void Init()
    {
        allStrings = new Dictionary<string, string>();

        TextAsset csv = Resources.Load<TextAsset>("CSVs/AllStrings-EN");
            string[,] CSVdata = CSVReader.SplitCsvGrid(csv.text);

            // Column 0 holds the keys and column 1 the values. Rows with an empty key are skipped,
            // and so are the last two rows. A repeated key makes Dictionary.Add throw.
            for (int i = 0; i < CSVdata.GetLength(1) - 2; i++)   {
                if (CSVdata[0, i] != string.Empty)  {
                    allStrings.Add(CSVdata[0, i], CSVdata[1, i]);
                }
            }
    }

    static public string GetText(string key)    {
        string text = string.Empty;

        // A key that is missing gives an empty string instead of an exception.
        if (!allStrings.TryGetValue(key, out text))
            return string.Empty;

        return text;
    }
}
