using System;
using System.Globalization;

using ClosedXML.Excel;

/// <summary>
/// Fills IXLCell.SetDataType, which ClosedXML 0.105 no longer has.
/// </summary>
public static class XLCellExtensions
{
    /// <summary>
    /// Converts the cell's current value to the given type and returns the cell. A blank cell, or
    /// one already of that type, stays as it is; a value that can't be read as the type throws.
    /// </summary>
    public static IXLCell SetDataType(this IXLCell cell, XLDataType dataType)
    {
        XLCellValue value = cell.Value;

        if (value.IsBlank || value.Type == dataType)
            return cell;

        CultureInfo culture = CultureInfo.CurrentCulture;

        switch (dataType)
        {
            case XLDataType.Text:
                cell.Value = value.ToString(culture);
                return cell;

            case XLDataType.Number when value.TryConvert(out double number, culture):
                cell.Value = number;
                return cell;

            case XLDataType.Boolean when value.TryConvert(out bool boolean):
                cell.Value = boolean;
                return cell;

            case XLDataType.TimeSpan when value.TryConvert(out TimeSpan timeSpan, culture):
                cell.Value = timeSpan;
                return cell;

            // TryConvert reads no date from text, so text is parsed here.
            case XLDataType.DateTime when value.TryConvert(out DateTime date) || DateTime.TryParse(value.ToString(culture), culture, DateTimeStyles.None, out date):
                cell.Value = date;
                return cell;
        }

        throw new ArgumentException($"The value of cell {cell.Address} can't be read as {dataType}.", nameof(dataType));
    }
}
