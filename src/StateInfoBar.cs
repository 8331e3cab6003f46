/*
 * Controls one state bar that folds and unfolds its background and speed-up button through NGUI
 * tweens, and fades a ScrollingTable of status text in and out. FoldEvent picks fold or unfold
 * from the folded flag and ignores calls while either animation runs. The finish callbacks update
 * the flags and report to StatesInfoPanel. The status-text methods do nothing unless testSwitch is
 * set, and a single stored callback runs when a fade completes. Folding hides the status text
 * immediately instead of fading it.
 */
using UnityEngine;

public class StateInfoBar : MonoBehaviour
{
    [SerializeField]
    GameObject InfoBg;
    [SerializeField]
    GameObject SpeedUpBtn;
    [SerializeField]
    ScrollingTable StateInfoLabel;
    [SerializeField]
    UISprite TipBG;
    [SerializeField]
    UILabel TipNum;

    public bool testSwitch = false;

    //=====================================================================
    bool m_bFolding;
    bool m_bUnFolding;
    bool m_bFolded = true;

    public int StateInfoBarIndex;

    public delegate void SimpleCallBack();
    SimpleCallBack eventCallBack;

    /// <summary>
    /// m_bStateInfoShowHide is true from the start of a show until a hide completes; the other two
    /// flags mark a fade in progress.
    /// </summary>
    bool m_bShowingStateInfo = false;
    bool m_bHideingStateInfo = false;
    bool m_bStateInfoShowHide = false;

    void Start()
    {
        UIEventListener.Get(SpeedUpBtn).onClick = SpeedUpBtnOnClick;
    }

    void InfoBtnOnClick(GameObject go)
    {
        StatesInfoPanel.mStaticSelf.InfoBarShowAll();
    }

    void SpeedUpBtnOnClick(GameObject go)
    {
        // Spends a token for this bar's index in StatesInfoPanel, then broadcasts the click.
        StatesInfoPanel.TokenConsume(StateInfoBarIndex);
        EventMgr.FireEvent(EventEnum.OnStatesInfoWidgetsClick);
    }

    //正在开启或正在折叠的时候点击按钮无响应，否则激活相应动作
    public void FoldEvent()
    {
        //折叠，展开
        if (m_bFolded == true)
        {
            if (m_bUnFolding == false)
            {
                // Unfolding clears the hint badge.
                SetSmallHint(0);
                UnFold();
                ButtonFlyIn();
            }
        }
        else
        {
            if (m_bFolding == false)
            {
                Fold();
                ButtonFlyOut();
                HideStateInfoImt();
            }
        }
       
    }

    //折叠动作，依然是动态生成的
    public void Fold()
    {
        m_bFolding = true;

        TweenScale tweenSc = InfoBg.GetComponent<TweenScale>();
        TweenPosition tweenPos = InfoBg.GetComponent<TweenPosition>();

        // Only the scale tween's completion ends the fold; the position tween plays alongside it
        // without a callback.
        tweenSc.onFinished = FoldEnd;
        tweenPos.Play(false);
        tweenSc.Play(false);
    }

    void FoldEnd(UITweener tweener)
    {
        DisableButton();
        InfoBg.SetActive(false);
        SpeedUpBtn.SetActive(false);

        m_bFolded = true;
        m_bFolding = false;
        StatesInfoPanel.InfoBarHideEnd(this);
    }

    //同上
    public void UnFold()
    {
        // The objects are activated before the tweens play; FoldEnd deactivates them only after
        // the backward tween finishes.
        InfoBg.SetActive(true);
        SpeedUpBtn.SetActive(true);

        m_bUnFolding = true;

        TweenScale tweenSc = InfoBg.GetComponent<TweenScale>();
        TweenPosition tweenPos = InfoBg.GetComponent<TweenPosition>();

        tweenSc.onFinished = UnFoldEnd;
        tweenSc.Play(true);
        tweenPos.Play(true);
    }

    void UnFoldEnd(UITweener tweener)
    {
        EnableButton();

        m_bFolded = false;
        m_bUnFolding = false;
        StatesInfoPanel.InfoBarShowEnd(this);
    }

    //开启关闭动作的时候，自屏蔽按钮，防止2次点击产生冲突
    void DisableButton()
    {
        BoxCollider infoCol = SpeedUpBtn.GetComponent<BoxCollider>();
        if (infoCol != null)
        {
            infoCol.enabled = false;
        }
    }

    void EnableButton()
    {
        BoxCollider infoCol = SpeedUpBtn.GetComponent<BoxCollider>();
        if (infoCol != null)
        {
            infoCol.enabled = true;
        }
    }

