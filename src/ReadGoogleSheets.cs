using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads one spreadsheet tab, exported as CSV, into rows. The address comes from GAME_SHEETS_PATH,
/// else the data folder beside the program; the tab is address/sheetId/gId.csv.
/// </summary>
public static class ReadGoogleSheets
{
    /// <summary>
    /// Row 1 names the columns; each later row sets the same-named public fields of a new T.
    /// Cells are split on plain commas (texts hold "/z" for a comma); an empty cell keeps the
    /// default. The callback runs before this returns.
    /// </summary>
    public static void FillData<T>(string sheetId, string gId, Action<List<T>> callback) where T : new()
    {
        string address = Environment.GetEnvironmentVariable("GAME_SHEETS_PATH");
        if (string.IsNullOrEmpty(address))
        {
            address = Path.Combine(AppContext.BaseDirectory, "data");
        }
        string[] lines = File.ReadAllLines(Path.Combine(address, sheetId, gId + ".csv"));
        string[] columns = lines[0].Split(',');
        List<T> rows = new List<T>();
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i] == "")
            {
                continue;
            }
            string[] cells = lines[i].Split(',');
            T row = new T();
            for (int c = 0; c < columns.Length && c < cells.Length; c++)
            {
                FieldInfo field = typeof(T).GetField(columns[c]);
                if (field != null && cells[c] != "")
                {
                    field.SetValue(row, Parse(field.FieldType, cells[c]));
                }
            }
            rows.Add(row);
        }
        callback(rows);
    }

    private static object Parse(Type type, string cell)
    {
        if (type == typeof(int))
        {
            return int.Parse(cell, CultureInfo.InvariantCulture);
        }
        if (type == typeof(float))
        {
            return float.Parse(cell, CultureInfo.InvariantCulture);
        }
        if (type == typeof(bool))
        {
            return bool.Parse(cell);
        }
        if (type == typeof(Sprite))
        {
            // A blank placeholder named by the cell; the art is not shipped here.
            Sprite sprite = Sprite.Create(Texture2D.linearGrayTexture, new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = cell;
            return sprite;
        }
        return cell;
    }
}
