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
        Assert.Null(Table<FemaleNameField>.GetField(3));
    }

    [Fact]
    public void ContentLoadReplacesEarlierRowsAndStopsAtFirstRowThatFailsToParse()
    {
        Table<FemaleNameField>.Load("English/Table/Client/FemaleName");
        Table<FemaleNameField>.LoadFormContent("ID\tFirstname\tSecondname\r\n7\tLin\tOrr\r\nx\tBad\tRow\r\n9\tKai\tSol", "test");

        Assert.Equal(1, Table<FemaleNameField>.GetCount());
        Assert.Equal("Lin", Table<FemaleNameField>.GetField(7).mFirstname);
        Assert.False(Table<FemaleNameField>.IsHaveField(1));
        Assert.False(Table<FemaleNameField>.IsHaveField(9));
    }
}
