/*
 * Gift hub window. Its login, level, energy, new-server and VIP buttons open a sign-in or award UI
 * with a PresentType, and its CDK button opens the CDK UI. On Start it shows or hides the CDK and
 * new-server buttons, resizes the background and moves the arrows and icons to fit the visible
 * buttons, and plays blink animations on buttons whose rewards are waiting. While enabled it
 * re-checks the blinks on each present-update event, and closing fires an award-update event
 * before hiding.
 */
using UnityEngine;

public class PresentUIMain : MonoBehaviour
{
	public GameObject uiLogin;

	public GameObject uiLevel;

	public GameObject uiEnergy;

	public GameObject uiNewServerOpen;

	public GameObject uiVip;

	public GameObject uiCDK;

	public GameObject uiClose;

    public GameObject[] objBgs;

    public GameObject[] objLefts;

    public GameObject[] objRights;

    public GameObject[] objItems;

    public float itemWidth = 100;

    public int defaultNum = 5;

	/// <summary>
	/// Shared by all instances. The CDK button blinks on the first flush that finds its animation,
	/// and later flushes stop it.
	/// </summary>
	public static bool CDKToweenToggle = true;

	private void Start()
	{
		UIEventListener.Get(uiLogin).onClick = OnClickLoginBtn;
		UIEventListener.Get(uiLevel).onClick = OnClickLevelBtn;
		UIEventListener.Get(uiEnergy).onClick = OnClickEnergyBtn;
		UIEventListener.Get(uiNewServerOpen).onClick = OnNewServerBtn;
		UIEventListener.Get(uiVip).onClick = OnClickVipBtn;
		UIEventListener.Get(uiCDK).onClick = OnClickCDK;
		UIEventListener.Get(uiClose).onClick = OnClickClose;
        RefreshLayout();
		FlushBlink();
		if (null == base.gameObject.GetComponent<PanelLoader>())
		{
			base.gameObject.AddComponent<PanelLoader>();
		}
	}

    private void RefreshLayout()
    {
        // Visibility must be set before the count below, since the layout is sized from the active
        // items.
        uiCDK.SetActive(ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_CDK));
        uiNewServerOpen.SetActive(!Singleton<NewServerAwardLogic>.Instance().IsClose());
        //计算设置
        int actItemNum = 0;
        foreach (GameObject obj in objItems)
        {
            if (NGUITools.GetActive(obj))
            {
                ++actItemNum;
            }
        }
        // Offsets are zero when the active count equals defaultNum. For example, 6 active items
        // with defaultNum 5 and itemWidth 100 give 100 on x, so the backgrounds grow by 100 in
        // scale, the left arrows move 50 left and the right arrows move 50 right.
        Vector3 trans = new Vector3((actItemNum - defaultNum) * itemWidth, 0, 0);
        Vector3 halfTrans = trans / 2f;
        //设置背景
        foreach (GameObject obj in objBgs)
        {
            obj.transform.localScale = obj.transform.localScale + trans;
        }
        //设置箭头
        foreach (GameObject obj in objLefts)
        {
            obj.transform.localPosition = obj.transform.localPosition - halfTrans;
        }
        foreach (GameObject obj in objRights)
        {
            obj.transform.localPosition = obj.transform.localPosition + halfTrans;
        }
        //设置图标
        Vector3 otherTrans = new Vector3(itemWidth, 0, 0);
        // Items are laid out itemWidth apart from the first item's position moved back by half the
        // offset. Hidden items are skipped so the visible buttons close up, and objItems must not
        // be empty.
        Vector3 firstTrans = objItems[0].transform.localPosition - halfTrans;
        int index = 0;
        foreach (GameObject obj in objItems)
        {
            if (!NGUITools.GetActive(obj))
            {
                continue;
            }
            obj.transform.localPosition = firstTrans + otherTrans * index;
            ++index;
        }
    }

	public void OnEnable()
	{
		// Registration is paired with OnDisable, which also releases the held input.
		EventMgr.RegisterEvent(EventEnum.OnPresentUpdate, RefreshState);
		GameInputEx.HoldListener();
	}

	private void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnPresentUpdate, RefreshState);
		GameInputEx.RecoverListener();
	}

	private void RefreshState(EventArgEx arg)
	{
		FlushBlink();
	}

	private void OnClickLoginBtn(GameObject go)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.SigninUIPath, PresentType.LoginSing, true);
	}

	private void OnClickLevelBtn(GameObject go)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.WonderfulAwardUI, PresentType.LevelRun, true);
	}

	private void OnClickEnergyBtn(GameObject go)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.WonderfulAwardUI, PresentType.Energy, true);
	}

	private void OnNewServerBtn(GameObject go)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.SigninUIPath, PresentType.NewServer, true);
	}

	private void OnClickVipBtn(GameObject go)
	{
		UIMgr.GetInstence().ShowUI(PathConfig.WonderfulAwardUI, PresentType.Vip, true);
	}
	
	private void OnClickClose(GameObject go)
	{
		EventMgr.FireEvent(EventEnum.OnAwardtUpdate);
		UIMgr.GetInstence().HideUI(PathConfig.PresentUI);
	}

	private void OnClickCDK(GameObject go)
	{
		// Flushes the blinks before opening the CDK UI, which stops the CDK blink once the shared
		// toggle has been cleared.
		FlushBlink();
		UIMgr.GetInstence().ShowUI(PathConfig.CDKUI);
	}

	private void FlushBlink()
	{
		// Each button's child Animation, if there is one, plays while its reward check is true and
		// stops otherwise.
		Animation componentInChildren = uiLogin.GetComponentInChildren<Animation>();
		if (null != componentInChildren)
		{
			if (PlayerInterface.HaveLoginSign())
			{
				componentInChildren.Play();
			}
			else
			{
				componentInChildren.Stop();
			}
		}
		Animation componentInChildren2 = uiLevel.GetComponentInChildren<Animation>();
		if (null != componentInChildren2)
		{
			if (PlayerInterface.HaveLevelupAward())
			{
				componentInChildren2.Play();
			}
			else
			{
				componentInChildren2.Stop();
			}
		}
		Animation componentInChildren3 = uiNewServerOpen.GetComponentInChildren<Animation>();
		if (null != componentInChildren3)
		{
			if (PlayerInterface.HaveNewServerAward())
			{
				componentInChildren3.Play();
			}
			else
			{
				componentInChildren3.Stop();
			}
		}
		Animation componentInChildren4 = uiEnergy.GetComponentInChildren<Animation>();
		if (null != componentInChildren4)
		{
			if (PlayerInterface.HaveEnergyAward())
			{
				componentInChildren4.Play();
			}
			else
			{
				componentInChildren4.Stop();
			}
		}
		Animation componentInChildren5 = uiVip.GetComponentInChildren<Animation>();
		if (null != componentInChildren5)
		{
			if (PlayerInterface.HaveVipAward())
			{
				componentInChildren5.Play();
			}
			else
			{
				componentInChildren5.Stop();
			}
		}
		Animation componentInChildren6 = uiCDK.GetComponentInChildren<Animation>();
		if (componentInChildren6 != null)
		{
			if (CDKToweenToggle)
			{
				componentInChildren6.Play();
			}
			else
			{
				componentInChildren6.Stop();
			}
			CDKToweenToggle = false;
		}
	}
}
