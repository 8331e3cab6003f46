/*
 * Shows today's point goal as a progress bar and a counter, lays out the four rewards from row 1
 * of the point-reward table, and lets the player claim them once current points reach the
 * configured threshold. Init refreshes the text every time but builds the reward items only once.
 * The bar fill waits until the first Update after Init, through bUpdate. Claiming grants each
 * reward, sets the archive's claimed flag, tells the server and refreshes the button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EveryDayLottery_PointRewardUI : MonoBehaviour
{
    public GameObject       mItem       = null;
    public GameObject       mItemEx     = null;
    public GameObject       mRewardBtn  = null;
    public UILabel          mBtnLable   = null;
    public UILabel          mTipsLabel  = null;
    public UISprite         mBarSprite  = null;
    public UILabel          mPointLable = null;
    public GameObject       mTipsBtn    = null;
    public float            mItemW      = 0.0f;
    public float            mItemH      = 0.0f;
    public float            mDis        = 0.0f;
    
    public int              ExplainID   = 1;
    
    private List<GameObject> mObjList   = new List<GameObject>();
    private bool            bUpdate     = true;     // 解决 EveryDayLottery_LotteryUI 在 OnCheckDay 后调用 日抽界面 Init 之前即会调用 OnCheckDay()而导致mBarSprite 被创建之前调用，以至于这里空引用 所以作此处理

    void Start()
    {
        UIEventListener.Get(mRewardBtn).onClick  = OnClickmReward;
        UIEventListener.Get(mTipsBtn).onClick    = OnClickTips;
    }

    void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnCheckDay, OnCheckDay);
    }

    void OnDisable()
    {
         EventMgr.UnRegisterEvent(EventEnum.OnCheckDay, OnCheckDay);
    }

    void OnCheckDay(EventArgEx arg)
    {
        bUpdate = false;
        // On a day change the counter and button state are refreshed from the archive.
        UpdateInfo();
    }

    /// <summary>
    /// Fills the bar once, on the frame after Init, and then waits for the next Init.
    /// </summary>
    void Update()
    {
        if(bUpdate)
        {
            UpdateBar();
            bUpdate = false;
        }
    }

    void OnClickTips(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }
    void OnClickmReward(GameObject obj)
    {
        // Refused without a message when the reward is already claimed (flag 1) or current points
        // are below the configured threshold; only a closed activity shows a message.
        if(Player.PlayerBase.m_EverydayLotteryArchive.GetPointReward() == 1)
        {
            return;
        }
        if(Table<GameConfigField>.GetField((int)GameConfigKeys.EveryDayLotteryPoint).mValue > Player.PlayerBase.m_EverydayLotteryArchive.GetCurPoint())
        {
            return;
        }
        uint curTime = Player.GetCurServerTime();
        if(EDLMananger.IsOpen(FunOpenDateField.FunType.eEDLottery, curTime) == false)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            return;
        }
        EveryDayLotteryPointRewardField field = Table<EveryDayLotteryPointRewardField>.GetField(1);
        // The reward row holds four slots, and a slot is skipped unless both its ID and count are
        // positive. Type 0 adds troops, type 1 adds items or shows a pack-full notice, and type 2
        // adds equipment one piece at a time until a piece does not fit.
        for(int i=0;i<4;i++)
        {
            if(field.m_RewardID[i] >0 && field.m_RewardCount[i] >0)
            {
                if(field.m_RewardType[i] == 0)
                {
                    TroopInterface.AddPlayerTroops((uint)field.m_RewardID[i], (uint)field.m_RewardCount[i]);
                }
                else if(field.m_RewardType[i] == 1)
                {
                    if(ItemOperate.CanAddItem((uint)field.m_RewardID[i],(uint)field.m_RewardCount[i]) == false)
                    {
                        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));
                    }
                    else
                    {
                        ItemOperate.AddNewItem((uint)field.m_RewardID[i],(uint)field.m_RewardCount[i]);
                    }
                }
                else if(field.m_RewardType[i] == 2)
                {
                    for(int j=0;j<field.m_RewardCount[i];j++)
                    {
                        if(ItemOperate.CanAddEquip((uint)field.m_RewardID[i]) == false)
                        {
                            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));
                            break;
                        }
                        else
                        {
                            ItemOperate.AddNewEquip((uint)field.m_RewardID[i]);
                        }
                    }
                }
            }
        }
        // The claimed flag is set after granting; Type 2 identifies a point-reward claim to the
        // server.
        Player.PlayerBase.m_EverydayLotteryArchive.SetPointReward(1);
        CGEveryDayLottery SignMessage = new CGEveryDayLottery();
        SignMessage.Type  = 2;
        SignMessage.Times = Player.GetCurServerTime();
        Player.SendMessage(SignMessage);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EDL_POINTREWARD);

        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.VitalityAwardGetSucess));

        UpdateInfo();
    }

    public void Init()
    {
        // Re-arms the deferred bar fill on every Init.
        bUpdate = true;
        UpdateInfo();
        // Reward items are built on the first Init only.
        if(mObjList.Count > 0)
        {
            return;
        }
        mTipsLabel.text = StrDicField.GetStr(STRDIC_TYPE.EvDayLoryClear);
        EveryDayLotteryPointRewardField field = Table<EveryDayLotteryPointRewardField>.GetField(1);
        Vector3 v3 = mItem.transform.localPosition;
        // A 2x2 grid from the template: item 1 to its right, item 2 below it, item 3 below and to
        // the right. With mItemW 80, mItemH 60 and mDis 10, the offsets are (90,0), (0,-70) and
        // (90,-70).
        for(int i = 0; i < 4; i++)
        {
            GameObject obj = null;
            // Troop rewards use the mItem prefab; all other types use mItemEx.
            if(field.m_RewardType[i] == 0)
            {
                obj = NGUITools.AddChild(gameObject, mItem);
            }
            else
            {
                obj = NGUITools.AddChild(gameObject, mItemEx);
            }
            obj.SetActive(true);
            mObjList.Add(obj);
            if(i == 0)
            {
                obj.transform.localPosition = v3;
            }
            else if(i == 1)
            {
                float x = v3.x + mItemW + mDis;
                obj.transform.localPosition = new Vector3(x, v3.y, v3.z);
            }
            else if(i == 2)
            {
                float y = v3.y - (mItemH + mDis);
                obj.transform.localPosition = new Vector3(v3.x, y, v3.z);
            }
            else if(i == 3)
            {
                float y = v3.y - (mItemH + mDis);
                float x = v3.x + mItemW + mDis;
                obj.transform.localPosition = new Vector3(x, y, v3.z);
            }
            mObjList[i].GetComponent<EveryDayLottery_PntRadItemUI>().Init(field.m_RewardType[i], field.m_RewardID[i], field.m_RewardCount[i]);
        }
        // Signals the parent panel. This object must be a direct child of an object carrying
        // EveryDayLotteryMainUI.
        gameObject.transform.parent.GetComponent<EveryDayLotteryMainUI>().AddPanelLoader();
    }

    void UpdateBar()
    {
        uint nMaxPoint = Table<GameConfigField>.GetField((int)GameConfigKeys.EveryDayLotteryPoint).mValue;
        // The fill is current points over the threshold; for example, 150 of 300 gives 0.5.
        mBarSprite.fillAmount = (float)Player.PlayerBase.m_EverydayLotteryArchive.GetCurPoint()/(float)nMaxPoint;
    }

    void UpdateInfo()
    {
        uint nMaxPoint = Table<GameConfigField>.GetField((int)GameConfigKeys.EveryDayLotteryPoint).mValue;
        mPointLable.text = Player.PlayerBase.m_EverydayLotteryArchive.GetCurPoint()+"/"+nMaxPoint;

        // The button is active only while the reward is unclaimed and current points reach the
        // threshold. Once claimed, it shows the claimed text and stays disabled.
        bool bEnable = (Player.PlayerBase.m_EverydayLotteryArchive.GetPointReward() == 0);
        if(bEnable == true)                   //未领
        {
            mBtnLable.text = StrDicField.GetStr(STRDIC_TYPE.Reward);
            bEnable = (Player.PlayerBase.m_EverydayLotteryArchive.GetCurPoint() >= nMaxPoint);
        }
        else
        {
            mBtnLable.text = StrDicField.GetStr(STRDIC_TYPE.UnReward);
        }
        mRewardBtn.GetComponent<UIImageButton>().Enable(bEnable);
        GameTool.SetImgGray(mRewardBtn.GetComponent<UIImageButton>().target, !bEnable);
    }
}
