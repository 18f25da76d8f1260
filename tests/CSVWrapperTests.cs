/*
 * Checks ReadCSV: semicolon is the default separator, quotes keep separators inside a field, short
 * rows are padded with null to the widest row, and a missing file yields null.
 */
using System.IO;

using Xunit;

public class CSVWrapperTests
{
    [Fact]
    public void ReadCSV_PadsShortRowsAndKeepsQuotedSeparators()
    {
        string path = Path.GetTempFileName();
        var csv = new CSVWrapper();

        File.WriteAllText(path, "a;\"b;c\";d\ne\n");
        Assert.Equal(new[,] { { "a", "b;c", "d" }, { "e", null, null } }, csv.ReadCSV(path));

        File.WriteAllText(path, "a,\"b,c\"\nd;e\n");
        Assert.Equal(new[,] { { "a", "b,c" }, { "d;e", null } }, csv.ReadCSV(path, ","));

        File.Delete(path);
        Assert.Null(csv.ReadCSV(path));
    }
}
