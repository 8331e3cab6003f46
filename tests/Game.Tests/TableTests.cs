/*
 * Tests the static Table<FemaleNameField> store: loading a resource by path, loading inline
 * content and reloading a file from the asset bundle folder. Since each load replaces all earlier
 * rows, the file test reloads the resource rows in finally so other tests see the same table.
 */
using System.IO;
using Xunit;

public class TableTests
{
    [Fact]
    public void LoadsRowsThroughResourcesSkippingHeaderAndComments()
    {
        Table<FemaleNameField>.Load("English/Table/Client/FemaleName");

        Assert.Equal(3, Table<FemaleNameField>.GetCount());
        Assert.Equal("Mira", Table<FemaleNameField>.GetField(2).mFirstname);
        Assert.Equal("Nova", Table<FemaleNameField>.GetField(2).mSecondname);
        // Rows are keyed by their ID column, so an ID with no row gives null.
        Assert.Null(Table<FemaleNameField>.GetField(3));
    }

    [Fact]
    public void ContentLoadReplacesEarlierRowsAndStopsAtFirstRowThatFailsToParse()
    {
        Table<FemaleNameField>.Load("English/Table/Client/FemaleName");
        // "x" is not a valid ID, so loading stops there: row 9 after it is dropped and the
        // resource rows are already gone.
        Table<FemaleNameField>.LoadFormContent("ID\tFirstname\tSecondname\r\n7\tLin\tOrr\r\nx\tBad\tRow\r\n9\tKai\tSol", "test");

        Assert.Equal(1, Table<FemaleNameField>.GetCount());
        Assert.Equal("Lin", Table<FemaleNameField>.GetField(7).mFirstname);
        Assert.False(Table<FemaleNameField>.IsHaveField(1));
        Assert.False(Table<FemaleNameField>.IsHaveField(9));
    }

    [Fact]
    public void FileLoadReplacesEarlierRows()
    {
        string path = AssetBundleVersion.mAssetBundlesPath + "TableTestsReload.txt";
        // The folder is deleted afterwards only if this test created it.
        bool made = !Directory.Exists(AssetBundleVersion.mAssetBundlesPath);
        Directory.CreateDirectory(AssetBundleVersion.mAssetBundlesPath);
        try
        {
            File.WriteAllText(path, "ID\tFirstname\tSecondname\r\n7\tLin\tOrr\r\n");
            Table<FemaleNameField>.Load("TableTestsReload");
            // The second write changes only the name, so reading "Kai" shows the file was read
            // again.
            File.WriteAllText(path, "ID\tFirstname\tSecondname\r\n7\tKai\tSol\r\n");
            Table<FemaleNameField>.Load("TableTestsReload");

            Assert.Equal("Kai", Table<FemaleNameField>.GetField(7).mFirstname);
        }
        finally
        {
            File.Delete(path);
            if (made) Directory.Delete(AssetBundleVersion.mAssetBundlesPath);
            Table<FemaleNameField>.Load("English/Table/Client/FemaleName");
        }
    }
}
