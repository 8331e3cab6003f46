/*
 * One row of the lottery rank reward list. It shows up to four reward slots for a rank bracket and
 * a claim button that only a player holding a rank in that bracket can use. A click sends a claim
 * request and records the tab and rank in EDLMananger. The reply arrives as an OnEDLMsg event, and
 * only the row whose tab matches the recorded one switches to the claimed flag. Rank data comes
 * from EDLMananger.m_RankData, indexed by rank minus one.
 */
using UnityEngine;
using System.Collections.Generic;

public class LEDRankRewardItemUI : MonoBehaviour
{
    public GameObject item1;
    public GameObject item2;
    public GameObject item3;
    public GameObject item4;
    public UILabel mRankLable;
    public GameObject mBtn;
    public GameObject mFlag;
    /// <summary>
    /// One highlight sprite per tab; Init shows entry mTabId - 1, so tab IDs run from 1 to the
    /// array length.
    /// </summary>
    public GameObject[] mSprite =new GameObject[5];
    int mTabId = -1;
    int mRank = -1;
    void Start()
    {
        UIEventListener.Get(mBtn).onClick = OnClickBtn;
        EventMgr.RegisterEvent(EventEnum.OnEDLMsg, OnEDLMsg);
    }
    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnEDLMsg, OnEDLMsg);
    }
    void OnEDLMsg(EventArgEx arg)
    {
        byte Type = arg.Get<byte>(0);
        // Only the rank reward and reward mail replies mark a claim as done; any other lottery message is ignored.
        if (Type != (byte)CGEveryDayLottery.CGType.GC_EDL_RANK_REWARD_SUCC && Type != (byte)CGEveryDayLottery.CGType.GC_EDL_RANK_REWARDMAIL_SUCC)
        {
            return;
        }
        // Every row listens for the same event, so the tab saved on click singles out the row that
        // sent the claim.
        if(mTabId != EDLMananger.mTabId)
        {
            return;
        }
        mBtn.SetActive(false);
        mFlag.SetActive(true);
    }
    void OnClickBtn(GameObject obj)
    {
		// The collider is turned off after a send, so repeat clicks are ignored until Init enables
		// it again.
		if (!obj.collider.enabled) 
		{
      	    return;
        }

        uint currentTime = Player.GetCurServerTime();
        if (!EDLMananger.IsOpen(FunOpenDateField.FunType.eEDLRank, currentTime))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
            return;

        }

		obj.collider.enabled = false;

        //等待服务器检验状态
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0,false, WaitUpdateType.Normal);
        
        CGEveryDayLottery message = new CGEveryDayLottery();
        message.Type = (byte)CGEveryDayLottery.CGType.CG_EDL_RANK_REWARD;
        message.TabID = mTabId;
        message.Times = currentTime;
        Player.SendMessage(message);
        // Saved so that OnEDLMsg can match this row; the rank is stored alongside it.
        EDLMananger.mTabId = mTabId;
        EDLMananger.mRank = mRank;
    }

    public void Init(EveryDayLotteryRankRewardField pTab)
    {
        mTabId = pTab.m_ID;
        for (int i=0;i<mSprite.Length;i++)
        {
            mSprite[i].SetActive(false);
        }
        mSprite[mTabId - 1].SetActive(true);
        int index = 0;
        List<GameObject> itemlist = new List<GameObject>();
        itemlist.Add(item1);
        itemlist.Add(item2);
        itemlist.Add(item3);
        itemlist.Add(item4);

        string name = string.Empty;
        string imagename = string.Empty;
        // Fills slots in order: up to two currencies, then two items, then two equipment entries.
        // Entries with no type or ID or a non-positive count are skipped, and filling stops once
        // all four slots are used.
        for (int i = 0; i < 2; ++i)
        {
            if (index >= itemlist.Count)
                break;
            if (pTab.m_nCurrencyType[i] < 0 || pTab.m_nCurrencyCount[i] <= 0)
                continue;

            name = CurrencyField.GetMoneyIconAssetPath(false, pTab.m_nCurrencyType[i]);
            imagename = CurrencyField.GetMoneyIconImgName(false, pTab.m_nCurrencyType[i]);
            // The 0, 1 and 2 passed as type pick the currency, item or equipment tooltip in
            // LEDRankRewardItemUIEx.
            itemlist[index++].GetComponent<LEDRankRewardItemUIEx>().Init(name, imagename, 0, pTab.m_nCurrencyType[i], pTab.m_nCurrencyCount[i]);
        }
        for (int i = 0; i < 2; ++i)
        {
            if (index >= itemlist.Count)
                break;
            if (pTab.m_nItemID[i] <= 0 || pTab.m_nItemCount[i] <= 0)
                continue;
            ItemField info = Table<ItemField>.GetField(pTab.m_nItemID[i]);
            name = info.mItemAltasName;
            imagename = info.mImageName;
            itemlist[index++].GetComponent<LEDRankRewardItemUIEx>().Init(name, imagename, 1, pTab.m_nItemID[i], pTab.m_nItemCount[i]);
        }
        for (int i = 0; i < 2; ++i)
        {
            if (index >= itemlist.Count)
                break;
            if (pTab.m_nEquipID[i] <= 0 || pTab.m_nEquipCount[i] <= 0)
                continue;
            EquipField info = Table<EquipField>.GetField(pTab.m_nEquipID[i]);
            name = info.mEquipAltasName;
            imagename = info.mImageName;
            itemlist[index++].GetComponent<LEDRankRewardItemUIEx>().Init(name, imagename, 2, pTab.m_nEquipID[i], pTab.m_nEquipCount[i]);
        }

        mFlag.SetActive(false);
        // The button starts disabled and grey; it is enabled below only when the activity is open
        // and the player is found in this bracket.
        mBtn.GetComponent<BoxCollider>().enabled = false;
        GameTool.SetImgGray(mBtn.GetComponent<UIImageButton>().target, true);
        string str = mTabId.ToString();
        List<int> rankIDList = new List<int>();
        // Tabs 1 to 3 cover one rank each, tab 4 covers ranks 4 to 7, and any other tab covers 8
        // to 10.
        if (mTabId >= 1 && mTabId <= 3)
        {
            rankIDList.Add(mTabId);
        }
        else if (mTabId == 4)
        {
            str = "4-7";
            for (int i = 4; i <= 7; ++i)
                rankIDList.Add(i);
        }
        else
        {
            str = "8-10";
            for (int i = 8; i <= 10; ++i)
                rankIDList.Add(i);
        }
        mRankLable.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.Rank), str);

        if (!EDLMananger.IsOpen(FunOpenDateField.FunType.eEDLRank, Player.GetCurServerTime()))
        {
            return;
        }


        foreach (int rankID in rankIDList)
        {
            // With tab 4 and the player at rank 6, this matches m_RankData[5], so mRank becomes 6.
            if (EDLMananger.m_RankData[rankID - 1].GetGUID() == Player.PlayerBase.muGUID)
            {
                mRank = rankID;
                // A granted reward or a sent reward mail both count as claimed, so the flag
                // replaces the button.
                if (EDLMananger.m_RankData[rankID - 1].GetReward() == 1 || EDLMananger.m_RankData[rankID - 1].GetSendMail() == 1)
                {
                    mBtn.SetActive(false);
                    mFlag.SetActive(true);
                }

                mBtn.GetComponent<BoxCollider>().enabled = true;
                GameTool.SetImgGray(mBtn.GetComponent<UIImageButton>().target, false);
                break;
            }
        }

    }
}
