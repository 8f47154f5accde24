using System;

/// <summary>
/// Splits table text into a grid indexed [column,row], row 0 the header. The grid has two rows more
/// than the text has lines, so the readers' loops (rows 1 to the upper bound minus 2) reach every
/// data row.
/// </summary>
public class CSVReader {
  public static string[,] SplitCsvGrid(string csvText) {
    string[] lines = csvText.Replace("\r", string.Empty).Trim('\n').Split('\n');
    int width = 0;
    foreach(string line in lines) {
      width = Math.Max(width, line.Split(',').Length);
    }

    string[,] grid = new string[width + 1, lines.Length + 2];
    for(int y = 0; y < lines.Length; y++) {
      string[] row = lines[y].Split(',');
      for(int x = 0; x < row.Length; x++) {
        grid[x, y] = row[x].Trim();
      }
    }
    return grid;
  }
}
