/*
 * Drives the stage-target sail dialog. Each enable takes the clicked ID from SpaceFlight or
 * NavigateMap by scene and binds the close, transmit and sail buttons through UIEventListener. It
 * then fills the title, the description and a travel time refreshed every second. Sailing and
 * transmitting follow the same rules as SailConfirm but close through the stage dialog path.
 */
using UnityEngine;

/// <summary>
/// 太空船航行到的目标的情况。
/// </summary>
public class SailConfirmToStageDialog : MonoBehaviour
{
	public GameObject mComfirmBtn;	// 确认按钮
	public UILabel mTitle;	// 目标位置

	public UILabel mTime;	// 消耗多长时间
	public UILabel mInfo;	// 目标的信息

	public GameObject transmitBtn; // 传送航行(传送)按钮

	public UILabel searchLabel;

	public GameObject closeBtn;

	// DeployID
	private uint mTargetID;

	// Use this for initialization
	void OnEnable()
	{
		if (SpaceFlight.IsSpaceScene)
			mTargetID = SpaceFlight.ClickedID;
		else
			mTargetID = NavigateMap.ClickedID;

		// Assigning onClick replaces the earlier handler, so re-enabling does not stack duplicate
		// callbacks.
		UIEventListener.Get(closeBtn).onClick = OnCloseClick;
		UIEventListener.Get(transmitBtn).onClick = OnTransmitClick;
		UIEventListener.Get(mComfirmBtn).onClick = OnSailClick;

		ShowStarInfo(mTargetID);
	}

	void OnDisable()
	{

	}

	void OnCloseClick(GameObject go)
	{
		Close();
	}

	void OnTransmitClick(GameObject go)
	{
		Transmit();
	}

	void OnSailClick(GameObject go)
	{
		ConfirmSail();
	}

	void Start()
	{

	}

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

				// The per-second refresh runs until Hide cancels it; Close only hides through
				// UIMgr.
				InvokeRepeating("UpdateArriveTime", 0f, 1f);
			}
		}
		else
		{
			Debug.LogError("{SailConfirm}.{ShowStarInfo}.{部署表格中不存在ID:" + id + "}");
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
		// A stored transmit count is spent at once and fires OnTransmitStart. Otherwise the token
		// price of one count is checked and, if the player can afford it, an exchange command is
		// sent.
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
			// Too few tokens shows a tip and returns before Close, keeping the dialog open.
			if (uNum < nTotalCost)
			{
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenEmptyRefuseTransmit).mStrContent);

				return;
			}

			TransmitCurrencyCmd cmd = new TransmitCurrencyCmd();
			cmd.AddCost(CurrencyType.TRANSMITCOUNT, 1);

			CurrencyExProxy.UseCurrency(cmd);
		}

		Close();
	}

	public void Close()
	{
		mTargetID = 0;
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_StageDlg);
	}

	public void Hide()
	{
		CancelInvoke();
		gameObject.SetActive(false);
	}

	void UpdateArriveTime()
	{
		int needTime = SpaceFlight.CalcToTargetTime((int)mTargetID);
		mTime.text = GameTool.GetStrTimeBySecond(needTime);
	}
}
