/*
 * Logs the whole grid parsed from the assigned CSV asset, then the single cell at [1, 0].
 */
using UnityEngine;

public class DemoCSVReader : MonoBehaviour
{
    public TextAsset csv;

    // Use this for initialization
    void Start()
    {
        CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(csv.text));

        string[,] val = CSVReader.SplitCsvGrid(csv.text);
        Debug.Log(val[1, 0]);
    }
}
