/*
 * Builds and sends the client's alliance requests to the server, and applies a few of the server's
 * replies to local state and the alliance window. Each request method runs its local checks in a
 * fixed order, and the first failure shows a tip from the StrDicField text table and stops. When
 * the checks pass, most methods show the LoadAllianceData waiting overlay and then send one
 * CGAlliance message whose Type names the action. The static fields hold state shared between
 * calls, such as the last targeted player GUID and the last page number sent with a CRC request.
 * The CRC methods sum checksums of locally cached alliance data so the server can compare them
 * with its own.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class AllianceMsg
{
    /// <summary>
    /// GUID of the player targeted by the last add, delete, appoint, abdicate or recall request; it
    /// is set in the same call that sends the request.
    /// </summary>
    static public UInt32 muPlayerGUID = 0;

    static public UInt32 muUpdateNeedTime = 600; //10 min

    static public UInt32 muUpdateTime = 0;

    /// <summary>
    /// Notice text from the last AllianceTips call that passed every check; it is stored before the
    /// message is sent.
    /// </summary>
    static public string mszTips = string.Empty;

    static private bool mbBuildTrends = false;

    static public bool mbNewTrends = false;
    
    /// <summary>
    /// Page or member number sent with the last CRC request; both CRC builders store it after
    /// sending.
    /// </summary>
    static public byte muNum = 0;

	/// <summary>
	/// Setting this fires OnAllianceMemApply with the new value and updates the alliance blink tip,
	/// so every write raises the event, even if the value is unchanged.
	/// </summary>
	static public bool BuildTrends
	{
		get 
		{
			return mbBuildTrends; 
		}

		set
		{
			mbBuildTrends = value;
			
			EventArgEx arg = new EventArgEx();
			arg.Add(mbBuildTrends);
			EventMgr.FireEvent(EventEnum.OnAllianceMemApply,arg);
			
			// The blink tip turns on only when the player is in an alliance and the flag is true;
			// if the player has no alliance, it stays off even when the flag is set.
			BlinkTipCollect.ToggleAlliance = (Player.PlayerBase.muAllianceID > 0) && mbBuildTrends;
		}
	}

    //检测是否可以建立联盟
    static public bool CheckCreateAlliance(string szAllName)
    {
        // Names must be 1 to 9 characters long; a 10-character name is rejected.
        if (szAllName.Length >= 10 || string.IsNullOrEmpty(szAllName))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNameError).mStrContent);
            return false;
        }

        // Rejects a name that matches the name stored in the locally cached alliance data.
        if (AllianceManager.GetAllianceData().m_AllianceBaseData.m_szAllianceName == szAllName)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CreateAllFail_Name).mStrContent);
            return false;
        }

        if (!SensitiveStrHelp.CheckNameSpeSymbol(szAllName))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SensitiveName).mStrContent);
            return false;
        }

        if (!SensitiveStrHelp.CheckStr(szAllName))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNameIllegality).mStrContent);
            return false;
        }

        if (Player.PlayerBase.muAllianceID != 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.InAlliance).mStrContent);
            return false;
        }
        if (null == HomeData.GetBuildByType(BuildType.BUILD_ALLIANCE))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAllianceBuild).mStrContent);
            return false;
        }


        // This last check pushes no tip of its own here; its result is passed through unchanged.
        if (!AllianceManager.CheckCreateAlliance(0, szAllName))
        {
            return false;
        }

        

        return true;
    }

    //建立联盟
    static public void CreateAlliance(string szName)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        // Runs before the create message is sent. This method does no validation itself, because
        // the checks are in CheckCreateAlliance.
        AllianceManager.DelCreateAllianceNeed(0);

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Create, AllName = szName });
    }

    /// <summary>
    /// 刷新联盟
    /// </summary>
    static public void UpdateAllianceMse(byte uNum)
    {
        // Only forwards to AllianceCRC, which picks the CRC request from whether the player is in
        // an alliance.
        AllianceCRC(uNum);
    }


    /// <summary>
    /// 申请加入联盟
    /// </summary>
    static public void ApplyAllianceMsg(UInt32 uAllID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }


        if (Player.PlayerBase.muAllianceID != 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.InAlliance).mStrContent);
            return;
        }
        
        if (null == HomeData.GetBuildByType(BuildType.BUILD_ALLIANCE))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAllianceBuild).mStrContent);
            return;
        }

        // At most five pending applications are allowed: with five already listed, the sixth is
        // refused with the AllianceApplyFull tip.
        if(AllianceManager.GetApplyAlliance().Count >= 5)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceApplyFull).mStrContent);
            return;
        }


        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);


        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Apply, AllID = uAllID });
    }


    /// <summary>
    /// 聊天中申请联盟（通过玩家Guid）
    /// </summary>
    static public void ApplyAllianceByChatMsg(UInt32 uGUID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }


        if (Player.PlayerBase.muAllianceID != 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.InAlliance).mStrContent);
            return;
        }

        if (null == HomeData.GetBuildByType(BuildType.BUILD_ALLIANCE))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAllianceBuild).mStrContent);
            return;
        }
        

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);


        // Sends the target player's GUID instead of an alliance ID, so the alliance is identified
        // from that player.
        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_ApplyByChat, GUID = uGUID });
    }

    /// <summary>
    /// 取消申请加入联盟
    /// </summary>
    static public void CancelApplyAllianceMsg(UInt32 uAllID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        // Returns silently when the player is already in an alliance or has no pending application
        // to this alliance, so no tip and no wait overlay appear.
        if (Player.PlayerBase.muAllianceID != 0)
        {
            return;
        }

        if(!AllianceManager.GetApplyAlliance().ContainsKey(uAllID))
        {
            return;
        }

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Cancel_Apply, AllID = uAllID });
    }


    /// <summary>
    /// 添加成员
    /// </summary>
    static public void AddAllianceMemBerMsg(UInt32 uGUID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if(Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }


        AllianceMemberType type = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        // Only the two leader ranks may add members.
        if (type != AllianceMemberType.ALLIANCE_LEADER &&
            type != AllianceMemberType.ALLIANCE_LEADER_F)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderNot).mStrContent);
            return;
        }

        AllianceField res = Table<AllianceField>.GetField((int)AllianceManager.GetAllianceData().m_AllianceBaseData.GetAllianceLevel());
        // Capacity is checked against both the server's member count and the local member map. For
        // example, with mMaxCount 20, either a count of 20 or 20 map entries blocks the request.
        if (AllianceManager.GetAllianceData().m_AllianceBaseData.m_uAllianceCount >= res.mMaxCount ||
            AllianceManager.GetAllianceData().mMemberMap.Count >= res.mMaxCount)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceCountFull).mStrContent);
            return;
        }

       

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_AddMem, GUID = uGUID });
        muPlayerGUID = uGUID;
    }

    /// <summary>
    /// 发送群发邮件
    /// </summary>
    static public bool GroupMailMsg(string strContent)
    {
        // An empty or null text returns false without a tip. There is no membership check and no
        // wait overlay before sending.
        if(string.IsNullOrEmpty(strContent))
        {
            return false;
        }
        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_GroupMail, GroupMail = strContent });
        return true;
    }


    /// <summary>
    /// 删除成员
    /// </summary>
    static public bool DelAllianceMemberMsg(UInt32 uGUID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return false;
        }

        // Requires both a nonzero alliance ID and complete cached data. No rank is checked here
        // before the delete request is sent.
        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return false;
        }

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_DelMem, GUID = uGUID });
        muPlayerGUID = uGUID;

        return true;
    }


    /// <summary>
    /// 任命成员
    /// </summary>
    static public void AppointAllianceMemberMsg(UInt32 uGUID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

       

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Appoint, GUID = uGUID });
        muPlayerGUID = uGUID;
    }



    /// <summary>
    /// 盟主让位
    /// </summary>
    static public void LeaderAbdicate(UInt32 uGUID)
    {
        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }


        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }


        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);
        // The target GUID is stored before the message is sent, but within the same call, so the
        // order makes no difference to readers of muPlayerGUID.
        muPlayerGUID = uGUID;

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_AllianceAbdicate, GUID = uGUID });
    }


    /// <summary>
    /// 访问盟主
    /// </summary>
    static public void LeaderRecall(UInt32 uGUID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }


        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);
        muPlayerGUID = uGUID;

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Recall, GUID = uGUID });
    }

    /// <summary>
    /// 退出联盟
    /// </summary>
    static public void ExitAlliance()
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }


        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Exit });
    }



    /// <summary>
    /// 删除联盟
    /// </summary>
    static public void DelAlliance()
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        AllianceMemberType type = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        // Only ALLIANCE_LEADER may dissolve the alliance; ALLIANCE_LEADER_F is refused, unlike in
        // the add-member and notice checks.
        if (type != AllianceMemberType.ALLIANCE_LEADER)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderNot).mStrContent);
            return;
        }



        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Del });
    }


    /// <summary>
    /// 拒绝申请
    /// </summary>
    static public void RejectAdd(UInt32 uGUID)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        // A GUID that is not in the local application list returns silently, before the rank
        // check, so a non-leader sees no tip in that case.
        if (!AllianceManager.GetAllianceData().CheckPlayerInApply(uGUID))
        {
            return;
        }


        AllianceMemberType type = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        if (type != AllianceMemberType.ALLIANCE_LEADER &&
            type != AllianceMemberType.ALLIANCE_LEADER_F)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderNot).mStrContent);
            return;
        }

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Reject_Add, GUID = uGUID });
    }


    /// <summary>
    /// 捐赠联盟
    /// </summary>
    static public bool AllianceDonation(byte uType)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return false;
        }

        if (AllianceManager.GetAllianceData().IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return false;
        }

        uint uTime = Player.GetCurServerTime();
        // The stored parameter holds the day number of the last donation. If it equals today's day
        // number from server time, the request is refused with no tip. A stored 0 never blocks.
        int nBeginTime = Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TIME.mIndex, GameMD.MD_ALLIANCE_DONATION_TIME.mStart, GameMD.MD_ALLIANCE_DONATION_TIME.mLen);
        int uDayCount = GameTool.GetDayCount(uTime);
        if (nBeginTime != 0 && nBeginTime == uDayCount)
        {
            return false;
        }


        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

       
        // The same server time used for the day check is sent with the donation.
        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Donation, DonationType = uType, Time = uTime });
        return true;
    }


    /// <summary>
    /// 联盟升级
    /// </summary>
    static public void AllianceLevelUp()
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }

        AllianceData allianceData = AllianceManager.GetAllianceData();

        if (allianceData.IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return;
        }


        AllianceMemberType type = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        // Any rank except ALLIANCE_ERROR and ALLIANCE_MEMBER may request a level-up.
        if (type == AllianceMemberType.ALLIANCE_ERROR ||
            type == AllianceMemberType.ALLIANCE_MEMBER)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderNot).mStrContent);
            return;
        }

        AllianceField field = Table<AllianceField>.GetField((int)allianceData.m_AllianceBaseData.m_uAllianceLevel);
        // The point cost comes from the current level's row. For example, if level 3 needs 500
        // points and the alliance has 400, the tip is formatted with 500 and nothing is sent.
        if (field.mNeedPoint > allianceData.m_AllianceBaseData.m_uAlliancePoint)
        {
            CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllNeedPointLv).mStrContent, field.mNeedPoint));
            return;
        }

        // A level-up also needs a table row for the next level. Both the existence check and a
        // null result show the AllHideLv tip.
        if (!Table<AllianceField>.IsHaveField(allianceData.m_AllianceBaseData.m_uAllianceLevel + 1))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllHideLv).mStrContent);
            return;
        }

        AllianceField temp = Table<AllianceField>.GetField(allianceData.m_AllianceBaseData.m_uAllianceLevel + 1);

        if (temp == null)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllHideLv).mStrContent);
            return;
        }

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_LevelUp });
    }


    /// <summary>
    /// 设置公告
    /// </summary>
    static public bool AllianceTips(string szTips)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        // Notices must be shorter than 64 characters. They must not be empty or equal to the
        // table's default notice text, and they must pass the sensitive-word check. These text
        // checks run before the membership and rank checks.
        if (szTips.Length >= 64)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllTipsError).mStrContent);
            return false;
        }

        if (Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceTips).mStrContent == szTips ||
            string.IsNullOrEmpty(szTips))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllTipsErrorEx).mStrContent);
            return false;
        }

        if (!SensitiveStrHelp.CheckStr(szTips))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllTipsErrorEx).mStrContent);
            return false;
        }

        if (Player.PlayerBase.muAllianceID == 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return false;
        }

        AllianceData allianceData = AllianceManager.GetAllianceData();
        if (allianceData.IsHaveNull())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotAlliance).mStrContent);
            return false;
        }


        AllianceMemberType type = (AllianceMemberType)AllianceManager.GetAllianceData().mSelfMember.m_uType;
        if (type != AllianceMemberType.ALLIANCE_LEADER &&
            type != AllianceMemberType.ALLIANCE_LEADER_F)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderNot).mStrContent);
            return false;
        }

        // The notice is kept locally before the request is sent, whether or not the server accepts
        // it.
        mszTips = szTips;
        string szTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTip, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_Tips, AllTips = szTips });
        return true;
    }


    /// <summary>
    /// 领取联盟物品
    /// </summary>
    /// <param name="tab"></param>
    static public bool AllianceGiftBox(AllianceGiftBoxField tab)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        int nBuildLv = HomeData.GetBuildHighestLvByType((int)BuildType.BUILD_ALLIANCE);

        // Reads the one-bit claimed flag at this box's bit position. A value of 1 means the box
        // was already claimed, so the method returns false with no tip. GCAlliacneGiftBox sets
        // this same bit on success.
        if (Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex,
                                             (int)tab.m_uMDbyte,
                                             1
                                             ) == 1)
        {
            return false;
        }

        // The box's required building level is compared with the highest-level alliance building
        // at home.
        if (tab.m_uBuildLv > nBuildLv)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllBuildLvError).mStrContent);
            return false;
        }

        AllianceMemberBaseData memberData = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);

        // Points are read from the player's own entry in the cached member data, and that entry is
        // reduced on success.
        if (tab.m_nAlliancePoint > memberData.m_uPoint)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllPointError).mStrContent);
            return false;
        }

        if (!ItemOperate.CanAddItem((uint)tab.m_nItemID, 1))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.BagFull).mStrContent);
            return false;
        }


        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        // Only the table index is sent, cast to a byte.
        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliance_GiftBox, TabIndex = (byte)tab.mIndex });
        return true;
    }
    
    /// <summary>
    /// 根据name查找联盟
    /// </summary>
    /// <param name="szName"></param>
    static public void AllianceSearch(string szName)
    {
        if (ActivityOpenLogic.IsOpen((int)ActivityType.ACTIVITY_ALLBTA))
        {
        }

        // Uses the same 1 to 9 character rule as alliance creation, but with its own tip.
        if(szName.Length >= 10 || string.IsNullOrEmpty(szName))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNameErrorEx).mStrContent);
            return;
        }

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance() { Type = (byte)AllianceMsgType.CG_Alliacne_Search, AllName = szName });
    }


    /// <summary>
    /// Builds the CRC request for a player in an alliance: member entries from nBegin, the trends
    /// list, the pending application count, other alliances' leaders and base data, and the
    /// player's own alliance and member records. Every checksum is a plain sum of UInt32 values, so
    /// the server only sees whether the sums differ.
    /// </summary>
    static public void AllianceSelfCRC(byte uNum)
    {
        // A nonzero uNum is replaced by the current member count, or the method returns if the
        // cached data is incomplete. A zero uNum starts from the first entry.
        if (uNum > 0)
        {
            if (AllianceManager.GetAllianceData().IsHaveNull())
            {
                return;
            }
            else
            {
                uNum = (byte)AllianceManager.GetAllianceData().mMemberMap.Count;
            }

        }


        int nBegin = uNum;
        // For example, uNum 0 gives nBegin 0 and nEnd 14. Because the loops run while i < nEnd,
        // they add indices 0 to 13 when the list holds at least 14 entries.
        int nEnd = nBegin + 15 - 1;
        // A start of 99 or more does not send a request; it refreshes the member view of the open
        // alliance window with uNum and returns.
        if (nBegin < 0 || nBegin >= 99)
        {
            GameObject deal = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
            if (null != deal)
            {
                deal.GetComponent<AllianceUI>().RefreshUI(AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER, uNum);
            }

            return;
        }
        if (nEnd >= 100)
        {
            nEnd = 99;
        }


        UInt32 nMemberCRC = 0;
        AllianceData rAllianceData = AllianceManager.GetAllianceData();
        // With fewer than nEnd entries, the sum runs from nBegin to the end of the map. For
        // example, with 5 members and nBegin 0, it adds indices 0 to 4, and with nBegin past the
        // end it adds nothing and stays 0.
        if (rAllianceData.mMemberMap.Count >= nEnd)
        {
            for (int i = nBegin; i < nEnd; ++i)
            {
                nMemberCRC += rAllianceData.mMemberMap[i].GetCRC();
            }
        }
        else
        {
            for (int i = nBegin; i < rAllianceData.mMemberMap.Count; ++i)
            {
                nMemberCRC += rAllianceData.mMemberMap[i].GetCRC();
            }
        }



        UInt32 nTrendsCRC = 0;
        foreach (AllianceTrends rTrends in AllianceManager.GetAllianceData().mTrendsList)
        {
            // Incomplete trend entries are skipped. For each other entry, the GUID, type, count
            // and time are added into one running sum.
            if (rTrends.IsHaveNull())
            {
                continue;
            }

            nTrendsCRC += rTrends.m_GUID;
            nTrendsCRC += rTrends.m_uType;
            nTrendsCRC += (UInt32)(rTrends.m_nCount);
            nTrendsCRC += rTrends.m_uTime;
        }


        byte bApplyCount = 0;
        AllianceMemberType type = AllianceManager.GetAllianceData().GetAllianceAppoint(Player.PlayerBase.muGUID);
        // The application count is sent only for the two leader ranks; every other rank sends 0.
        if (type == AllianceMemberType.ALLIANCE_LEADER || type == AllianceMemberType.ALLIANCE_LEADER_F)
        {
            bApplyCount = (byte)AllianceManager.GetAllianceData().mApplyMap.Count;
        }


        UInt32 nBaseCRC = 0;

        if (nBegin < 0 || nBegin >= 99)
        {
            return;
        }


        if (nEnd >= 100)
        {
            nEnd = 99;
        }

        List<AllianceMemberBaseData> rLeader = AllianceManager.GetOtherAllianceLeader();
        List<AllianceBaseData> rBases = AllianceManager.GetOtherAllianceBaseData();

        // The leader and base lists are read at the same index i, so each leader checksum is
        // paired with the base data at its position. When either list is shorter than nEnd, each
        // list is summed on its own up to its own length.
        if (rLeader.Count >= nEnd && rBases.Count >= nEnd)
        {
            for (int i = nBegin; i < nEnd; i++)
            {
                nBaseCRC += rLeader[i].GetCRC();
                nBaseCRC += rBases[i].GetCRC();
            }
        }
        else
        {
            for (int i = nBegin; i < rLeader.Count; i++)
            {
                nBaseCRC += rLeader[i].GetCRC();
            }
            for (int i = nBegin; i < rBases.Count; i++)
            {
                nBaseCRC += rBases[i].GetCRC();
            }
        }



        UInt32 nSelfBaseCRC = rAllianceData.m_AllianceBaseData.GetCRC();
        UInt32 nSelfMemberCRC = rAllianceData.mSelfMember.GetCRC();

        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance()
        {
            Type = (byte)AllianceMsgType.CG_Alliance_CRC,
            TrendsCRC = nTrendsCRC,
            ApplyCount = bApplyCount,
            BaseCRC = nBaseCRC,
            MemberCRC = nMemberCRC,
            SelfBaseCRC = nSelfBaseCRC,
            SelfMemberCRC = nSelfMemberCRC,
            muNum = uNum
        });

        // The number sent is the one after the replacement above, not the value the caller passed
        // in.
        muNum = uNum;
        
    }

    /// <summary>
    /// 基础信息CRC
    /// </summary>
    /// <param name="uNum"></param>

    static public void AllianceBaseDataCRC(byte uNum)
    {

        
        // Pages hold 15 alliances. For example, uNum 2 gives nBegin 30 and nEnd 44, and when both
        // lists have 44 or more entries, indices 30 to 43 are summed.
        int nBegin = uNum * 15;
        int nEnd = nBegin + 15 - 1;
        // Since uNum is a byte, nBegin can reach 3825. Any page from 17 upward (17 × 15 = 255)
        // refreshes the base view of the alliance window and returns without sending.
        if (nBegin < 0 || nBegin >= byte.MaxValue)
        {
            GameObject deal = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
            if (null != deal)
            {
                deal.GetComponent<AllianceUI>().RefreshUI(AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_BASE,uNum);
            }

            return;
        }
        if (nEnd >= byte.MaxValue + 1)
        {
            nEnd = byte.MaxValue;
        }

        UInt32 nBaseCRC = 0;

        

        List<AllianceMemberBaseData> rLeader = AllianceManager.GetOtherAllianceLeader();
        List<AllianceBaseData> rBases = AllianceManager.GetOtherAllianceBaseData();

        // If either list is shorter than nEnd, each is summed from nBegin to its own length, so a
        // page past the end of both lists sends a checksum of 0.
        if (rLeader.Count >= nEnd && rBases.Count >= nEnd)
        {
            for (int i = nBegin; i < nEnd; i++)
            {
                nBaseCRC += rLeader[i].GetCRC();
                nBaseCRC += rBases[i].GetCRC();
            }
        }
        else
        {
            for (int i = nBegin; i < rLeader.Count; i++)
            {
                nBaseCRC += rLeader[i].GetCRC();
            }
            for (int i = nBegin; i < rBases.Count; i++)
            {
                nBaseCRC += rBases[i].GetCRC();
            }
        }



        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadAllianceData).mStrContent;
        WaitUpdate.ShowWaitUpdate(szTips, 0f);

        Player.SendMessage(new CGAlliance()
        {
            Type = (byte)AllianceMsgType.CG_Alliance_Base_CRC,
            BaseCRC = nBaseCRC,
            muNum = uNum
        });

        muNum = uNum;
    }

    /// <summary>
    /// A player with no alliance ID asks only for the other alliances' page checksum; a member
    /// sends the full self-alliance checksum set.
    /// </summary>
    static public void AllianceCRC(byte uNum)
    {
        if (Player.PlayerBase.muAllianceID == 0)
        {
            AllianceBaseDataCRC(uNum);
        }
        else
        {
            AllianceSelfCRC(uNum);
        }
    }


    /// <summary>
    /// Handles the server's gift box reply. On success it adds the item locally, sets the box's
    /// claimed bit so AllianceGiftBox refuses it next time, subtracts the box's point cost from the
    /// player's member entry, and fires the refresh events. Either way, it shows a success or
    /// failure tip.
    /// </summary>
    static public void GCAlliacneGiftBox(bool bSucc, int nIndex)
    {
        string szTip = string.Empty;
        if (bSucc)
        {
            szTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceGiftSucc).mStrContent;

            AllianceGiftBoxField tab = Table<AllianceGiftBoxField>.GetField(nIndex);
            ItemOperate.AddNewItem((uint)tab.m_nItemID, 1);

            Player.PlayerBase.SetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex, (int)tab.m_uMDbyte, 1, 1);

            // The subtraction is on an unsigned value, and the cost was compared with these points
            // in AllianceGiftBox before the request was sent.
            AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID).m_uPoint -= (uint)tab.m_nAlliancePoint;

            EventArgEx arg = new EventArgEx();
            arg.Add(nIndex);
            // OnAllianceGiftSucc carries the table index of the claimed box;
            // OnUpdateAllianceSprite carries no argument.
            EventMgr.FireEvent(EventEnum.OnAllianceGiftSucc, arg);

            EventMgr.FireEvent(EventEnum.OnUpdateAllianceSprite);
        }
        else
        {
            szTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceGiftFail).mStrContent;
        }

        CommonTip.PushMsg(szTip);
    }

    static public void GCAllianceCRCFail()
    {
        //清除local alliance 的数据，防止刷新数据之后，看到旧的数据
        AllianceManager.GetAllianceData().Clear();

        // With the alliance ID reset to 0, the next AllianceCRC call takes the path for a player
        // without an alliance until the ID is set again.
        Player.PlayerBase.muAllianceID = 0;
        UIMgr.GetInstence().ShowUI(PathConfig.AllianceUIPath);
    }

    /// <summary>
    /// A search result is treated as found only if it has a nonzero alliance ID and create time and
    /// complete leader data. The result is then inserted into, or replaces its entry in, the cached
    /// base list and the cached leader list, and the open alliance window is told about it.
    /// </summary>
    static public void GCAlliacneSearch(AllianceBaseData rData, AllianceMemberBaseData rMemberData)
    {
        if (rData.m_AllianceID != 0 && rData.m_uCreateTime != 0 && !rMemberData.IsHaveNull())
        {
            // The flag stays true when no entry with the same alliance ID was found, and then the
            // data is appended. A match is replaced in place at its index.
            bool bHaveData = true;
            List<AllianceBaseData> rBaseDataList
                = AllianceManager.GetOtherAllianceBaseData();

            for (int i = 0; i < rBaseDataList.Count; ++i)
            {
                if (rBaseDataList[i].m_AllianceID == rData.m_AllianceID)
                {
                    rBaseDataList[i] = rData;
                    bHaveData = false;
                    break;
                }
            }

            if (bHaveData)
            {
                rBaseDataList.Add(rData);
            }

            bHaveData = true;
            List<AllianceMemberBaseData> rMemberList = AllianceManager.GetOtherAllianceLeader();

            for (int i = 0; i < rMemberList.Count; ++i)
            {
                // Leader entries are matched by the leader's alliance ID against the searched
                // alliance's ID. A new entry is appended to the end of this list, just as the base
                // data was appended to its own list.
                if (rMemberList[i].m_AllianceID == rData.m_AllianceID)
                {
                    rMemberList[i] = rMemberData;
                    bHaveData = false;
                    break;
                }
            }

            if (bHaveData)
            {
                rMemberList.Add(rMemberData);
            }

            GameObject deal = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
            if (null != deal)
            {
                deal.GetComponent<AllianceUI>().AlliacneSearch(rData, rMemberData);
            }

        }
        else
        {
            // Any result that fails the validity check shows the NoThisAlliance tip and leaves the
            // caches and the window unchanged.
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NoThisAlliance).mStrContent);
        }
    }
}
