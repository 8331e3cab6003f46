/*
 * Star-capture scene holding both a monster body set and a player body set. Clean resets
 * m_BodyType and m_DeployID to their type's MaxValue and cleans both sets.
 */
using System;

public class BG_StarCaptureBattleScene : BG_BattleScene
{
    public enum TEAM
    {
        TEAM_MONSTER = 0,
        TEAM_BODYMEM = 1,
    }

    public byte m_BodyType;

    //敌人是怪物
    public BG_PveBattleBody m_MonsterBodys = new BG_PveBattleBody();

    public uint m_DeployID;

    //敌人是玩家
    public BG_PvpBattleBody m_PlayerBodys = new BG_PvpBattleBody();

    public BG_StarCaptureBattleScene()
    {
        Clean();
    }

    public override void Clean()
    {
        base.Clean();
        m_BodyType = Byte.MaxValue;
        m_DeployID = UInt32.MaxValue;

        m_MonsterBodys.Clean();
        m_PlayerBodys.Clean();
    }
}
