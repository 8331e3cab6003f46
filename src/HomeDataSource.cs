/*
 * Switches the home scene between the player's own home and another player's, and keeps per-home
 * click and refresh state. A visit has two halves that can finish in either order: the curtain
 * finishes (CurtainCallBack) and the other player's data arrives (EnterOtherPlayerHome). Whichever
 * comes first sets its flag, and the second calls EnterHome, which applies the saved player id and
 * reloads the Home state. The data getters pick Player or OtherPlayer by whether muOtherPlayerID
 * is 0.
 */
using UnityEngine;
using System.Collections.Generic;


public class HomeDataSource : MonoBehaviour
{
    /// <summary>
    /// Owner of the home being shown; 0 means the player's own home.
    /// </summary>
    protected static uint muOtherPlayerID = 0;
    /// <summary>
    /// Id waiting to be applied by EnterHome; 0 both when nothing is pending and when the pending
    /// target is the own home.
    /// </summary>
    private static uint muSavePlayerID = 0;

    #region Enter Callback
    public static void CurtainCallBack()
    {
        if(mRecvflag)
            EnterHome();
        else
        {
            mCurtainflag = true;
        }
    }
    #endregion

    #region Request
    /// <summary>
    /// Asking for the home already shown only hides the curtain. Otherwise both flags are reset
    /// before the request (CGRelation type 5) goes out, so a flag left from an earlier visit cannot
    /// start EnterHome early.
    /// </summary>
    public static void SendEnterOtherPlayerHome(uint auPlayerID)
    {
        if (muOtherPlayerID == auPlayerID)
        {
            if (Curtain.IsShow)
                Curtain.HideCurtain();
            return;
        }

        Curtain.ShowCurtain(new Curtain.CurtainCallBack(CurtainCallBack));
        mRecvflag = false;
        mCurtainflag = false; 
        Player.SendMessage(new CGRelation() { Type = 5, PlayerID = auPlayerID });

        if (RelationMgr.IsFriend(auPlayerID))
        {
            Player.PlayerEvent(PLAYER_EVENT.EVENT_ENTER_FRIHOME, 7, 1, 1);
        }

        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.WaitForHomeData));
    }

    public static void EnterOtherPlayerHome()
    {
        muSavePlayerID = OtherPlayer.PlayerGuid;
        if(mCurtainflag)
            EnterHome();
        else
        {
            mRecvflag = true;
        }
    }

    /// <summary>
    /// Returning home needs no data, so the received flag is set here and the curtain callback
    /// alone enters the home with id 0.
    /// </summary>
    public static void LeaveOtherPlayerHome()
    {
        muSavePlayerID = 0;
        Curtain.ShowCurtain(new Curtain.CurtainCallBack(CurtainCallBack));
        mRecvflag = true;
        mCurtainflag = false;
    }
    #endregion

    #region Data
    public static bool IsInSelfHome()
    {
        return muOtherPlayerID == 0;

    }

    public static bool IsInFriendHome()
    {
        bool Inhome = IsInSelfHome();
        if (!Inhome)
        {
            return RelationMgr.IsFriend(OtherPlayer.PlayerGuid);
        }
        return false;
    }

    /// <summary>
    /// True only once the friend refresh data belongs to the friend whose home is shown.
    /// </summary>
    public static bool InFriendAndIsFinish()
    {
        bool Inhome = IsInFriendHome();
        if (Inhome)
        {
            return HomeData.mFriendRef.muGUID == OtherPlayer.PlayerGuid;
        }
        return false;
    }

    public static bool InAllianceMemberHome()
    {
        return HomeData.muInAllianceMemberHome == 1;
    }

    public static bool IsAllianceMemberIsFinish()
    {
        if (!IsInSelfHome())
        {
            return HomeData.mAllianceRef.muGUID == OtherPlayer.PlayerGuid;
        }
        return false;
    }

    public static List<BuildingArchive> BuildDataList
    {
        get
        {
            if (IsInSelfHome())
            {
                return Player.Buildings;
            }
            else
            {
                return OtherPlayer.Buildings;
            }
        }
    }

    /// <summary>
    /// Always the player's own production list, whichever home is shown.
    /// </summary>
    public static List<BuildingProduceArchive> BuildProduce
    {
        get
        {
           return Player.BuildProduce;
        }
    }

    public static Dictionary<int, TechnologyArchive> Technologys
    {
        get
        {
            if (IsInSelfHome())
            {
                return Player.Technologys;
            }
            else
            {
                return OtherPlayer.Technologys;
            }
        }
    }
    
    #endregion
    /// <summary>
    /// When already in Home, UnLoad runs while muOtherPlayerID still names the home being left, and
    /// Load runs after the new id is set, so each reads the right owner's data. All pending state
    /// is cleared afterwards.
    /// </summary>
    private static void EnterHome()
    {
        if(GameState.Current.GetName() != "Home")
        {
            muOtherPlayerID = muSavePlayerID;
            GameState.ChangeState("Home");
        }
        else
        {
            var HomeState = (HomeGameState)(GameState.Current);
            HomeState.UnLoad();
            muOtherPlayerID = muSavePlayerID;

            UIMgr.ChangeGameState("Home");
            HomeState.Load(true);
        }
        muSavePlayerID = 0;
        mCurtainflag = false;
        mRecvflag = false;
        
    }

    /// <summary>
    /// Clears only when no home switch is pending; ForceClearAll clears regardless.
    /// </summary>
    public static void ClearOther()
    {
        if (muSavePlayerID == 0)
        {
            muOtherPlayerID = 0;
            muSavePlayerID = 0;
            mCurtainflag = false;
            mRecvflag = false;
        }
    }

    public static void ForceClearAll()
    {
        muOtherPlayerID = 0;
        muSavePlayerID = 0;
        mCurtainflag = false;
        mRecvflag = false;
    }


    /// <summary>
    /// Set when the curtain finished before the data came.
    /// </summary>
    private static bool mCurtainflag = false;
    /// <summary>
    /// Set when the data, or a return home, is ready before the curtain finished.
    /// </summary>
    private static bool mRecvflag = false;
}






