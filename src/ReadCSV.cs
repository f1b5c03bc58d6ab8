using UnityEngine;
using System.Collections.Generic;

public class ReadCSV: MonoBehaviour
{
   
    /// <summary>
    /// Static; each Start replaces the rows with its own file's.
    /// </summary>
    public static List<string[]> csvDatas = new List<string[]>();
    public TextAsset csvFile;
    void Start()
    {
        // Turning "\r" into "\n" splits CRLF, CR and LF endings alike; a CRLF pair leaves an empty
        // line, which is skipped below.
        string[] lines = csvFile.text.Replace("\r", "\n").Split('\n');
        csvDatas.Clear();
        foreach (string line in lines)
        {
            if (line == string.Empty)
            { continue; }
            csvDatas.Add(line.Split(','));
        }
    }

}
