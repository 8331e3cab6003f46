/*
 * Drives the endless-march stage screen. It wires clicks on the entry buttons, reset, exit, info
 * and shop. It redraws from the EndlessMarchMgr singleton when the screen starts and whenever
 * OnEndlessMarchUIUpdate fires. RefreshUI turns each big step's state into a button's gray look,
 * collider, passed flag and tweens. The click handlers re-read the same states to choose between
 * opening the buff screen, showing a tip, asking to reset, or doing nothing. The event
 * subscription added in Awake is removed in OnDestroy, so the two must stay paired.
 */
using UnityEngine;
using System;
using System.Linq;
public class EndlessStageUI : MonoBehaviour
{
    /// <summary>
    /// Entry buttons are indexed by big step, and index i goes to GetBigStepState(i) and to the
    /// buff screen. objPassFlag is read with the same index, so it needs at least as many entries.
    /// </summary>
    public GameObject[] objBtnEnters;
    public GameObject[] objPassFlag;
    public GameObject objBtnReset;
    public UILabel labelEnterCount;

    public GameObject objBtnInfo;
    public GameObject objPanelInfo;
    public GameObject objBtnExit;
    public GameObject objFailNeedReset;

    public UILabel labelStepNum;
    public UILabel labelEndlessMoney;
    public GameObject objEndlessShop;

