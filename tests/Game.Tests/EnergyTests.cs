using Xunit;

/// <summary>Energy storage through the start, with the shared fixture Play.</summary>
public class EnergyTests
{
    // Building 3401 opens EnergyUI. Nothing stored: taking only tips so. Storing 3 moves 3 energy into storage on the
    // client and on the server (the picker opens at the most; min, then +2); taking the most (all 3) moves it back.
    [Fact]
    public void StoreAndTakeEnergy()
    {
        Play.NewPlayerAtHome();
        uint energy = Player.PlayerBase.muPhysical;
        string shown = Play.Do("click StoragePhyiscal1", "click FunctionBtn", "wait EnergyUI/mGetBtn 300", "run 10",
            "click EnergyUI/mGetBtn", "run 10", "show");
        Assert.Contains(Table<StrDicField>.GetField(526).mStrContent, shown);
        Play.Do("click EnergyUI/mStoragBtn", "wait mOperatorUI/mOkBtn 60", "click mMinBtn", "click mAddBtn", "click mAddBtn",
            "click mOkBtn", "run 30");
        Assert.Equal(3, Player.PlayerBase.muStoragePhysicalCount);
        Assert.Equal(energy - 3, Player.PlayerBase.muPhysical);
        Assert.Equal(3, Play.Record.StoragePhysical);
        Assert.Equal(energy - 3, Play.Record.Physical);
        shown = Play.Do("click EnergyUI/mGetBtn", "wait mOperatorUI/mOkBtn 60", "click mMaxBtn", "click mOkBtn", "run 30", "show EnergyUI");
        Assert.Contains(Table<StrDicField>.GetField(522).mStrContent + "0/100", shown);
        Assert.Equal(energy, Player.PlayerBase.muPhysical);
        Assert.Equal(0, Play.Record.StoragePhysical);
    }

    // Stamina stored from full starts the refill then (on the server too): signing in again shows the stamina
    // left and the stored amount, not a bar refilled from the record's first time.
    [Fact]
    public void StoredEnergyIsNotRefilledAtSignIn()
    {
        Play.NewPlayerAtHome();
        uint energy = Player.PlayerBase.muPhysical;
        Play.Do("click StoragePhyiscal1", "click FunctionBtn", "wait EnergyUI/mStoragBtn 300", "run 10", "click EnergyUI/mStoragBtn",
            "wait mOperatorUI/mOkBtn 60", "click mMaxBtn", "click mOkBtn", "run 30");
        Play.SignInAgain();
        Assert.Equal(energy - 100, Player.PlayerBase.muPhysical);
        Assert.Equal(100, Player.PlayerBase.muStoragePhysicalCount);
        Assert.Contains("mPhysicalLab \"" + (energy - 100) + "/" + energy + "\"", Play.Do("show mResourceInfoBar"));
    }
}
