/*
 * Shows the alliance-battle reward list and the local player's own award total. Start wires the
 * buttons, grays the request button, builds one row per rank entry, then fills the headline and
 * award total; UpdateBars ends with UpdateBtns, which re-enables the request button only for a
 * TYPE_DEFREWARD result. Every value is read again from GetAllianceRankData.
 */
using UnityEngine;

public class FormationFightAwardUI : MonoBehaviour
{
    public GameObject CloseBtn;
    public GameObject RequestAwardBtn;
    public GameObject BarPrefab;
    public GameObject ListRoot;
    public UILabel    HeadLine;
    public UILabel    AwardNum;

    void  Start ()
    {
        UIEventListener.Get(CloseBtn).onClick = OnClose;
        UIEventListener.Get(RequestAwardBtn).onClick = OnRequestAward;

        ClearBtn();
        UpdateBars();
        UpdateAwardInfo();

        // A PanelLoader is added only if the prefab lacks one; its callback PanelReady does
        // nothing.
        if ( GetComponent<PanelLoader>() == null )
        {
            gameObject.AddComponent<PanelLoader>().onCallback = PanelReady;
        }
    }
    void  PanelReady ()
    {
    }

    void  ClearBtn ()
    {
        UIImageButton imgBtn = RequestAwardBtn.GetComponent<UIImageButton>();

        GameTool.SetImgGray(imgBtn.target, true);
        // Disabling the collider stops clicks as well as graying the image.
        imgBtn.collider.enabled = false;
    }

    void  UpdateBars ()
    {
        AlnBatBaseRankMsg rankMsg = AllianceBattleDataBase.Instance.GetAllianceRankData();
        // Rows are built for the first m_uCount entries; the row at m_uInIndex is drawn as the
        // local player's.
        for ( int i = 0; i < rankMsg.m_uCount; i++ )
        {
            AlnBatBaseRank rank = rankMsg.m_AlnBatBaseRank[i];
            GameObject newObj = NGUITools.AddChild(ListRoot, BarPrefab);
            newObj.name = rank.m_uPoint.ToString() + "PlayerDataBar";
            FormationFightAwardBar bar = newObj.GetComponent<FormationFightAwardBar>();
            bar.SetBarData(rank.m_CaptainName.m_szName, (int)rank.m_uPoint, GetWinAward(rank.m_uPoint).ToString(), i == rankMsg.m_uInIndex);
        }

        // Scroll to the top and let UITable lay out the new rows.
        ListRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        ListRoot.GetComponent<UITable>().repositionNow = true;

        UpdateBtns();
    }

    int GetWinAward(int nPoint)
    {
        // Award is points times the first money value of reward row 1, plus row 2's first money
        // value on a DEFREWARD or ATTREWARD result; for example 5 points, 10 and 100 give 150.
        AllianceBattleRewardField tRewardField = Table<AllianceBattleRewardField>.GetField(1);
        AllianceBattleRewardField tRewardField1 = Table<AllianceBattleRewardField>.GetField(2);
        int nWinCrys = nPoint * tRewardField.m_Money[0];
        AlnBatBaseRankMsg msg = AllianceBattleDataBase.Instance.GetAllianceRankData();
        AlnResType tResType = (AlnResType)msg.m_nRes;
        if (tResType == AlnResType.TYPE_DEFREWARD || AlnResType.TYPE_ATTREWARD == tResType )
        {
             nWinCrys += tRewardField1.m_Money[0];
        }

        return nWinCrys;
    }

    void  UpdateAwardInfo ()
    {
        AlnBatBaseRankMsg rankMsg = AllianceBattleDataBase.Instance.GetAllianceRankData();
       
        AlnResType tResType = (AlnResType)rankMsg.m_nRes;
        int nStarID = AllianceBattleDataBase.Instance.CurrentAllianceStarID();

        // The headline is set only for a reward result with a current star above 0; otherwise it
        // keeps its prefab text.
        if (tResType == AlnResType.TYPE_DEFREWARD || AlnResType.TYPE_ATTREWARD == tResType)
        {
            if (nStarID > 0)
            {
                string str = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AttSucess);
                MapDeployField tStarField = Table<MapDeployField>.GetField(nStarID);
                string newstr = string.Format(str, tStarField.DeployName);
                HeadLine.text = newstr;
            }
        }
        
        byte nIndex = rankMsg.m_uInIndex;
        // An index past m_uCount, or byte.MaxValue, leaves AwardNum unchanged.
        if (nIndex >= rankMsg.m_uCount || nIndex == byte.MaxValue)
        {
            return;
        }

		uint totalWinCrys = 0;
		AlnBatBaseRank rank = rankMsg.m_AlnBatBaseRank[nIndex];
		AllianceBattleRewardField tRewardField = Table<AllianceBattleRewardField>.GetField(1);
		// Same formula as GetWinAward, applied to the player's own rank entry and stored unsigned.
		totalWinCrys += (uint)(rank.m_uPoint * tRewardField.m_Money[0]);

        
		if (tResType == AlnResType.TYPE_DEFREWARD || AlnResType.TYPE_ATTREWARD == tResType)
		{
			AllianceBattleRewardField tRewardField1 = Table<AllianceBattleRewardField>.GetField(2);
			totalWinCrys += (uint)tRewardField1.m_Money[0];
		}

        AwardNum.text = totalWinCrys.ToString();
    }

    void  UpdateBtns ()
    {
        AlnBatBaseRankMsg rankMsg = AllianceBattleDataBase.Instance.GetAllianceRankData();
        AlnResType tResType = (AlnResType)rankMsg.m_nRes;

        // Only TYPE_DEFREWARD enables the request button; ATTREWARD still adds the bonus to the
        // shown amounts but leaves it gray.
        if (tResType == AlnResType.TYPE_DEFREWARD)
        {
             UIImageButton btn = RequestAwardBtn.GetComponent<UIImageButton>();
            
            GameTool.SetImgGray(btn.target, false);
            btn.collider.enabled = true;
        }
        else
        {
             UIImageButton btn = RequestAwardBtn.GetComponent<UIImageButton>();
            
            GameTool.SetImgGray(btn.target, true);
            btn.collider.enabled = false;
        }
    }

    void  OnClose ( GameObject go )
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationFightAwardUI);
    }

    void  OnRequestAward ( GameObject go )
    {
        AllianceBattleMgr.Instance.RequestAward();

        UIImageButton btn = RequestAwardBtn.GetComponent<UIImageButton>();
        
        // Gray the button right after requesting so it cannot be pressed again while this panel
        // stays open.
        GameTool.SetImgGray(btn.target, true);
        btn.collider.enabled = false;
    }
}
