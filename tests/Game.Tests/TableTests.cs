using Xunit;

public class TableTests
{
    [Fact]
    public void LoadsRowsThroughResourcesSkippingHeaderAndComments()
    {
        Table<FemaleNameField>.Load("English/Table/Client/FemaleName");

        Assert.Equal(2, Table<FemaleNameField>.GetCount());
        Assert.Equal("Mira", Table<FemaleNameField>.GetField(2).mFirstname);
        Assert.Equal("Nova", Table<FemaleNameField>.GetField(2).mSecondname);
        Assert.Null(Table<FemaleNameField>.GetField(3));
    }
}
