/*
 * Wraps a ClosedXML workbook behind a flat API of strings, arrays and bool results. One workbook
 * and one current worksheet are kept in fields. NewWorkbook or OpenWorkbook must run first,
 * AddSheet and SetActiveSheet change the current sheet, and the write and style methods act only
 * on that sheet. Read and autosize methods take a 1-based sheet position, with -1 meaning the
 * current sheet. Without a workbook, methods return false, 0 or null, but exceptions raised by
 * ClosedXML itself reach the caller.
 */
using System;

using ClosedXML.Excel;
using System.Linq;
using System.IO;

public class ClosedXMLWrapper
{
    /// <summary>
    /// Calling Init runs DependencyLoader's static constructor, which registers its assembly
    /// resolver once, when ClosedXMLWrapper is first used.
    /// </summary>
    static ClosedXMLWrapper()
    {
        DependencyLoader.Init();
    }

    private XLWorkbook workbook;
    private IXLWorksheet worksheet;

    ~ClosedXMLWrapper() 
    { 
    }

    /// <summary>
    /// Writes a one-sheet sample file and replaces whatever workbook and current sheet the instance
    /// held.
    /// </summary>
    public void TEST(string filePath)
    {
        workbook = new XLWorkbook();

        worksheet =  workbook.Worksheets.Add("Sample Sheet");
        worksheet.Cell("A1").Value = "Hello World!";

        workbook.SaveAs(filePath);
    }

    public bool NewWorkbook(string sheetName = "")
    {
        workbook = new XLWorkbook();

        if (workbook == null)
            return false;

        // An empty sheetName falls back to "Foglio 1", and the new sheet becomes the current one.
        worksheet = workbook.Worksheets.Add(sheetName == "" ? "Foglio 1" : sheetName);

        return worksheet != null;
    }

    public bool OpenWorkbook(string filename, bool bReadOnly = false)
    {
        // Apro il file in sola lettura, ma con FileShare.ReadWrite
        if(bReadOnly)
        {
            // FileShare.ReadWrite lets the file be read while another program holds it open for
            // writing. The file is copied into memory, which the workbook keeps for SaveAs, so the
            // stream is closed after loading.
            var ms = new MemoryStream();
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                fs.CopyTo(ms);
            // Carico il workbook
            workbook = new XLWorkbook(ms);
        } else
        {
            workbook = new XLWorkbook(filename);
        }
        

        if (workbook == null)
            return false;

        // The first sheet by position becomes current.
        worksheet = workbook.Worksheets.First();

        return worksheet != null;
    }

    public bool SetWorkbookTitle(string title)
    {
        if (workbook == null)
            return false;

        workbook.Properties.Title = title;

        return true;
    }

    public bool SetWorkbookOwner(string owner)
    {
        if (workbook == null)
            return false;

        workbook.Properties.Author = owner;

        return true;
    }

    public bool AddSheet(string sheetName)
    {
        if (workbook == null)
            return false;

        worksheet = workbook.Worksheets.Add(sheetName);

        return worksheet != null;
    }

    public bool SetSheetName(string sheetName)
    {
        if (worksheet == null)
            return false;

        worksheet.Name = sheetName;

        return true;
    }

    public bool SetActiveSheet(int idx)
    {
        if (workbook == null)
            return false;

        // idx is 1-based, and the sheet is marked as the active tab in the saved file and also
        // becomes the current sheet for later writes.
        worksheet = workbook.Worksheet(idx).SetTabActive();

        return true;
    }

    public int GetSheetCount()
    {
        if (workbook == null)
            return 0;

        return workbook.Worksheets.Count;
    }

    public bool SaveAs(string filePath)
    {
        if (workbook == null)
            return false;

        workbook.SaveAs(filePath);

        return true;
    }

    public string ReadSingleCellAsString(string cellPos, int sheet=-1)
    {
        if (workbook == null)
            return null;

        IXLWorksheet ws = sheet == -1 ? worksheet : workbook.Worksheet(sheet);

        if (ws == null)
            return null;

        IXLCell cell = ws.Cell(cellPos);

        if (cell == null)
            return null;

        // GetFormattedString returns the value as displayed with the cell's number format, not the
        // raw value.
        return cell.GetFormattedString();
    }

