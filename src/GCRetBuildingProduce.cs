/*
 * Handles the server's reply to a building-production request. FromBuffer reads a result code and
 * an update flag, and only when the flag is non-zero a production archive: building GUID, control
 * type, finish time and type-specific fields. ProcessMessage acts on the code: Ok inserts or
 * updates that archive in Player.BuildProduce by GUID, Refresh_Res only updates an existing entry,
 * the troop and ship success codes do nothing, and everything else is logged as an error with a
 * detail line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//建筑产出的返回
public class GCRetBuildingProduce : Message
{
    /// <summary>
    /// Non-zero means an archive follows the two leading bytes; with zero, mData keeps its defaults
    /// and both update branches in ProcessMessage are skipped.
    /// </summary>
    byte mUpdateFlag = 0;
    byte mRetCode;
    BuildingProduceArchive mData = new BuildingProduceArchive();
    public GCRetBuildingProduce()
        : base((ushort)MsgDef.SCRetBuildingProduce)
    {

    }

	public override Message CreateMessage() {
		return new GCRetBuildingProduce();
	}

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out this.mRetCode);
        s.PopRecvBuffer(out this.mUpdateFlag);
        if (this.mUpdateFlag > 0)
        {                
            s.PopRecvBuffer(out this.mData.mBuildGuid);
            ushort nType = 0;
            s.PopRecvBuffer(out nType);
            // The raw ushort is kept in nType; the branches below compare it with the enum's values.
            this.mData.SetCtrlType((BuildFunCtrlEnum)nType);
            s.PopRecvBuffer(out this.mData.mFinishTime);

            // TechLvUp and TechOpen share the common data layout, and GatherRes uses the resource
            // factory fields. Any other type sends nothing after the finish time.
            if (nType == (int)BuildFunCtrlEnum.TechLvUp || nType == (int)BuildFunCtrlEnum.TechOpen)
            {
                s.PopRecvBuffer(out this.mData.mCommonData.mDataType);
                s.PopRecvBuffer(out this.mData.mCommonData.mData);
            }
            else if (nType == (int)BuildFunCtrlEnum.GatherRes)
            {
                s.PopRecvBuffer(out this.mData.mResFactory.m_nResCount);
                s.PopRecvBuffer(out this.mData.mResFactory.m_uAddValue);
            }

        }
    }

    public override void ProcessMessage(Session s)
    {
        RetType kType = (RetType)this.mRetCode;
        switch (kType)
        {
            case RetType.Ok:
                {
                    if (this.mUpdateFlag > 0)
                    {
                        // This is an upsert by GUID: the first archive with a matching GUID
                        // receives the copy and the search stops. If none matches, a fresh archive
                        // gets the copy and is appended, so mData itself is not what goes into the
                        // list.
                        bool bHas = false;
                        foreach (BuildingProduceArchive kItem in Player.BuildProduce)
                        {
                            if (kItem.mBuildGuid == this.mData.mBuildGuid)
                            {
                                mData.CopyTo(kItem);
                                bHas = true;
                                break;
                            }
                        }
                        if (!bHas)
                        {
                            BuildingProduceArchive kItem = new BuildingProduceArchive();
                            mData.CopyTo(kItem);
                            Player.BuildProduce.Add(kItem);
                        }
                    }
                }
                break;
            case RetType.Refresh_Res:
                {
                    // Unlike Ok, a GUID with no matching archive is ignored here rather than
                    // added.
                    if (this.mUpdateFlag > 0)
                    {
                        foreach (BuildingProduceArchive kItem in Player.BuildProduce)
                        {
                            if (kItem.mBuildGuid == this.mData.mBuildGuid)
                            {
                                mData.CopyTo(kItem);
                                break;
                            }
                        }
                    }
                }
                break;
            case RetType.MakeTroopOk:
                break;
            case RetType.MakeShipOk:
                break;
            case RetType.GatherTroopOk:
                break;
            case RetType.GatherShipOk:
                break;
            case RetType.SpeedTroopOK:
                break;
            case RetType.SpeedShipOK:
                break;
            case RetType.CancelTroopOK:
                break;
            case RetType.CancelShipOK:
                break;
            case RetType.UpGradeShipOK:
                break;
            case RetType.ChangeShipOK:
                break;
            // Reached for error codes 1 to 4 and 10 to 13 and for any value above 19. For example,
            // code 11 (ErrTime) logs the error line and then the time-error detail, while code 25
            // gets the unknown-error detail.
            default:
                {
                    Debug.LogError("建筑请求产出错误" + mRetCode);
                    switch ((RetType)mRetCode)
                    {
                        case RetType.Err_BuildLv:
                            {
                                Debug.Log("建筑等级不足");
                            }
                            break;
                        case RetType.Err_PlayerLv:
                            {
                                Debug.Log("玩家等级不足");
                            }
                            break;
                        case RetType.Err_Money:
                            {
                                Debug.Log("玩家货币不足");
                            }
                            break;
                        case RetType.Err_Item:
                            {
                                Debug.Log("玩家道具不足");
                            }
                            break;
                        case RetType.ErrBuildFun:
                            {
                                Debug.Log("当前功能不可用");
                            }
                            break;
                        case RetType.ErrTime:
                            {
                                Debug.Log("时间错误");
                            }
                            break;
                        case RetType.ErrBuildState:
                            {
                                Debug.Log("建筑状态错误");
                            }
                            break;
                        case RetType.ErrBuildData:
                            {
                                Debug.Log("建筑数据错误");
                            }
                            break;
                        default:
                            {
                                Debug.Log("未知错误");
                            }
                            break;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Values are implicit from 0, so this order is the wire numbering: Ok 0, Err_BuildLv 1 through
    /// Err_Item 4, Refresh_Res 5, the make and gather codes 6 to 9, ErrBuildFun 10 through
    /// ErrBuildData 13, and the speed, cancel, upgrade and change codes 14 to 19.
    /// </summary>
    public enum RetType
    {
        Ok,
        Err_BuildLv,        //建筑等级不足
        Err_PlayerLv,       //玩家等级不足
        Err_Money,          //玩家货币不足
        Err_Item,           //玩家道具不足
        Refresh_Res,         //更新资源
        MakeTroopOk,
        MakeShipOk,
        GatherTroopOk,
        GatherShipOk,
        ErrBuildFun,
        ErrTime,
        ErrBuildState,
        ErrBuildData,
        SpeedTroopOK,
        SpeedShipOK,
        CancelTroopOK,
        CancelShipOK,
        UpGradeShipOK,
        ChangeShipOK,
    }
}
