/*
 * Decodes the server's reply to a map-enter request and applies it on the client. FromBuffer reads
 * a one-byte result, followed by a map ID, a position and a target ID only when the result is 0.
 * ProcessMessage rejects replies from another session, shows a tip for each known failure code,
 * and on success moves the player, clears the sail times, notifies FubenMgr and, depending on
 * which map was left, may return early. Otherwise it fires a success or failure event carrying
 * whether the map changed.
 */
using UnityEngine;

public class SCRetEnterMap : Message
{
    // return        
    public enum RetType
    {
        /// <summary>
        /// Only OK (0) is followed by a body; for any other code FromBuffer reads nothing more.
        /// </summary>
        OK = 0,
        NoOpen = 1,		    // 玩法系统未开放	
        IDInvalid = 2,	    // 非法副本ID
        PlayLv = 3,		    // 玩家等级不够
        DayTime = 4,	    // 天副本次数不够
        WeekTime = 5,	    // 周副本次数不够
        NoItem = 6,		    // 缺少道具
        NoMoney = 7,	    // 资源不够、无法支付
        PerFuben = 8,	    // 前置副本未完成
        PerMission = 9,	    // 前置商船任务未完成
        Distance = 10,	    // 与目标玩家距离过远
        OverTime = 11,	    // 今天比赛结束
        NoTip = 12,         // 不需要提示
    }

    byte mRetCode;
    short mMapID;
    int mPosX;
    int mPosY;
    int mPosZ;
    //点击进军
    uint mTargetID;         // 目标玩家ID
    /// <summary>
    /// Not read from the stream; set in ProcessMessage to the map the player was on before an OK
    /// reply.
    /// </summary>
    short lOldmap;

    public SCRetEnterMap():base((ushort)MsgDef.SCRetEnterMap)
    {
    }

    public override Message CreateMessage()
    {
        return new SCRetEnterMap();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mRetCode);
        if (mRetCode == 0)
        {
            s.PopRecvBuffer(out mMapID);
            s.PopRecvBuffer(out mPosX);
            s.PopRecvBuffer(out mPosY);
            s.PopRecvBuffer(out mPosZ);
            s.PopRecvBuffer(out mTargetID);
        }
    }

    public override void ProcessMessage(Session s)
    {
        //服务器会话是否一致
        if (Player.GameSession != s)
        {
            Debug.LogError("{SCRetEnter.ProcessMessage}错误的会话匹配");
            return;
        }

        // The event argument stays empty on failure. On OK it carries one bool telling whether the
        // map changed.
        EventArgEx arg = new EventArgEx();
        // Distance and OverTime have no case of their own, so they reach default and are only
        // logged. NoTip shows nothing, but like every non-zero code it still ends in the failure
        // event below.
        switch ((RetType)mRetCode)
        {
            case RetType.NoOpen:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_NoOpen).mStrContent);
                break;
            case RetType.IDInvalid:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_NotFound).mStrContent);
                break;
            case RetType.PlayLv:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_PlayerLv).mStrContent);
                break;
            case RetType.DayTime:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_DayTime).mStrContent);
                break;
            case RetType.WeekTime:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_WeekTime).mStrContent);
                break;
            case RetType.NoItem:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_NoItem).mStrContent);
                break;
            case RetType.NoMoney:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_NoMoney).mStrContent);
                break;
            case RetType.PerFuben:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_NoFuben).mStrContent);
                break;
            case RetType.PerMission:
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EnterMap_Err_NoTask).mStrContent);
                break;
            case RetType.NoTip:
                break;

            case RetType.OK:
                {
                    // The old map is captured before Player.MapID is overwritten so the two can be
                    // compared. For example, old 5 and new 7 gives changeMap true.
                    lOldmap = Player.MapID;
                    Player.MapID = mMapID;
                    Player.PlayerBase.mPos.x = mPosX;
                    Player.PlayerBase.mPos.y = mPosY;
                    Player.PlayerBase.mPos.z = mPosZ;

                    Player.TargetID = (int)mTargetID;
                    Debug.Log("服务器返回进入地图消息 OK mapid=" + mMapID + " x=" + mPosX + " y=" + mPosY + " z=" + mPosZ + "mTargetID=" + mTargetID);
                    bool changeMap = false;
                    if (lOldmap != Player.MapID)
                    {
                        changeMap = true;
                    }

                    // Sail start and end times are reset on every successful enter, whether or not
                    // the map changed.
                    Player.SailEndTime = 0;
                    Player.SailStartTime = 0;
                    arg.Add(changeMap);
                    FubenMgr.OnPlayerMapChange(Player.MapID);
                    // Each return inside this block skips the event firing after the switch.
                    // Leaving map 5 for map 7, where map 5 is an endless map with the go-home flag
                    // set, clears the flag and switches to the Home state without firing
                    // OnMsg_RetEnterMap.
                    if (lOldmap != Player.MapID)
                    {
                        // Leaving the world map writes "1" under the player's GUID key and returns
                        // without firing any event.
                        if (lOldmap == (short)LocationConfig.PlayerMapEnum.WorldMap)
                        {
                            PlayerPrefs.SetString(Player.PlayerBase.muGUID.ToString(), "1");
                            return;
                        }
                        else if(lOldmap>0)
                        {
                            // The lookup runs only for positive map IDs. Only an endless old map
                            // has its go-home and go-friend-home flags checked, and each flag is
                            // cleared once it is used.
                            MapConfigField field = Table<MapConfigField>.GetField((int)lOldmap);
                            if (field.DeployType == (int)MapType.MT_ENDLESS)
                            {
                                if (Singleton<EndlessMarchMgr>.Instance().IsGoHomeFlagSet())
                                {
                                    Singleton<EndlessMarchMgr>.Instance().SetGoHomeFlag(false);
                                    GameState.ChangeState("Home");
                                    return;
                                }
                                else if (Singleton<EndlessMarchMgr>.Instance().IsGoFriendHomeFlag())
                                {
                                    Singleton<EndlessMarchMgr>.Instance().SetGoFriendHomeFlag(false);
                                    return;
                                }
                            }
                        }
                    }
                }
                break;
            default:
                Debug.Log("SCRetEnterMap未知的错误" + mRetCode);
                break;
        }

        // For OK, a map-change story takes precedence: when ChangeMapStory returns true, the
        // success event is not fired.
        if (mRetCode == 0)
        {
            if (StoryManager.ChangeMapStory(Player.MapID))
            {
            }
            else
            {
                EventMgr.FireEvent(EventEnum.OnMsg_RetEnterMap, arg);
            }
        }
        else
        {
            // Every non-zero code fires the failure event, including NoTip and codes the switch
            // only logged.
            EventMgr.FireEvent(EventEnum.OnMsg_RetEnterMapFailed, arg);
        }
    }
}
