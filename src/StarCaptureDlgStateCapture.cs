/*
 * Shows another player's or a monster's point, including owner, stock, protection and
 * double-output flags. For player-owned points it keeps a copy of the point in mPointData, so the
 * once-per-second protection countdown and the team button read the copy rather than the caller's
 * object. Fresh updates that copy and the stock label when the dialog sees a new output cycle.
 */
using UnityEngine;

public class StarCaptureDlgStateCapture : MonoBehaviour 
{
    public UILabel uiOwnerName;
    public UILabel uiOwnerLevel;
    public UILabel uiStock;
    public UILabel uiBattleValue;
    public GameObject uiProtect;
    public GameObject uiNoProtect;
    public GameObject uiDouble;
    public UISprite uiMoneyIcon;
    public GameObject BaseInfo;
    public GameObject TeamBtn;
	public UILabel uiProtectTime;
	/// <summary>
	/// Time.time of the last countdown redraw, used to limit Update to one redraw per second.
	/// </summary>
	private float mLastUpdateTime = 0;

    /// <summary>
    /// Starts as an empty point, so before any copy the countdown reads from default data.
    /// </summary>
    MiningPoint mPointData = new MiningPoint();

    void Start()
    {
        UIEventListener.Get(TeamBtn).onClick = this.OnClickTeamBtn;
    }

	void Update()
	{
		float time = Time.time;
		if (time - mLastUpdateTime < 1)
		{
			return;
		}
		mLastUpdateTime = time;

		uiProtectTime.text = GameTool.GetStrTimeBySecond((int)mPointData.GetProtectDownTime());
	}

    public void Show(MiningPoint pt)
    {
        if (pt.IsProtected())
        {
            uiProtect.SetActive(true);
            uiNoProtect.SetActive(false);
        }
        else
        {
            uiProtect.SetActive(false);
            uiNoProtect.SetActive(true);
        }       

        if (pt.mDoubleOut)
        {
            uiDouble.SetActive(true);
        }
        else
        {
            uiDouble.SetActive(false);
        }

        // Only player-owned points get the team button and a refreshed copy; for monster points
        // the copy keeps earlier data.
        if (pt.IsPlayerState())
        {
            TeamBtn.SetActive(true);
            pt.CopyTo(mPointData);
        }
        else
        {
            TeamBtn.SetActive(false);
        }

        ShowBaseInfo(pt);
    }

    public void Fresh(MiningPoint pt)
    {
        // Copies the live point into the held snapshot.
        if (null != pt)
        {
            pt.CopyTo(mPointData);
        }

        if (null != uiStock && null != mPointData)
        {
            uiStock.text = mPointData.mStock.ToString();
        }
    }

    void ShowBaseInfo(MiningPoint pt)
    {
        BaseInfo.SetActive(true);
        // Labels are filled from the live argument, not the copy, so they are correct even for
        // monster points.
        uiOwnerName.text = "" + pt.GetOwnerName();
        uiBattleValue.text = "" + pt.GetOwnerBattleValue();
        uiOwnerLevel.text = "" + pt.GetOwnerLevel();
        uiStock.text = "" + pt.mStock;
		uiProtectTime.text = GameTool.GetStrTimeBySecond((int)pt.GetProtectDownTime());

        MiningPointOut outPt = pt.GetFirstOutPut();
        CurrencyField curField = Table<CurrencyField>.GetField((int)outPt.mOutType);
        UIResHelper.SetSpriteImg(uiMoneyIcon, curField.mStrAtlas, curField.mStrSpriteName);
    }

    void OnClickTeamBtn(GameObject go)
    {
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.PvpTeamInfoUI);
        if (null != obj)
        {
            obj.SetActive(true);
            // Reuses the loaded team UI when present, otherwise opens it with the copied point as
            // its argument.
            obj.GetComponent<ChallengeTip>().FlushMiningTeam(mPointData);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.PvpTeamInfoUI, 102, mPointData);
        } 
    }
}