    void ButtonFlyIn()
    {
        TweenPosition tweenSpeed = SpeedUpBtn.GetComponent<TweenPosition>();
        tweenSpeed.onFinished = ButtonFlyInEnd;
        tweenSpeed.Play(true);
    }

    void ButtonFlyInEnd(UITweener tween)
    {
        EnableButton();
    }

    void ButtonFlyOut()
    {
        // The collider is disabled at the start so the button cannot be clicked while it flies
        // out.
        BoxCollider infoCol = SpeedUpBtn.GetComponent<BoxCollider>();
        if (infoCol != null)
        {
            infoCol.enabled = false;
        }

        TweenPosition tweenSpeed = SpeedUpBtn.GetComponent<TweenPosition>();
        tweenSpeed.onFinished = ButtonFlyOutEnd;
        tweenSpeed.Play(false);
    }

    void ButtonFlyOutEnd(UITweener tween)
    {
        DisableButton();
    }

    public void SetStateInfo(params string[] infos)
    {
        if (!testSwitch)
        {
            return;
        }

        StateInfoLabel.TextList.Clear();

        foreach (string str in infos)
        {
            StateInfoLabel.TextList.Add(str);
        }

        StateInfoLabel.UpdateString();
    }

    public void ResetStateInfo()
    {
        StateInfoLabel.Reset();
    }

    public void ShowStateInfo(SimpleCallBack callBack = null)
    {
        if (!testSwitch)
        {
            return;
        }

        if (m_bShowingStateInfo || m_bStateInfoShowHide)
        {
            return;
        }

        m_bShowingStateInfo = true;
        m_bHideingStateInfo = false;
        m_bStateInfoShowHide = true;

        // There is only one callback slot, so HideStateInfo replaces a callback still pending from
        // a show.
        eventCallBack = callBack;
        // Reset rebuilds the ticker labels from the current text before the fade in.
        StateInfoLabel.Reset();
        TweenAlpha tweenAlpha = StateInfoLabel.GetComponent<TweenAlpha>();
        tweenAlpha.onFinished = ShowStateInfoEnd;
        tweenAlpha.Play(true);
    }

    void ShowStateInfoEnd(UITweener tween)
    {
        if (!testSwitch)
        {
            return;
        }

        if (eventCallBack != null)
        {
            eventCallBack();
            eventCallBack = null;
        }
        // Scrolling starts only after the fade in completes.
        StateInfoLabel.Play();
        m_bShowingStateInfo = false;
    }

    public void HideStateInfo(SimpleCallBack callBack)
    {
        if (!testSwitch)
        {
            return;
        }

        if (m_bHideingStateInfo || !m_bStateInfoShowHide)
        {
            return;
        }

        m_bHideingStateInfo = true;
        m_bShowingStateInfo = false;

        eventCallBack = callBack;
        TweenAlpha tweenAlpha = StateInfoLabel.GetComponent<TweenAlpha>();
        tweenAlpha.onFinished = HideStateInfoEnd;
        tweenAlpha.Play(false);
    }

    public void SetSmallHint(int hintNum)
    {
        // Zero or a negative number hides the badge; for example, 3 shows "3".
        if (hintNum <= 0)
        {
            TipBG.gameObject.SetActive(false);
            TipNum.gameObject.SetActive(false);
        }
        else
        {
            TipBG.gameObject.SetActive(true);
            TipNum.gameObject.SetActive(true);
            TipNum.text = hintNum.ToString();
        }

    }

    void HideStateInfoImt()
    {
        if (!testSwitch)
        {
            return;
        }

        if (m_bHideingStateInfo || !m_bStateInfoShowHide)
        {
            return;
        }

        m_bHideingStateInfo = true;
        m_bShowingStateInfo = false;
        TweenAlpha tweenAlpha = StateInfoLabel.GetComponent<TweenAlpha>();
        // The callback is cleared before Reset so the interrupted fade cannot call
        // HideStateInfoEnd later. Panel alpha is then set to 0 directly, and HideStateInfoEnd runs
        // at once, invoking any stored callback.
        tweenAlpha.onFinished = null;
        tweenAlpha.Reset();
        tweenAlpha.enabled = false;
        StateInfoLabel.GetComponent<UIPanel>().alpha = 0.0f;
        HideStateInfoEnd(null);
    }

    void HideStateInfoEnd(UITweener tween)
    {
        if (eventCallBack != null)
        {
            eventCallBack();
            eventCallBack = null;
        }

        m_bStateInfoShowHide = false;
        m_bShowingStateInfo = false;
    }
}