    public string[,] ReadAllCells(int sheet=-1)
    {
        if (workbook == null)
            return null;

        IXLWorksheet ws = sheet == -1 ? worksheet : workbook.Worksheet(sheet);

        if (ws == null)
            return null;

        // RangeUsed returns null for a sheet with no used cells, so an empty sheet yields null
        // rather than an empty array.
        IXLRange range = ws.RangeUsed();

        if (range == null)
            return null;

        int rows = range.RowCount();
        int cols = range.ColumnCount();

        string [,]output = new string[rows,cols];

        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < cols; c++)
            {
                // Cell indexes are 1-based and relative to the used range, so output[0,0] is its
                // top-left cell: a used range B2:D5 gives a 4 by 3 array whose first element comes
                // from B2.
                output[r,c] = range.Cell(r + 1, c + 1).GetFormattedString();
            }
        }

        return output;
    }

    public bool SetSingleCellData(string cellPos, string value, XLDataType dataType= XLDataType.Text)
    {
        if (workbook == null || worksheet == null)
            return false;

        IXLCell cell = worksheet.Cell(cellPos);

        if (cell == null)
            return false;

        // Both switch branches pass the string through SetValue unchanged, which makes the cell
        // Text, so the type is set after the value.
        switch (dataType)
        {
            case XLDataType.Text:
                cell.SetValue(value);
                break;

            default:
                cell.SetValue(value);
                break;

        }

        cell.SetDataType(dataType);

        return true;
    }

    /// <summary>
    /// Writes several cells of the current sheet from parallel arrays indexed by cellPos, so value
    /// and dataType need at least as many entries. Cells written before a failing position stay
    /// written.
    /// </summary>
    public bool SetSingleRowData(string[] cellPos, string []value, XLDataType[] dataType)
    {
        if (workbook == null || worksheet == null)
            return false;

        for (int i = 0; i < cellPos.Length; i++)
        {
            IXLCell cell = worksheet.Cell(cellPos[i]);

            if (cell == null)
                return false;

            // Each branch sets the text, and then the requested type is applied, as in
            // SetSingleCellData.
            switch (dataType[i])
            {
                case XLDataType.Text:
                    cell.SetValue(value[i]);
                    break;

                default:
                    cell.SetValue(value[i]);
                    break;

            }

            cell.SetDataType(dataType[i]);

        }

        return true;
    }

    public bool SetColumnSize(int colIdx, float size)
    {
        if (workbook == null || worksheet == null)
            return false;

        // colIdx is the 1-based column number, and the float width is widened to the double that
        // ClosedXML stores.
        worksheet.Column(colIdx).Width = size;

        return true;
    }

    public bool AutosizeColumnsWidth(int sheet=-1)
    {
        if (workbook == null)
            return false;

        IXLWorksheet ws = sheet == -1 ? worksheet : workbook.Worksheet(sheet) ;

        if (ws == null)
            return false;

        // Width follows the contents present at this moment, so call it after the data is written.
        ws.Columns().AdjustToContents();

        return true;
    }

    public bool AutosizeAllSheets()
    {
        if (workbook == null)
            return false;

        IXLWorksheet ws;

        for(int i = 0; i < workbook.Worksheets.Count; i++)
        {
            // Worksheet positions are 1-based, hence i + 1 for i from 0 to Count - 1.
            ws = workbook.Worksheet(i + 1);

            if(ws != null)
                ws.Columns().AdjustToContents();
        }

        return true;
    }


    public bool SetCellDataType(string cellPos, XLDataType dataType)
    {
        if (workbook == null || worksheet == null)
            return false;

        IXLCell cell = worksheet.Cell(cellPos);

        if (cell == null)
            return false;

        cell.SetDataType(dataType);

        return true;
    }

    /// <summary>
    /// Applies a full style to one cell of the current sheet: font, single or no underline,
    /// wrapping, alignment, colours and an outside border. Each colour int is read as packed ARGB
    /// by XLColor.FromArgb.
    /// </summary>
    public bool SetCellStyle(
    string cellPos,
    string textFont,
    float textSize,
    bool bold,
    int bgCol,
    int textCol,
    XLBorderStyleValues borderStyle,
    int borderCol,
    bool underline,
    bool italic,
    bool bWrapText,
    XLAlignmentHorizontalValues horizontalAlignment,
    XLAlignmentVerticalValues verticalAlignment)
    {
        if (workbook == null || worksheet == null)
            return false;

        IXLCell cell = worksheet.Cell(cellPos);

        if (cell == null)
            return false;

        cell.Style.Font.SetFontName(textFont);
        cell.Style.Font.SetFontSize(textSize);
        cell.Style.Font.SetBold(bold);
        cell.Style.Font.SetUnderline(underline ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None);
        cell.Style.Font.SetItalic(italic);
        cell.Style.Alignment.SetWrapText(bWrapText);
        cell.Style.Alignment.SetHorizontal(horizontalAlignment);
        cell.Style.Alignment.SetVertical(verticalAlignment);

        var col = XLColor.FromArgb(textCol);
        cell.Style.Font.SetFontColor(col);

        col = XLColor.FromArgb(bgCol);
        cell.Style.Fill.SetBackgroundColor(col);

        col = XLColor.FromArgb(borderCol);
        // OutsideBorder sets all four edges of the cell to one style and colour.
        cell.Style.Border.OutsideBorder = borderStyle;
        cell.Style.Border.OutsideBorderColor = col;

        return true;
    }

    /// <summary>
    /// Applies the same styling as SetCellStyle to many cells. Every array is indexed in step with
    /// cellPos, so each must be at least that long, and styles applied before a failing address
    /// remain.
    /// </summary>
    public bool SetRowStyle(
        string[] cellPos,
        string[] textFont,
        float[] textSize,
        bool[] bold,
        int[] bgCol,
        int[] textCol,
        XLBorderStyleValues[] borderStyle,
        int[] borderCol,
        bool[] underline,
        bool[] italic,
        bool[] bWrapText,
        XLAlignmentHorizontalValues[] horizontalAlignment,
        XLAlignmentVerticalValues[] verticalAlignment)
    {
        if (workbook == null || worksheet == null)
            return false;

        for (int i = 0; i < cellPos.Length; i++)
        {
            IXLCell cell = worksheet.Cell(cellPos[i]);

            if (cell == null)
                return false;

            cell.Style.Font.SetFontName(textFont[i]);
            cell.Style.Font.SetFontSize(textSize[i]);
            cell.Style.Font.SetBold(bold[i]);
            cell.Style.Font.SetUnderline(underline[i] ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None);
            cell.Style.Font.SetItalic(italic[i]);
            cell.Style.Alignment.SetWrapText(bWrapText[i]);
            cell.Style.Alignment.SetHorizontal(horizontalAlignment[i]);
            cell.Style.Alignment.SetVertical(verticalAlignment[i]);

            var col = XLColor.FromArgb(textCol[i]);
            cell.Style.Font.SetFontColor(col);

            col = XLColor.FromArgb(bgCol[i]);
            cell.Style.Fill.SetBackgroundColor(col);

            col = XLColor.FromArgb(borderCol[i]);
            cell.Style.Border.OutsideBorder = borderStyle[i];
            cell.Style.Border.OutsideBorderColor = col;
        }

        return true;
    }

    public bool InsertEmptyRows(string cellPos, int nRows = 1)
    {
        if (workbook == null || worksheet == null)
            return false;

        // The row number comes from the digits of the address, so "C12" gives 12 and the new rows
        // start at row 13. An address with no digits makes int.Parse throw.
        int row = int.Parse(new string(cellPos.Where(char.IsDigit).ToArray()));

        // "A0" yields 0, which is not a sheet row.
        if (row <= 0)
            return false;

        worksheet.Row(row).InsertRowsBelow(nRows);

        return true;
    }

}
