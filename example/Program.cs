using System;
using System.IO;

using ClosedXML.Excel;
using EnableTLS12;

// Does the host's part: turns a CSV file into a new workbook, then reopens the saved workbook
// read-only and prints its cells.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- INPUT.csv OUTPUT.xlsx [SEPARATOR]");
    return 1;
}

new TLSHelper().EnableTLS12();

string[,] rows = new CSVWrapper().ReadCSV(args[0], args.Length > 2 ? args[2] : ";");

if (rows == null)
{
    Console.Error.WriteLine($"{args[0]} could not be read as CSV.");
    return 1;
}

var writer = new ClosedXMLWrapper();
writer.NewWorkbook();
writer.SetWorkbookTitle(Path.GetFileNameWithoutExtension(args[0]));

for (int r = 0; r < rows.GetLength(0); r++)
{
    // Shorter rows are padded with null at the end; only the fields a row has are written.
    int cols = 0;
    while (cols < rows.GetLength(1) && rows[r, cols] != null)
        cols++;

    var cellPos = new string[cols];
    var value = new string[cols];
    var dataType = new XLDataType[cols];

    for (int c = 0; c < cols; c++)
    {
        cellPos[c] = XLHelper.GetColumnLetterFromNumber(c + 1) + (r + 1);
        value[c] = rows[r, c];
        dataType[c] = XLDataType.Text;
    }

    writer.SetSingleRowData(cellPos, value, dataType);
}

writer.AutosizeColumnsWidth();
writer.SaveAs(args[1]);

var reader = new ClosedXMLWrapper();
reader.OpenWorkbook(args[1], true);
string[,] cells = reader.ReadAllCells();

for (int r = 0; r < (cells?.GetLength(0) ?? 0); r++)
{
    var line = new string[cells.GetLength(1)];
    for (int c = 0; c < line.Length; c++)
        line[c] = cells[r, c];
    Console.WriteLine(string.Join("\t", line));
}

return 0;