/// <summary>
/// Remembers up to eight clicked slots for one event index, one bit each, with slot 0 in the top
/// bit; a new index drops the old bits.
/// </summary>
public class ClickEvent
{
    public uint muEventIndex = 0;
    public byte muEventByte = 0;           //方案： 存储8个事件
    public ClickEvent()
    {
        Clear();
    }

    public void Clear()
    {
        muEventIndex = 0;
        muEventByte = 0;
    }

    /// <summary>
    /// Returns true when the slot is not yet marked for this index or the index differs. Returns
    /// false when the slot is marked or above 7. The mask works out to 1, so slot 2 tests bit 5
    /// (0x20).
    /// </summary>
    public bool HaveClick(uint uEventIndex, byte uByte)
    {  
        if (uByte < 0 || uByte + 1 > 8)
        {
            return false;
        }

        if (uEventIndex == muEventIndex)
        {
            byte uByteHave = muEventByte;
            uByteHave = (byte)((uByteHave >> (8 - uByte - 1)));
            byte uByteNot = 15;
            uByteNot = (byte)(uByteNot << 1);
            uByteHave = (byte)(~uByteNot & 0x01 & uByteHave);
            if (uByteHave == 0x01)
            {
                return false;
            }
            
        }
        return true;
    }

    /// <summary>
    /// Both masks reduce to 1 &lt;&lt; (7 - uByte), so the slot's bit is cleared and then set: slot
    /// 2 on a byte of 0x80 gives 0xA0.
    /// </summary>
    public void SetEventByte(uint uEventIndex,byte uByte)
    {
        if (uByte < 0 || uByte + 1 > 8)
        {
            return;
        }

        if (muEventIndex != uEventIndex)
        {
            muEventByte = 0;
        }
        muEventIndex = uEventIndex;
        byte uBit = muEventByte;
        byte uCurrent = 15;
        uCurrent = (byte)(uCurrent << 1);
        uCurrent = (byte)((~uCurrent & 1) << (7 - uByte));
        byte uToClear = 15;
        uToClear = (byte)(uToClear << 1);
        uToClear = (byte)((~uToClear & 15) << (7 - uByte));
        uToClear = (byte)(~uToClear & uBit);         //清  
        uBit = (byte)(uToClear | uCurrent);          //or 最建筑那位。
        muEventByte = uBit;
    }
}

/// <summary>
/// Refresh record of a visited home: the refresh times, the owner GUID, and the clicked slots for
/// the treasure chest and the gift box.
/// </summary>
public class HomeRefresh 
{
	public uint nLastShortRefTime = 0;
	public uint nLastLongRefTime = 0;
	public uint muGUID = 0;
	public ClickEvent mTreChesClickEvent = new ClickEvent();
    public ClickEvent mGiftBoxClickEvent = new ClickEvent();

	public virtual void Clear()
	{
        nLastShortRefTime = 0;
        nLastLongRefTime = 0;
        muGUID = 0;
        mTreChesClickEvent.Clear();
        mGiftBoxClickEvent.Clear();
    }

	/// <summary>
	/// Other event types give false, and AddClick ignores them.
	/// </summary>
	public virtual bool IsClick(CLICKEVENT_TYPE nType, uint nIndex, byte nByte)
	{
        if (nType == CLICKEVENT_TYPE.TRECHEST)
        {
            return mTreChesClickEvent.HaveClick(nIndex, nByte);
        }
        else if (nType == CLICKEVENT_TYPE.LONGTRECHEST)
        {
            return mGiftBoxClickEvent.HaveClick(nIndex, nByte);
        }
        return false;
    }

    public virtual void AddClick(CLICKEVENT_TYPE nType, uint nIndex, byte nByte)
    {
        if (nType == CLICKEVENT_TYPE.TRECHEST)
        {
            mTreChesClickEvent.SetEventByte(nIndex, nByte);
        }
        else if (nType == CLICKEVENT_TYPE.LONGTRECHEST)
        {
            mGiftBoxClickEvent.SetEventByte(nIndex, nByte);
        }
    }
}