    void Awake()
    {
        foreach (var item in objBtnEnters)
        {
            UIEventListener.Get(item).onClick += OnClkEnter;
        }
        UIEventListener.Get(objBtnReset).onClick += OnClkReset;
        UIEventListener.Get(objBtnExit).onClick += OnClkExit;
        UIEventListener.Get(objBtnInfo).onClick += OnClkInfo;
        UIEventListener.Get(objEndlessShop).onClick += OnClkShop;
        // The RefreshUI(EventArgEx) overload lets the manager request a redraw; its matching
        // removal is in OnDestroy.
        EventMgr.RegisterEvent(EventEnum.OnEndlessMarchUIUpdate, RefreshUI);
    }
    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnEndlessMarchUIUpdate, RefreshUI);
    }
	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start()
    {
        RefreshUI();
        // When the opener passed an argument, the first one is a load callback that gets this
        // screen's GameObject after the first redraw, so the caller sees filled labels.
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.EndlessStageUI) >= 1)
        {
            UIMgr.LoadOkCallBack ok = UIMgr.GetInstence().GetUIArg<UIMgr.LoadOkCallBack>(PathConfig.EndlessStageUI,0);
            ok(this.gameObject);
        }        
    }
    void RefreshUI(EventArgEx arg)
    { 
        RefreshUI();
    }
    void RefreshUI()
    {
        // update endless money 
        labelEndlessMoney.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.ENDLESSMONEY);
        // An open current step counts only the finished big steps; otherwise kills in the current
        // step are added. For example, big step 2 with 5 little steps and 3 kills gives 10 when
        // open and 13 otherwise.
        int CurStep = 0;
        int bigStep = Singleton<EndlessMarchMgr>.Instance().GetCurBigStep();
        if (Singleton<EndlessMarchMgr>.Instance().GetBigStepState(bigStep) == EndlessMarchMgr.MarchState.eOpen)
        {
            CurStep = Singleton<EndlessMarchMgr>.Instance().GetCurBigStep() * Singleton<EndlessMarchMgr>.Instance().GetMaxLittleStepNum();

        }
        else
        {
            // curbigstep * maxlittlestep + diemonster count
            CurStep = Singleton<EndlessMarchMgr>.Instance().GetCurBigStep() * Singleton<EndlessMarchMgr>.Instance().GetMaxLittleStepNum() + Singleton<EndlessMarchMgr>.Instance().GetDieMonsterCount();
        }
        labelStepNum.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.EndLessStep), CurStep);
        // update enter count
        int iAll = Singleton<EndlessMarchMgr>.Instance().GetMaxEnterCount();
        int iEnterCount = Singleton<EndlessMarchMgr>.Instance().GetEnterCount();
        // Remaining entries are the maximum minus those used, so a maximum of 3 with 1 used shows
        // 2.
        labelEnterCount.text = "" + (iAll - iEnterCount);

        // update left enters status
        objFailNeedReset.SetActive(false);
        // objFailNeedReset was hidden just above and is shown again only if some step is
        // eFighting, so it reflects this pass alone.
        for (int i = 0; i < objBtnEnters.Length; i++)
        {
            EndlessMarchMgr.MarchState state = Singleton<EndlessMarchMgr>.Instance().GetBigStepState(i);
            /* update gray & flag & animation*/
            var objEntersTrans = objBtnEnters[i];
            var enterCollider = objEntersTrans.GetComponent<BoxCollider>();
            var objPassStateTrans = objPassFlag[i];
            // Defaults are no tweens, grayed and not fighting; a state outside the four cases
            // keeps these and leaves the collider unchanged.
            bool bFlagOn = false;
            bool bImgGray = true;
            bool bFighting = false;
            switch (state)
            {
                case EndlessMarchMgr.MarchState.eOpen:
                    {
                        bImgGray = false;
                        enterCollider.enabled = true;
                        objPassStateTrans.SetActive(false);
                        bFlagOn = true;

                    }
                    break;
                case EndlessMarchMgr.MarchState.eClose:
                    {
                        bImgGray = false;
                        enterCollider.enabled = false;
                        objPassStateTrans.SetActive(true);

                    }
                    break;
                case EndlessMarchMgr.MarchState.eFighting:
                    {
                        bImgGray = true;
                        bFighting = true;
                        enterCollider.enabled = false;
                        objPassStateTrans.SetActive(false);
                        objFailNeedReset.SetActive(true);

                    }
                    break;
                // A not-yet-open step keeps its collider on, so the click reaches OnClkEnter,
                // which returns without a tip.
                case EndlessMarchMgr.MarchState.eNotOpen:
                    {
                        bImgGray = true;
                        enterCollider.enabled = true;
                        objPassStateTrans.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
            // Graying covers every UISprite under the button's parent, not only the button itself.
            var uiImgs = objEntersTrans.transform.parent.gameObject.GetComponentsInChildren<UISprite>();
            foreach (var uiimg in uiImgs)
            {
                GameTool.SetImgGray(uiimg, bImgGray);
            }
            // A fighting step also grays every earlier button. Those were styled in earlier
            // iterations, so this overrides their own state.
            if (bFighting)
            { 
                for (int j = 0;j<i;j++)
                {
                    var thisEnterTrans = objBtnEnters[j];
                    var uiImgsOth = thisEnterTrans.transform.parent.gameObject.GetComponentsInChildren<UISprite>();
                    foreach (var uiimg in uiImgsOth)
                    {
                        GameTool.SetImgGray(uiimg, true);
                    }
                }
            }

            var UITweens = objEntersTrans.transform.parent.gameObject.GetComponentsInChildren<UITweener>();
            foreach (var tween in UITweens)
            {
                // Tweens run only on an open step. Elsewhere, alpha tweens are left at their end
                // value and scale tweens at their start value before Reset.
                tween.enabled = bFlagOn;
                if (bFlagOn)
                {
                    tween.Play(true);                                   
                }
                else
                {
                    if(tween.GetType().Equals(typeof(TweenAlpha)))
                    {
                        TweenAlpha alpha = (TweenAlpha)tween;
                        alpha.alpha = alpha.to; 
                    }
                    else if(tween.GetType().Equals(typeof(TweenScale)))
                    {
                        TweenScale scale = (TweenScale)tween;
                        scale.scale = scale.from;
                    }
                }
                tween.Reset();
            }
            
        }
    }
    void OnClkShop(GameObject obj)
    {
        object[] oo = new object[]{ ShopType.Endless };
        UIMgr.GetInstence().ShowUI(PathConfig.DynamicShopUI, oo);
    }
    void OnClkEnter(GameObject obj)
    {
        // The clicked object is matched by reference to find its big-step index; a click from an
        // object not in the array does nothing.
        for (int i = 0; i < objBtnEnters.Length; i++)
        {
            if (objBtnEnters[i] == obj)
            {
                EndlessMarchMgr.MarchState state = Singleton<EndlessMarchMgr>.Instance().GetBigStepState(i);
                // Only an open step (or an unlisted state) goes on to the manager's
                // CheckCanEndter. Closed and fighting steps show a tip asking for a reset, and a
                // not-yet-open step returns silently.
                switch (state)
                {
                    case EndlessMarchMgr.MarchState.eOpen:
                        break;
                    case EndlessMarchMgr.MarchState.eClose:
                        {
                            CommonTip.PushMsg(STRDIC_TYPE.MarchCloseNeedReset);
                            return;
                        }                       
                    case EndlessMarchMgr.MarchState.eFighting:
                        {
                            CommonTip.PushMsg(STRDIC_TYPE.MarchFightingNeedReset);
                            return;
                        }
                       
                    case EndlessMarchMgr.MarchState.eNotOpen:
                        return;
                    default:
                        break;
                }
                bool bEnter = Singleton<EndlessMarchMgr>.Instance().CheckCanEndter(i);
                if (!bEnter)
                {
                    return;
                }

                // The buff screen gets -1 followed by the big-step index.
                object[] oo = new object[] { -1,i };
                UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, oo);
                break;
            }
        }

    }
    void OnClkInfo(GameObject obj)
    {
        objPanelInfo.gameObject.SetActive(true);
    }
    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.EndlessStageUI);
    }
    void OnClkReset(GameObject obj)
    {
        // A reset is refused while the first big step is open. Otherwise a confirmation is shown,
        // and the reset request is sent only from its callback.
        if (Singleton<EndlessMarchMgr>.Instance().GetBigStepState(0) == EndlessMarchMgr.MarchState.eOpen)
        {
            CommonTip.PushMsg(STRDIC_TYPE.MarchDonntNeedReset);
            return;
        }
        AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.MarchAskForReset), CallBackReset, SettingMgr.PlayFlag.Play_EndLess_Reset);
    }

    void CallBackReset(GameObject obj)
    {
        // The dialog is closed before the reset request is sent; no redraw is done here.
        AgainToVerify.CloseVerifyUI();
        Singleton<EndlessMarchMgr>.Instance().RqResetEnterCount();
    }
}
