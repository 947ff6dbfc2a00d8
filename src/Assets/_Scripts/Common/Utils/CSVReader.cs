/*
 * Loads a CSV text asset from Resources and builds one T per data row by reflection. Parse splits
 * the text into cells, the header row picks a field for each column, and ToValue converts each
 * cell to that field's type. A missing asset or an empty file gives an empty list, never null. A
 * cell that fails to convert is logged and its field keeps its initial value, while the rest of
 * the row still loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

// Rows of a CSV TextAsset: the header's snake_case names fill the row class's camelCase fields (private ones too).
public static class CSVReader
{
    public static List<T> Read<T>(string path)
    {
        List<T> list = new List<T>();
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError("CSVReader: no CSV at " + path);
            return list;
        }

        // Dropping the byte order mark lets the first header name match its field.
        List<List<string>> rows = Parse(Encoding.UTF8.GetString(asset.bytes).TrimStart('\uFEFF'));
        if (rows.Count == 0)
        {
            return list;
        }

        FieldInfo[] fields = new FieldInfo[rows[0].Count];
        for (int i = 0; i < fields.Length; i++)
        {
            // All underscores are removed and case is ignored, so wave_data finds waveData; a
            // column with no matching field stays null and is skipped.
            fields[i] = FindField(typeof(T), rows[0][i].Trim().Replace("_", ""));
        }

        for (int r = 1; r < rows.Count; r++)
        {
            // The true argument also allows a private parameterless constructor.
            T item = (T)Activator.CreateInstance(typeof(T), true);
            // A short row leaves its trailing fields at their initial values; cells beyond the
            // header are ignored.
            for (int i = 0; i < fields.Length && i < rows[r].Count; i++)
            {
                // A blank cell is skipped for non-string fields, but a string field takes it,
                // blank included.
                if (fields[i] == null || (fields[i].FieldType != typeof(string) && rows[r][i].Trim().Length == 0))
                {
                    continue;
                }
                try
                {
                    fields[i].SetValue(item, ToValue(rows[r][i], fields[i].FieldType));
                }
                catch (Exception e)
                {
                    Debug.LogError("CSVReader: " + path + " row " + r + " " + fields[i].Name + ": " + e.Message);
                }
            }
            list.Add(item);
        }
        return list;
    }

    static FieldInfo FindField(Type type, string name)
    {
        // Walks up the base classes, the derived class first, so inherited private fields are
        // found too.
        for (; type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return field;
                }
            }
        }
        return null;
    }

    static object ToValue(string s, Type type)
    {
        if (type == typeof(string))
        {
            return s;
        }
        s = s.Trim();
        if (type.IsEnum)
        {
            return Enum.Parse(type, s, true);
        }
        if (type == typeof(bool))
        {
            // Only 1 or true, in any case, count as true; anything else, yes included, is false.
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
        // Numbers go through decimal in the invariant culture, so 2.5 and 1e3 both parse; an int
        // field gets a rounded value, and one out of range throws into the caller's log.
        return Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
    }

    // Cells of each non-empty line; a quoted cell may hold commas, line breaks and doubled quotes.
    static List<List<string>> Parse(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        // The extra pass past the end supplies a final newline, so a last line without one still
        // closes its row.
        for (int i = 0; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : '\n';
            if (quoted)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',' || c == '\n')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
                if (c == '\n')
                {
                    // Lines whose cells are all blank are dropped, so a blank first line never
                    // becomes the header.
                    if (row.Exists(x => x.Trim().Length > 0))
                    {
                        rows.Add(row);
                    }
                    row = new List<string>();
                }
            }
            else if (c != '\r')
            {
                cell.Append(c);
            }
        }
        return rows;
    }
}
