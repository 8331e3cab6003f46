/*
 * Drives a fold/unfold button by playing every assigned position, rotation and scale tween forward
 * to open or backward to close. The folded state is tracked by flags that the finish callbacks on
 * the first position tween set. At start, if the persisted Player.IsShowOpenBtn flag is false, it
 * opens at once by shrinking every tween's duration to 0.01 s, and each tween's stored duration is
 * restored when it finishes. Open and Close call MainUIEx.SetAnimMove with true as the second
 * argument, and the finish callbacks call it with false. A blink component is switched on after
 * opening only when ToggleFlag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenButtonAnimController : MonoBehaviour
{
    [SerializeField]
    private TweenPosition[] TPs;
    [SerializeField]
    private TweenRotation[] TRs;
    [SerializeField]
    private TweenScale[] TSs;

    //=====================================================================
    private bool m_bUnFolding;
    private bool m_bFolding;
    private bool m_bFolded = true;
    private bool bOpenState;
    float shortTime = 0.01f;
    /// <summary>
    /// Original tween durations keyed by tween. ShortCutAnm fills it and shortEnd reads it back.
    /// </summary>
    private Dictionary<UITweener, float> mDurationDic = new Dictionary<UITweener, float>();
    public SimpleBlinkBtn blink;
    public bool ToggleFlag = false;
    private bool bStarted = false;

    #region GameUI
    public MainUIEx mMainUI;
    #endregion

    void Start()
    {
        // OnClick stores false when clicked while folded, so a false value here restores the bar
        // as open.
        bOpenState = Player.IsShowOpenBtn;
        if (!bOpenState)
        {
            ShortCutAnm();
            FoldEvent();
            // FoldEvent has just replaced the first position tween's callback with OpenEnd, so
            // shortEnd is added back to also restore its duration.
            TPs[0].onFinished += shortEnd;
        }
    }

    void OnClick()
    {
        if (m_bFolded == true)
        {
            Player.IsShowOpenBtn = false;
        }
        else
        {
            Player.IsShowOpenBtn = true;
        }
    }

    public void Open()
    {
        foreach (TweenPosition tw in TPs)
        {
            tw.enabled = true;
            tw.Play(true);
        }
        foreach (TweenRotation tw in TRs)
        {
            tw.enabled = true;
            tw.Play(true);
        }
        foreach (TweenScale tw in TSs)
        {
            tw.enabled = true;
            tw.Play(true);
        }

        if (null != mMainUI)
        {
            mMainUI.SetAnimMove(true, true);
        }
    }

    void ShortCutAnm()
    {
        foreach (TweenPosition tw in TPs)
        {
            // Dictionary.Add throws on a duplicate key, so each tween may appear only once across
            // the three arrays, and this runs once.
            mDurationDic.Add(tw, tw.duration);
            tw.duration = shortTime;
            tw.onFinished = shortEnd;
        }
        foreach (TweenRotation tw in TRs)
        {
            mDurationDic.Add(tw, tw.duration);
            tw.duration = shortTime;
            tw.onFinished = shortEnd;
        }
        foreach (TweenScale tw in TSs)
        {
            mDurationDic.Add(tw, tw.duration);
            tw.duration = shortTime;
            tw.onFinished = shortEnd;
        }
    }

    void shortEnd(UITweener tween)
    {
        tween.duration = mDurationDic[tween];
    }

    void OpenEnd(UITweener tween)
    {
        m_bUnFolding = false;
        m_bFolded = false;

        if (null != mMainUI)
        {
            mMainUI.SetAnimMove(true, false);
        }
    }


    public void Close()
    {
        foreach (TweenPosition tw in TPs)
        {
            tw.enabled = true;
            tw.Play(false);
        }
        foreach (TweenRotation tw in TRs)
        {
            tw.enabled = true;
            tw.Play(false);
        }
        foreach (TweenScale tw in TSs)
        {
            tw.enabled = true;
            tw.Play(false);
        }

        if (null != mMainUI)
        {
            mMainUI.SetAnimMove(true, true);
        }
    }

    /// <summary>
    /// Exchanges the endpoints so that a forward Play runs the former backward path.
    /// </summary>
    public void SwapFromTo(TweenPosition tw)
    {
        Vector3 temp = tw.from;
        tw.from = tw.to;
        tw.to = temp;
    }

    public void SwapFromTo(TweenRotation tw)
    {
        Vector3 temp = tw.from;
        tw.from = tw.to;
        tw.to = temp;
    }

    void CloseEnd(UITweener tween)
    {
        m_bFolding = false;
        m_bFolded = true;

        if (null != mMainUI)
        {
            mMainUI.SetAnimMove(true, false);
        }
    }

    public void FoldEvent()
    {
        //折叠，展开
        if (m_bFolded == true)
        {
            if (m_bUnFolding == false)
            {
                bStarted = true;
                m_bUnFolding = true;
                // The folded flags follow the first position tween's completion alone, not the
                // other tweens.
                TPs[0].onFinished = OpenEnd;
                Open();
                // TryShine runs while m_bFolded is still true, because OpenEnd clears it later, so
                // the blink turns on exactly when ToggleFlag is set.
                TryShine();
            }
        }
        else
        {
            if (m_bFolding == false)
            {
                m_bFolding = true;
                TPs[0].onFinished = CloseEnd;
                Close();
                ShutShine();
            }
        }

    }

    public void TryShine() {
        if (blink != null)
        {
            if (bStarted)
            {
                // Before any FoldEvent has run, bStarted is false and the blink stays off.
                blink.toggle = ToggleFlag && m_bFolded;
            }
            else
                blink.toggle = false;
        }
    }

    void ShutShine() {
        if (blink != null)
        {
            blink.toggle = false;
        }
    }
}
