/*
 * Handles the appoint button. It finds which commander to deploy, either from the sibling recruit
 * slot or from the commander main UI, and replaces the currently deployed commander both locally
 * and on the server. It then rebuilds the team layout for that commander from values saved in
 * PlayerPrefs and sends it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// 指挥官任命;
/// </summary>
public class CommanderAppoint : MonoBehaviour
{
    public enum OpType
    {
        Recruit_Appoint = 0,// 招募界面任命;
        BaseAttr_Appoint = 1, // 基础属性任命;
    }

    public OpType Type = OpType.Recruit_Appoint;


    void OnClick()
    {
        Int64 uGUID = 0;
        // 判断是否是招募界面任命;
        if(Type == OpType.Recruit_Appoint)
        {
            // In the recruit list this button sits under the slot's parent, so the slot is
            // searched for among that object's children.
            GameObject go = transform.parent.gameObject;

            if (null == go)
            {
                return;
            }

            ComRecruitSlot slot = go.GetComponentInChildren<ComRecruitSlot>();

            if (null == slot)
            {
                return;
            }
            uGUID = slot.CommanderGUID;
        }
        else if(Type == OpType.BaseAttr_Appoint)
        {
            uGUID = CommanderMainUI.GetCommanderGUID();
        }

       
        // A GUID of zero or below stops here; this includes the starting 0 left when Type matches
        // neither branch.
        if(uGUID <= 0)
        {
            return;
        }

        CommanderArchive commander = CommanderOpeater.GetCommanderByGUID(uGUID);
        
        if(commander == null)
        {
            return;
        }

        if(commander.mParam == 1)
        {
            // 该指挥官已在出战位置;
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CommanderAlreadyAppoint).mStrContent);
            return;
        }

        // The previously deployed commander is undeployed first. The new one is then deployed and
        // recorded in Player.CurCommanderGUID before the request is sent.
        if(Player.CurCommanderGUID != 0)
        {
            CommanderOpeater.UnDeployCommander(Player.CurCommanderGUID);
        }


        CommanderOpeater.DeployCommander(uGUID);
        Player.CurCommanderGUID = uGUID;
        Player.SendMessage(new CSReqOperateCommander() { OpType = (byte)CSReqOperateCommander.OP_COMMANDER.OP_DeployCommander, CommnaderGUID = uGUID }, Player.GameSession);
        
        
        if(Type == OpType.Recruit_Appoint)
        {
            ComRecruitMainUI.FlushButton();
        }
        else if(Type == OpType.BaseAttr_Appoint)
        {
            // 基础界面;
        }
        // Sets the effect-recalculation flag before recomputing the main ship speed.
        ShipOperate.mIsCalcEffect = true;
        ShipOperate.UpdateMainShipSpeed();

        SendTeamData(uGUID);
        BattleManager.NeedFly = false;
    }

    private void SendTeamData(Int64 uGUID)
    {
        // Positions are saved per commander GUID. A missing key reads as 0, so the main ship then
        // takes slot 0.
        int tempMainShipPos = PlayerPrefs.GetInt("MainShipPos" + uGUID.ToString());
        uint[] tempTroops = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        for (int i = 0; i < tempTroops.Length; i++)
        {
            if (i == tempMainShipPos)
            {
                tempTroops[i] = (uint)(Player.MainShipTabID);
            }
            else
            {
                // Slots with no saved troop id above zero get uint.MaxValue instead.
                int troopid = PlayerPrefs.GetInt("BattleTroops" + i + uGUID.ToString());
                if (troopid > 0)
                    tempTroops[i] = (uint)(troopid);
                else tempTroops[i] = uint.MaxValue;
            }
        }
        // Counts how many slots use each troop id. Once an id is used more times than
        // TroopInterface.GetTroopCount reports, later slots with it are reset to uint.MaxValue.
        // For example, with 2 available and id 7 in three slots, the third becomes uint.MaxValue.
        IDictionary<uint, int> checkTroops = new Dictionary<uint, int>();
        for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM; i++)
        {
            if (i == tempMainShipPos)
                continue;
            uint tabid = tempTroops[i];
            if (Validatable.IsValid(tabid)) // 是否有效;
            {
                if (checkTroops.ContainsKey(tabid))
                    checkTroops[tabid]++;
                else
                    checkTroops.Add(tabid, 1);
                if (checkTroops[tabid] > TroopInterface.GetTroopCount(tabid))
                    tempTroops[i] = uint.MaxValue;
            }
        }
        // The local team copy is given the same values as the message sent below.
        Player.Team.mMainShipIndex = (byte)tempMainShipPos;
        Player.Team.mMainShipGUID.Value = Player.MainShipGuid.Value;
        Player.Team.Troop = tempTroops;
        Player.SendMessage(new CGTeamData()
        {
            MainShipGUID = Player.MainShipGuid,
            MainShipPos = (byte)tempMainShipPos,
            Troops = tempTroops
        }, Player.GameSession);
    }
    
}
