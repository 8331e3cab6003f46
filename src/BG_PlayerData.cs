/*
 * Bundles the team, ship memory and troop property data that a player battle needs. One
 * constructor takes all three as given. The other copies the current player's team from the global
 * Player state, and builds the troop data from the player's fuben buff ID and current commander.
 */
using System;

public class BG_PlayerData
{
    public PlayerTeamData mTeamData;

    public ShipMemory mShipMem;

    public TroopPropFactorData mTroopAttData;

    public BG_PlayerData(ShipMemory shipMem)
    {
        this.mTeamData = new PlayerTeamData();
        Player.Team.CopyTo(this.mTeamData);
        this.mShipMem = shipMem;
        this.LoadTroopAttLocal();
    }

    public BG_PlayerData(PlayerTeamData teamData, ShipMemory shipMem, TroopPropFactorData troopAttData)
    {
        this.mTeamData = teamData;
        this.mShipMem = shipMem;
        this.mTroopAttData = troopAttData;
    }

    private void LoadTroopAttLocal()
    {
        this.mTroopAttData = new TroopPropFactorData();
        this.mTroopAttData.m_FubenBuff = Player.PlayerBase.muFubenBuffID;
        CommanderArchive commanderByGUID = CommanderOpeater.GetCommanderByGUID(Player.CurCommanderGUID);
        commanderByGUID.CopyTo(this.mTroopAttData.mCommander);
    }
}
