/*
 * Exercises ClosedXMLWrapper end to end. Most tests drive a wrapper, save to an .xlsx in a private
 * temp folder, then reopen the file with ClosedXML itself to check what was written. The reading
 * test goes the other way: it builds a workbook with ClosedXML and reads it through the wrapper.
 * The wrapper keeps a current workbook and a current sheet, so the order of NewWorkbook or
 * OpenWorkbook, AddSheet and SetActiveSheet decides where each write lands.
 */
using System;
using System.IO;

using ClosedXML.Excel;
using Xunit;

public class ClosedXMLWrapperTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder and its own
    /// wrapper with no workbook loaded.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory("closedxmlwrapper").FullName;
    private readonly ClosedXMLWrapper excel = new ClosedXMLWrapper();

    /// <summary>
    /// Removes the folder recursively, with every file the test saved in it.
    /// </summary>
    public void Dispose() => Directory.Delete(dir, true);

    private string FilePath(string name) => Path.Combine(dir, name);

    /// <summary>
    /// Opening the saved file with ClosedXML directly lets the assertions see the file's content,
    /// not the wrapper's in-memory state.
    /// </summary>
    private static IXLWorksheet Reopen(string path, string sheet) => new XLWorkbook(path).Worksheet(sheet);

    [Fact]
    public void NewWorkbook_NamesItsSheet()
    {
        Assert.True(excel.NewWorkbook("Data"));
        excel.SaveAs(FilePath("named.xlsx"));
        // A second NewWorkbook on the same wrapper replaces the first; with no name given, the
        // sheet gets the default name checked below.
        Assert.True(excel.NewWorkbook());
        excel.SaveAs(FilePath("default.xlsx"));
        // TEST is expected to save its own sample file, whose sheet name and A1 text are checked
        // below.
        excel.TEST(FilePath("test.xlsx"));

        Assert.NotNull(Reopen(FilePath("named.xlsx"), "Data"));
        Assert.NotNull(Reopen(FilePath("default.xlsx"), "Foglio 1"));
        Assert.Equal("Hello World!", Reopen(FilePath("test.xlsx"), "Sample Sheet").Cell("A1").GetString());
    }

    [Fact]
    public void OpenWorkbook_MakesFirstSheetCurrent_ReadOnlyWhileFileIsHeld()
    {
        string path = FilePath("open.xlsx");
        excel.NewWorkbook("First");
        excel.SetSingleCellData("A1", "first");
        excel.AddSheet("Second");
        // Sheet indexes are 1-based, so 2 is the sheet just added.
        excel.SetActiveSheet(2);
        excel.SetSingleCellData("A1", "second");
        excel.SaveAs(path);

        var opened = new ClosedXMLWrapper();
        Assert.True(opened.OpenWorkbook(path));
        Assert.Equal("first", opened.ReadSingleCellAsString("A1"));

        // The file is held open with read-write sharing while it is opened again; the test expects
        // the read-only open to succeed and still start on the first sheet.
        using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
        {
            Assert.True(opened.OpenWorkbook(path, true));
            Assert.Equal("first", opened.ReadSingleCellAsString("A1"));
        }
    }

    [Fact]
    public void TitleAndOwner_AreInSavedProperties()
    {
        string path = FilePath("props.xlsx");
        excel.NewWorkbook();
        Assert.True(excel.SetWorkbookTitle("Report"));
        Assert.True(excel.SetWorkbookOwner("Anna"));
        excel.SaveAs(path);

        var saved = new XLWorkbook(path);
        Assert.Equal("Report", saved.Properties.Title);
        Assert.Equal("Anna", saved.Properties.Author);
    }

    [Fact]
    public void Sheets_AddRenameAndSwitchWhereWritesGo()
    {
        string path = FilePath("sheets.xlsx");
        excel.NewWorkbook("One");
        Assert.True(excel.AddSheet("Two"));
        excel.SetSingleCellData("A1", "on two");
        Assert.True(excel.SetSheetName("Renamed"));
        Assert.True(excel.SetActiveSheet(1));
        excel.SetSingleCellData("A1", "on one");
        Assert.Equal(2, excel.GetSheetCount());
        excel.SaveAs(path);

        Assert.Equal("on one", Reopen(path, "One").Cell("A1").GetString());
        Assert.Equal("on two", Reopen(path, "Renamed").Cell("A1").GetString());
    }

    [Fact]
    public void Reading_GivesFormattedTextFromFirstUsedCell()
    {
        string path = FilePath("read.xlsx");
        using (var workbook = new XLWorkbook())
        {
            IXLWorksheet ws = workbook.AddWorksheet("Data");
            ws.Cell("B3").Value = 0.25;
            ws.Cell("B3").Style.NumberFormat.Format = "0.0%";
            ws.Cell("D4").Value = "end";
            workbook.AddWorksheet("Empty");
            workbook.SaveAs(path);
        }

        excel.OpenWorkbook(path);
        // The text comes back as formatted: 0.25 under the 0.0% format reads as 25.0%.
        Assert.Equal("25.0%", excel.ReadSingleCellAsString("B3"));
        string[,] cells = excel.ReadAllCells();
        // The used range runs from B3 to D4, so rows 3 to 4 give 2 and columns B to D give 3;
        // empty cells inside it come back as empty strings.
        Assert.Equal(new[] { 2, 3 }, new[] { cells.GetLength(0), cells.GetLength(1) });
        Assert.Equal(new[,] { { "25.0%", "", "" }, { "", "", "end" } }, cells);

        excel.SetActiveSheet(2);
        // With the empty sheet current, the second argument picks sheet 1, so B3 is still read
        // from Data.
        Assert.Equal("25.0%", excel.ReadSingleCellAsString("B3", 1));
        // A sheet with no used cells yields null, not an empty array.
        Assert.Null(excel.ReadAllCells());
    }

    [Fact]
    public void Writing_KeepsTheAskedTypeAfterReopening()
    {
        string path = FilePath("types.xlsx");
        excel.NewWorkbook("Data");
        // Values are passed as text and converted to the asked type before saving, as the reopened
        // cell values show.
        Assert.True(excel.SetSingleCellData("A1", "12.5", XLDataType.Number));
        // The arrays are parallel: the n-th address gets the n-th value and type. D1 stays Text,
        // so 00123 keeps its leading zeros.
        Assert.True(excel.SetSingleRowData(
            new[] { "B1", "C1", "D1" },
            new[] { "TRUE", "2024-01-31", "00123" },
            new[] { XLDataType.Boolean, XLDataType.DateTime, XLDataType.Text }));
        excel.SetSingleCellData("E1", "7");
        // SetCellDataType converts a cell already written as text, turning E1's 7 into the number
        // 7.
        Assert.True(excel.SetCellDataType("E1", XLDataType.Number));
        // Text that can't be read as a number throws ArgumentException rather than returning
        // false.
        Assert.Throws<ArgumentException>(() => excel.SetSingleCellData("F1", "abc", XLDataType.Number));
        excel.SaveAs(path);

        IXLWorksheet ws = Reopen(path, "Data");
        Assert.Equal(12.5, ws.Cell("A1").Value);
        Assert.Equal(true, ws.Cell("B1").Value);
        Assert.Equal(new DateTime(2024, 1, 31), ws.Cell("C1").Value);
        Assert.Equal("00123", ws.Cell("D1").Value);
        Assert.Equal(7, ws.Cell("E1").Value);
    }

    [Fact]
    public void ColumnWidths_SetAndFittedToLongText()
    {
        string longText = new string('x', 60);
        excel.NewWorkbook("One");
        // Column numbers are 1-based, so 1 is column A.
        Assert.True(excel.SetColumnSize(1, 30));
        excel.SetSingleCellData("B1", longText);
        excel.AddSheet("Two");
        excel.SetSingleCellData("A1", longText);
        // Only the current sheet, Two, is fitted here, so current.xlsx keeps sheet One's column B
        // narrow despite its 60 characters.
        Assert.True(excel.AutosizeColumnsWidth());
        excel.SaveAs(FilePath("current.xlsx"));
        // Fitting every sheet after the first save widens sheet One's column B, but only in
        // all.xlsx.
        Assert.True(excel.AutosizeAllSheets());
        excel.SaveAs(FilePath("all.xlsx"));

        IXLWorksheet one = Reopen(FilePath("current.xlsx"), "One");
        // The third argument is a precision of one decimal place for the width.
        Assert.Equal(30, one.Column(1).Width, 1);
        Assert.True(one.Column(2).Width < 20);
        Assert.True(Reopen(FilePath("current.xlsx"), "Two").Column(1).Width > 40);
        Assert.True(Reopen(FilePath("all.xlsx"), "One").Column(2).Width > 40);
    }

    [Fact]
    public void Styles_AreInTheSavedFile()
    {
        string path = FilePath("styles.xlsx");
        // The ARGB constants have the high bit set, so they exceed int.MaxValue and need an
        // unchecked cast to int.
        int yellow = unchecked((int)0xFFFFFF00), red = unchecked((int)0xFFFF0000), blue = unchecked((int)0xFF0000FF);
        excel.NewWorkbook("Data");
        Assert.True(excel.SetCellStyle("A1", "Arial", 14, true, yellow, red, XLBorderStyleValues.Thin, blue,
            true, true, true, XLAlignmentHorizontalValues.Center, XLAlignmentVerticalValues.Top));
        // SetRowStyle takes one array per style property, each with one entry per cell; this
        // single-cell row must style B1 exactly as SetCellStyle styled A1.
        Assert.True(excel.SetRowStyle(new[] { "B1" }, new[] { "Arial" }, new[] { 14f }, new[] { true }, new[] { yellow },
            new[] { red }, new[] { XLBorderStyleValues.Thin }, new[] { blue }, new[] { true }, new[] { true }, new[] { true },
            new[] { XLAlignmentHorizontalValues.Center }, new[] { XLAlignmentVerticalValues.Top }));
        excel.SaveAs(path);

        // The three true flags after the border color are checked as italic, single underline and
        // wrap text; one border side and one border color stand for the border settings.
        foreach (string cell in new[] { "A1", "B1" })
        {
            IXLStyle style = Reopen(path, "Data").Cell(cell).Style;
            Assert.Equal("Arial", style.Font.FontName);
            Assert.Equal(14, style.Font.FontSize);
            Assert.True(style.Font.Bold && style.Font.Italic);
            Assert.Equal(XLFontUnderlineValues.Single, style.Font.Underline);
            Assert.Equal(XLColor.FromArgb(red), style.Font.FontColor);
            Assert.Equal(XLColor.FromArgb(yellow), style.Fill.BackgroundColor);
            Assert.Equal(XLBorderStyleValues.Thin, style.Border.LeftBorder);
            Assert.Equal(XLColor.FromArgb(blue), style.Border.TopBorderColor);
            Assert.True(style.Alignment.WrapText);
            Assert.Equal(XLAlignmentHorizontalValues.Center, style.Alignment.Horizontal);
            Assert.Equal(XLAlignmentVerticalValues.Top, style.Alignment.Vertical);
        }
    }

    [Fact]
    public void InsertEmptyRows_GoBelowTheGivenRow()
    {
        string path = FilePath("insert.xlsx");
        excel.NewWorkbook("Data");
        excel.SetSingleRowData(new[] { "A2", "A3" }, new[] { "two", "three" }, new[] { XLDataType.Text, XLDataType.Text });
        // Two rows are inserted below row 2: A2 stays, A3 and A4 become blank, and the old A3
        // moves down by 2 to A5.
        Assert.True(excel.InsertEmptyRows("A2", 2));
        excel.SaveAs(path);

        IXLWorksheet ws = Reopen(path, "Data");
        Assert.Equal("two", ws.Cell("A2").GetString());
        Assert.True(ws.Cell("A3").IsEmpty() && ws.Cell("A4").IsEmpty());
        Assert.Equal("three", ws.Cell("A5").GetString());
    }

    [Fact]
    public void WithoutWorkbook_MethodsReturnFalseNullOrZero()
    {
        // A fresh wrapper has no workbook, so every call is expected to fail quietly with false,
        // null or 0 rather than throw.
        Assert.False(excel.SetWorkbookTitle("title"));
        Assert.False(excel.SetWorkbookOwner("owner"));
        Assert.False(excel.AddSheet("sheet"));
        Assert.False(excel.SetSheetName("sheet"));
        Assert.False(excel.SetActiveSheet(1));
        Assert.Equal(0, excel.GetSheetCount());
        Assert.False(excel.SaveAs(FilePath("none.xlsx")));
        Assert.Null(excel.ReadSingleCellAsString("A1"));
        Assert.Null(excel.ReadAllCells());
        Assert.False(excel.SetSingleCellData("A1", "x"));
        Assert.False(excel.SetSingleRowData(new[] { "A1" }, new[] { "x" }, new[] { XLDataType.Text }));
        Assert.False(excel.SetColumnSize(1, 10));
        Assert.False(excel.AutosizeColumnsWidth());
        Assert.False(excel.AutosizeAllSheets());
        Assert.False(excel.SetCellDataType("A1", XLDataType.Number));
        Assert.False(excel.SetCellStyle("A1", "Arial", 10, false, 0, 0, XLBorderStyleValues.None, 0, false, false, false,
            XLAlignmentHorizontalValues.General, XLAlignmentVerticalValues.Bottom));
        // The test expects false even when every array is null.
        Assert.False(excel.SetRowStyle(null, null, null, null, null, null, null, null, null, null, null, null, null));
        // The row count is optional here.
        Assert.False(excel.InsertEmptyRows("A1"));
    }
}
