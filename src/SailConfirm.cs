/*
 * Runs the sail-confirmation dialog for the clicked target. Each enable takes the target ID from
 * SpaceFlight or NavigateMap, depending on the scene. It fills the title, the description and a
 * travel time refreshed every second, sets the action label and whether transmit is offered, and
 * lists the required tools for open stars. ConfirmSail sails through the same scene-dependent
 * source, and Transmit spends a transmit count or submits a token exchange. Both then close
 * through UIMgr, while Hide stops the timer directly.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 太空船航行到的目标的情况。会消耗体力。
/// </summary>
public class SailConfirm : MonoBehaviour
{
    public GameObject mComfirmBtn;	// 确认按钮
    public UILabel mTitle;	// 目标位置

    public UILabel mTime;	// 消耗多长时间
    public UILabel mInfo;	// 目标的信息

    public GameObject transmitBtn; // 传送航行(传送)按钮

    public UILabel searchLabel;			// 开始探索

    public Transform centerPos;

    // 开始开采需条件
    public List<UISprite> uiConditionTool = new List<UISprite>();
    public List<UILabel> uiConditionCount = new List<UILabel>();

    // DeployID
    private uint mTargetID;

    #region MonoBehaviour API

    // Use this for initialization
    void OnEnable()
    {
        // Reading ClickedID on every enable means a reopened dialog shows the target clicked last.
        if (SpaceFlight.IsSpaceScene)
            mTargetID = SpaceFlight.ClickedID;
        else
            mTargetID = NavigateMap.ClickedID;

        // ShowRsCondition runs afterwards for every target except ID 1.
        ShowStarInfo(mTargetID);

        // 挖矿需要的条件
        if (mTargetID != 1)
            ShowRsCondition(mTargetID);
    }

    void OnDisable()
    {
    }

    void Start()
    {
    }
    #endregion

    public void ShowStarInfo(uint id)
    {
        MapDeployField iField = Table<MapDeployField>.GetField(id);
        if (null != iField)
        {
            mTitle.text = iField.DeployName;
            int needTime = SpaceFlight.CalcToTargetTime((int)id);
            mTime.text = GameTool.GetStrTimeBySecond(needTime);
            mInfo.text = iField.DeployDes;

			if (null != this.gameObject)
			{
				if (!gameObject.activeSelf)
				{
					gameObject.SetActive(true);
				}

				// The time label keeps refreshing every second until Hide calls CancelInvoke.
				InvokeRepeating("UpdateArriveTime", 0f, 1f);
			}

            // 传送按钮 和 开始探索的  前提条件不同..
            if (iField.DeployType == 3) // 传送
            {
                // Types 3, 4 and 5 and already-open stars offer transmit, each with its own label.
                // An unopened star offers sailing only, and its confirm button moves to centerPos.
                transmitBtn.SetActive(true);
                searchLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BaseDialogHomeTitle).mStrContent;
            }
            else if (iField.DeployType == 4 || iField.DeployType == 5)
            {
                searchLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BaseDialogEntranceTitle).mStrContent;
                transmitBtn.SetActive(true);
            }
            else if (PlayerInterface.IsStarOpen(id))
            {
                searchLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BaseDialogResearchTitle).mStrContent;
                transmitBtn.SetActive(true);
            }
            else
            {
                searchLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BaseDialogSearchTitle).mStrContent;
                transmitBtn.SetActive(false);
                mComfirmBtn.transform.position = centerPos.position;
            }
            (gameObject.GetComponent<UIPanel>()).enabled = true;
        }
        else
        {
            Debug.LogError("{SailConfirm}.{ShowStarInfo}.{部署表格中不存在ID:" + id + "}");
        }
    }

    /// <summary>
    /// 显示探索需求条件
    /// </summary>
    /// <param name="nTarget"></param>
    private void ShowRsCondition(uint nTarget)
    {
        // Unopened stars only enable the panel. Open stars list tools, up to as many as both UI
        // lists can hold.
        bool bOpen = PlayerInterface.IsStarOpen(nTarget);

        // 没开启 - 航行考察流程  // 已经开启了- 挖矿流程(只需提示没有必要的挖矿工具)
        if (!bOpen)
        {
            (gameObject.GetComponent<UIPanel>()).enabled = true;
            return;
        }

        int nIndex = 0;
        // 挖矿条件显示Tools
        StarReSearchField sfield = Table<StarReSearchField>.GetField(nTarget);
        foreach (KeyValuePair<uint, uint> pair in sfield.mResearchTool)
        {
            if (nIndex >= uiConditionTool.Count || nIndex >= uiConditionCount.Count)
                break;

            uint nToolID = pair.Key;
            uint nToolCount = pair.Value;

            // Entries with ID uint.MaxValue or count 0 are skipped without using a slot, so the
            // filled slots stay contiguous.
            if (nToolID == uint.MaxValue || nToolCount == 0)
                continue;

            // Add Tool By ID
            ItemField iItem = Table<ItemField>.GetField(nToolID);
            if (null == iItem)
            {
                Debug.LogError("Star Research Need Tool, No Exist In Item Table, ID=" + nToolID);
                continue;
            }
            uiConditionTool[nIndex].gameObject.SetActive(true);
            uiConditionTool[nIndex].gameObject.AddComponent<SpriteLoader>();
            // The icon comes from a SpriteLoader given the item's atlas and image names.
            uiConditionTool[nIndex].gameObject.GetComponent<SpriteLoader>().atlasPath = iItem.mItemAltasName;
            uiConditionTool[nIndex].gameObject.GetComponent<SpriteLoader>().spriteName = iItem.mImageName;
            uiConditionTool[nIndex].gameObject.SetActive(true);

            // Add Tool Count By ID
            if (nToolCount > 1)
            {
                // A count label appears only above one; a single tool shows its icon alone, while
                // 3 of a tool shows "3".
                uiConditionCount[nIndex].gameObject.SetActive(true);
                uiConditionCount[nIndex].text = string.Empty + nToolCount;
            }
            nIndex++;
        }

        // A PanelLoader is added at most once per object, and only on the open-star path.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    public void ConfirmSail()
    {
		if (SpaceFlight.IsSpaceScene)
		{
			SpaceFlight.SailConfirm();
		}
		else
		{
			NavigateMap.SailConfirm();
		}
        Close();
    }

    public void Transmit()
    {
		// A stored transmit count is spent locally before OnTransmitStart fires. With none left,
		// the token price of one count is compared with the player's tokens.
		uint uTotal = Player.PlayerBase.GetCurrencyCount(CurrencyType.TRANSMITCOUNT);
		if (uTotal > 0)
		{
            Player.PlayerBase.ReduceCurrency(CurrencyType.TRANSMITCOUNT, 1);

            EventMgr.FireEvent(EventEnum.OnTransmitStart);
        }
		else
		{
		    int nTotalCost = CurrencyExProxy.GetCurrencyExCount((uint)CurrencyType.TOKEN, 1);
			uint uNum = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
            if (uNum < nTotalCost)
			{
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenEmptyRefuseTransmit).mStrContent);

				// Too few tokens shows a tip and returns before Close, so the dialog stays open.
				return;
			}

			// The exchange command asks for one transmit count; on this path the method does not
			// fire OnTransmitStart itself.
			TransmitCurrencyCmd cmd = new TransmitCurrencyCmd();
			cmd.AddCost(CurrencyType.TRANSMITCOUNT, 1);

			CurrencyExProxy.UseCurrency(cmd);
		}

        Close();
    }

    public void Close()
    {
        mTargetID = 0;
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_BaseDlg);
    }

    public void Hide()
    {
        // Stops the per-second time refresh started in ShowStarInfo.
        CancelInvoke();
        gameObject.SetActive(false);
    }

    void UpdateArriveTime()
    {
        int needTime = SpaceFlight.CalcToTargetTime((int)mTargetID);
        mTime.text = GameTool.GetStrTimeBySecond(needTime);
    }
}
