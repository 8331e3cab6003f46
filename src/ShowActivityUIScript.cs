/*
 * Badge for the activity button. The number adds new notices, unviewed activities that can be
 * shown, and claimable awards, and is shown with a red circle when above zero. Until the button is
 * first clicked, the blink follows the count. View state is rechecked from Update at most once
 * every 5 units of server time and again on each enable.
 */
using UnityEngine;
public class ShowActivityUIScript : MonoBehaviour
{
    private const uint muCheckTime = 5u;

    /// <summary>
    /// Static, so after one click no instance changes the blink again for the rest of the run.
    /// </summary>
    public static bool mClick = false;

    public UnityEngine.GameObject RedCircle;

    private uint muTime;

    private void Update()
    {
        // muTime starts at 0, so the first Update always checks.
        if (this.muTime < Player.GetCurServerTime())
        {
            this.muTime = Player.GetCurServerTime() + 5u;
            ActivityMgr.Activity_CheckViewState();
        }
    }

    private void OnEnable()
    {
        ActivityMgr.Activity_CheckViewState();
        this.RefreshUI();
        // Each registration is matched by an unregister in OnDisable, so a hidden button does not
        // refresh.
        EventMgr.RegisterEvent(EventEnum.OnActivityViewChg, new EventMgr.Fun(this.RefreshUI));
        EventMgr.RegisterEvent(EventEnum.OnActivityAwardInfoChg, new EventMgr.Fun(this.RefreshUI));
        EventMgr.RegisterEvent(EventEnum.OnNoticeNewFlagChg, new EventMgr.Fun(this.RefreshUI));
    }

    private void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnActivityViewChg, new EventMgr.Fun(this.RefreshUI));
        EventMgr.UnRegisterEvent(EventEnum.OnActivityAwardInfoChg, new EventMgr.Fun(this.RefreshUI));
        EventMgr.UnRegisterEvent(EventEnum.OnNoticeNewFlagChg, new EventMgr.Fun(this.RefreshUI));
    }

    private void OnClick()
    {
        ShowActivityUIScript.mClick = true;
        SimpleBlinkBtn blinkBtn = base.gameObject.GetComponent<SimpleBlinkBtn>();
        if (blinkBtn != null)
        {
            blinkBtn.toggle = false;
        }
        // Opens ActivityUI with the single argument 1.
        UIMgr.GetInstence().ShowUI(PathConfig.ActivityUI, new object[]
        {
            1
        });
    }

    /// <summary>
    /// Adapter so the parameterless refresh fits the event callback signature.
    /// </summary>
    private void RefreshUI(EventArgEx arg)
    {
        this.RefreshUI();
    }

    private void RefreshUI()
    {
        int noticeCount = 0;
        noticeCount = ActivityMgr.GetNewNoticeNum();
        foreach (ActivityField current in ActivityMgr.GetActivity())
        {
            if (ActivityMgr.Activity_IsCanShow(current))
            {
                if (ActivityMgr.Activity_IsNotView(current))
                {
                    noticeCount++;
                }
            }
        }
        noticeCount += Singleton<ActivityUI_AwardsLogic>.Instance().GetCanGetAwardNum();
        if (!ShowActivityUIScript.mClick)
        {
            SimpleBlinkBtn blinkBtn = base.gameObject.GetComponent<SimpleBlinkBtn>();
            if (blinkBtn != null)
            {
                blinkBtn.toggle = (noticeCount > 0);
            }
        }
        // The count label takes the number, or an empty string when the count is zero.
        UILabel countLabel = base.gameObject.GetComponentInChildren<UILabel>();
        if (countLabel != null)
        {
            if (noticeCount > 0)
            {
                countLabel.text = noticeCount + string.Empty;
                if (this.RedCircle != null)
                {
                    this.RedCircle.SetActive(true);
                }
            }
            else
            {
                countLabel.text = string.Empty;
                if (this.RedCircle != null)
                {
                    this.RedCircle.SetActive(false);
                }
            }
        }
    }

}
