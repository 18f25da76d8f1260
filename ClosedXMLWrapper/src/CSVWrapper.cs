/*
 * Reads a delimited text file into a rectangular string grid: records are gathered field by field,
 * then copied into an array as wide as the longest record. Any exception makes ReadCSV return
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using CsvHelper;
using CsvHelper.Configuration;

public class CSVWrapper
{
    public string [,] ReadCSV(string filename, string separator = ";")
    {
        try
        {
            var rows = new List<string[]>();

            // With no header record the first line is returned as data, and the null callbacks
            // keep malformed or short rows from raising.
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = separator,
                HasHeaderRecord = false,
                BadDataFound = null,
                MissingFieldFound = null
            };

            using (var reader = new StreamReader(filename, new UTF8Encoding(false), true))
            using (var csv = new CsvReader(reader, config))
            {
                while (csv.Read())
                {
                    // leggi la riga come lista di stringhe
                    var row = new List<string>();
                    int i = 0;

                    // The loop ends when TryGetField fails past the last field, so i ends as the
                    // record's field count.
                    while (csv.TryGetField<string>(i, out var field))
                    {
                        if (field == null)
                            break;

                        row.Add(field);
                        i++;
                    }

                    rows.Add(row.ToArray());
                }
            }

            int maxCols = 0;
            foreach (var r in rows)
                if (r.Length > maxCols) maxCols = r.Length;

            // Records of 2 and 3 fields give a 2 by 3 array, with output[0,2] left null.
            string[,] output = new string[rows.Count, maxCols];

            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < rows[r].Length; c++)
                {
                    output[r, c] = rows[r][c];
                }
            }

            return output;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
