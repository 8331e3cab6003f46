/*
 * Builds world cup PVP requests. The type byte comes first, then ToBuffer switches on it to write
 * either one of three helper payload objects or a subset of the message's own fields. The helper
 * classes push their own fields and are public, so callers fill them directly, while the scalar
 * fields are set through write-only properties. Fields that a request type does not read are left
 * out of the buffer for that type.
 */
using System;
/// <summary>
/// Troop selection payload, written as time seed, troop ID, then index, which differs from the
/// field declaration order.
/// </summary>
public class CGPvpWorldCup_SelectTroop
{
    public uint muTimeSeed;
    public byte mbyIndex;
    public int miTroopId;
	
    public void PushSendBuffer( Session s )
	{
        s.PushSendBuffer(muTimeSeed);
        s.PushSendBuffer(miTroopId);
        s.PushSendBuffer(mbyIndex);
	}
};

/// <summary>
/// Shop refresh payload holding only a time seed.
/// </summary>
public class CGPvpWorldCup_RefreshShop
{
    public uint muTimeSeed;

    public void PushSendBuffer( Session s )
	{
        s.PushSendBuffer(muTimeSeed);
	}
};

/// <summary>
/// Award claim payload made of one award ID byte.
/// </summary>
public class CGPvpWorldCup_GetAward
{
    public byte mbyAwardId;

    public void PushSendBuffer( Session s )
    {
        s.PushSendBuffer(mbyAwardId);
    }
};

public class CGPvpWorldCup : Message
{
    private byte mType = 0;
    private uint mCRC = 0;
    private uint mGUID = 0;
    private uint mTargetGUID = 0;
    private byte mGamesate = 0;
    private byte muGroup = 0;
    private uint mTime = 0;

    /// <summary>
    /// Created once with the message and reused, so values from an earlier request remain unless
    /// they are overwritten.
    /// </summary>
    public CGPvpWorldCup_SelectTroop mSelectTroop = new CGPvpWorldCup_SelectTroop();
    public CGPvpWorldCup_RefreshShop mRefreshShop = new CGPvpWorldCup_RefreshShop();
    public CGPvpWorldCup_GetAward mGetAward = new CGPvpWorldCup_GetAward();

    public CGPvpWorldCup()
        : base((ushort)MsgDef.CGPvpWorldCup)
    {
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mType);
        // Types with no case here, such as CG_WORLDCUP_AWARADINFO, send only the type byte.
        switch ((PvpWorldCupMsgType)mType)
        {
            case PvpWorldCupMsgType.CG_WORLDCUP_GETAWARD:
                {
                    mGetAward.PushSendBuffer(s);
                    break;
                }
            case PvpWorldCupMsgType.CG_WORLDCUP_SELECTTROOP:
                {
                    mSelectTroop.PushSendBuffer(s);
                    break;
                }
            case PvpWorldCupMsgType.CG_WORLDCUP_REFRESHTROPP:
                {
                    mRefreshShop.PushSendBuffer(s);
                    break;
                }

            // Data and target-data requests, like sign-up, send nothing after the type byte.
            case PvpWorldCupMsgType.CG_WORLDCUP_DATA:
                {
                    break;
                }

            case PvpWorldCupMsgType.CG_WORLDCUPTARGET_DATA:
                {
                    break;
                }

            // These three enemy-list requests share one body, the 32-bit CRC alone.
            case PvpWorldCupMsgType.CG_WORLDCUPALLENEMY_DATA:
            case PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_DATA:
            case PvpWorldCupMsgType.CG_WORLDCUP32ENEMY_UPDATEA:
                {
                    s.PushSendBuffer(mCRC);
                    break;
                }

            // Single-match data sends the GUID, game state, CRC and group, in that order.
            case PvpWorldCupMsgType.CG_WORLDCUP32ENEMYONT_DATA:
                {
                    s.PushSendBuffer(mGUID);
                    s.PushSendBuffer(mGamesate);
                    s.PushSendBuffer(mCRC);
                    s.PushSendBuffer(muGroup);
                    break;
                }
            // Ready and cancel-ready share one body: the time followed by the game state.
            case PvpWorldCupMsgType.CG_WORLDCUPBAT_READY:
            case PvpWorldCupMsgType.CG_WORLDCUPBAT_CANCELREADY:
                {
                    s.PushSendBuffer(mTime);
                    s.PushSendBuffer(mGamesate);
                    break;
                }
            case PvpWorldCupMsgType.CG_WORLDCUPBAT_ENEMYREADY:
                {
                    s.PushSendBuffer(mGUID);
                    s.PushSendBuffer(mGamesate);

                    // A constant byte 1 is written between the game state and the time on every
                    // enemy-ready request. No property sets this byte.
                    s.PushSendBuffer((byte)1);
                    s.PushSendBuffer(mTime);

                    s.PushSendBuffer(mCRC);
                    break;
                }
            // The video request is the only case that writes TargetGUID.
            case PvpWorldCupMsgType.CG_WORLDCUPBAT_VIDEO:
                {
                    s.PushSendBuffer(mGUID);
                    s.PushSendBuffer(mTargetGUID);
                    s.PushSendBuffer(mGamesate);
                    s.PushSendBuffer(muGroup);
                    break;
                }
            // Buying battle count sends the GUID alone.
            case PvpWorldCupMsgType.CG_WORLDCUP_BUYBATCOUN:
                {
                    s.PushSendBuffer(mGUID);
                    break;
                }

            case PvpWorldCupMsgType.CG_WORLDCUP_SIGNUP:
                {
                    break;
                }
        }
    }

    public byte Type
    {
        set { mType = value; }
    }
    public uint CRC
    {
        set { mCRC = value; }
    }

    public uint GUID
    {
        set { mGUID = value; }
    }
    public uint TargetGUID
    {
        set { mTargetGUID = value; }
    }
    public byte Gamesate
    {
        set { mGamesate = value; }
    }

    public byte Group
    {
        set { muGroup = value; }
    }
    public uint CTime
    {
        set { mTime = value; }
    }
};
