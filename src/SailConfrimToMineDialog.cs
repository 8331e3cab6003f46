/*
 * Shows the mining-target sail dialog. Each enable reads the clicked ID by scene, fills the name,
 * description and travel time, and refreshes the time every second. While shown it holds the
 * GameInputEx listeners; OnDisable restores them and cancels the timer. Sail and Transmit behave
 * like the other sail dialogs and close through the mining dialog path.
 */
using UnityEngine;

public class SailConfrimToMineDialog : MonoBehaviour
{
	public UILabel uiStarName;						// 目标位置
	public UILabel uiStarTip;						// 目标的信息

	public UILabel uiNeedTime;						// 消耗多长时间

	// DeployID
	private uint mTargetID;

	void OnEnable()
	{
		if (SpaceFlight.IsSpaceScene)
			mTargetID = SpaceFlight.ClickedID;
		else
			mTargetID = NavigateMap.ClickedID;

		Show(mTargetID);
		// Only enabling starts the per-second refresh; a direct call to Show does not.
		InvokeRepeating("UpdateSailTime", 0f, 1f);
	}
	/// <summary>
	/// 显示
	/// </summary>
	/// <param name="id"></param>
	public void Show(uint id)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		// 刷新航行时间
		int needTime = SpaceFlight.CalcToTargetTime((int)id);
		uiNeedTime.text = string.Empty + GameTool.GetStrTimeBySecond(needTime);

		MapDeployField iField = Table<MapDeployField>.GetField(id);
		// The deploy row must exist for the clicked ID.
		uiStarName.text = iField.DeployName;
		uiStarTip.text = iField.DeployDes;

		// Paired with RecoverListener in OnDisable.
		GameInputEx.HoldListener();
	}

	void OnDisable()
	{
		GameInputEx.RecoverListener();
		CancelInvoke();
	}

	public void Close()
	{
		CancelInvoke();
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_EntMiningDlg);
	}

	public void Sail()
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
			// Too few tokens returns with a tip before Close, leaving the dialog open.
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
	
	void UpdateSailTime()
	{
		int needTime = SpaceFlight.CalcToTargetTime((int)mTargetID);
		uiNeedTime.text = string.Empty + GameTool.GetStrTimeBySecond(needTime);
	}
}
