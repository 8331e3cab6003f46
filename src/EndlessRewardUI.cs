/*
 * Shows the reward panel when a box is reached and claims it on the button, for whichever of
 * endless run, PvP defence or alliance instance is active. Start activates the first tween; each
 * finish activates the next, and when the second finishes the third is activated and the panel
 * filled at once without waiting for it. Claiming always closes this UI, and in auto mode the
 * claim fires half a second after sprite resources load.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessRewardUI : MonoBehaviour
{
    public GameObject objBtnGet;
    public GameObject objAwardPanel;
    public UITweener tweener1;
    public UITweener tweener2;
    public UITweener tweener3;
    public UILabel labelSpc;
    public UISprite spriteSpc;
    public UILabel labelAllianceMoney;
    public UISprite spriteAllianceMoney;
    public CommonAwardItemInfo[] awardScript;

    void Awake()
    {
        UIEventListener.Get(this.objBtnGet).onClick += this.OnClkBtnGet;
        // Panel and tweens start hidden so the Start chain reveals them in order.
        this.objAwardPanel.SetActive(false);
        this.tweener1.gameObject.SetActive(false);
        this.tweener2.gameObject.SetActive(false);
        this.tweener3.gameObject.SetActive(false);
    }
    void RefreshAward()
    {
        if (EndlessMarchMgr.Instance().IsInEndlessMarch())
        {
            RefreshAward_Endless();
        }
        else if (PvpFubenMgr.Instance().IsInPvpFubenDefend())
        {
            RefreshAward_PvpDefend();
        }
        else if (AllianceFubenMgr.Instance().IsInAllianceFuben())
        {
            RefreshAward_AllianceFuben();
        }

        // Sprites load after the slots are set; the load callback is the only path to auto-claim.
        UIResHelper.LoadSpriteRes(this.gameObject, OnLoadResOk);
    }
    void OnLoadResOk()
    {
        if (FubenMgr.IsAutoExec())
        {
            // Invoke finds AutoFun by name, so renaming that method would stop auto-claim.
            Invoke("AutoFun", 0.5f);
        }
    }
    void AutoFun()
    {
        OnClkBtnGet(null);
    }
    void RefreshAward_PvpDefend()
    {
        List<int> awardIds = PvpFubenMgr.Instance().GetAward();
        // Slot 0 is the award ID and slot 1 a time bonus drawn with its own sprite and label, e.g.
        // a config of 30 reads "+30s"; later slots get ID 0. awardIds needs at least one element.
        for (int i = 0; i < awardScript.Length; i++)
        {
            if (i == 0)
            {
                awardScript[i].SetAwardID(awardIds[0]);
            }
            else if (i == 1)
            {
                awardScript[i].Getlabel().gameObject.SetActive(false);
                awardScript[i].GetSprite().gameObject.SetActive(false);
                this.spriteSpc.gameObject.SetActive(true);

                int timeAdd = (int)GameConfigField.GetValue(GameConfigKeys.PVPDefendBoxAddTime);
                this.labelSpc.text = "+" + timeAdd + "s";
                this.labelSpc.gameObject.SetActive(true);
                awardScript[i].gameObject.SetActive(true);
            }
            else
            {
                awardScript[i].SetAwardID(0);
            }
        }
    }
    void RefreshAward_AllianceFuben()
    {
        int liStep = (int)AllianceFubenMgr.Instance().GetStep();
        AllianceFubenField eTab = Table<AllianceFubenField>.GetField(liStep);

        for (int i = 0; i < awardScript.Length; i++)
        {
            if (i == 0)
            {
                awardScript[i].SetAwardMoney(eTab.miBoxMoneyType, eTab.miBoxMoneyNum);
            }
            else if (i == 1)
            {
                // Slot 1 prefers the player's award ID; without one it shows the box's alliance
                // money by moving the shared sprite and label onto this slot's positions, or ID 0
                // when there is no money.
                int awardId = (int)AllianceFubenMgr.Instance().GetPlayerData().mAwardIds[0];
                if (awardId > 0)
                {
                    awardScript[i].SetAwardID(awardId);
                }
                else if (eTab.miBoxAllianceMoney <= 0)
                {
                    awardScript[i].SetAwardID(0);
                }
                else
                {
                    awardScript[i].Getlabel().gameObject.SetActive(false);
                    awardScript[i].GetSprite().gameObject.SetActive(false);
                    this.labelAllianceMoney.text = "x" + eTab.miBoxAllianceMoney;

                    this.spriteAllianceMoney.gameObject.SetActive(true);
                    this.labelAllianceMoney.gameObject.SetActive(true);

                    spriteAllianceMoney.transform.parent = awardScript[i].GetSprite().transform.parent;
                    spriteAllianceMoney.transform.localPosition = awardScript[i].GetSprite().transform.localPosition;

                    labelAllianceMoney.transform.parent = awardScript[i].Getlabel().transform.parent;
                    labelAllianceMoney.transform.localPosition = awardScript[i].Getlabel().transform.localPosition;
                    awardScript[i].gameObject.SetActive(true);
                }
            }
            else
            {
                // Later slots show alliance money only when an award ID and money both exist, e.g.
                // award 5 and money 10 put the award in slot 1 and "x10" here; the shared sprite
                // and label are not moved in this branch.
                int awardId = (int)AllianceFubenMgr.Instance().GetPlayerData().mAwardIds[0];
                if (eTab.miBoxAllianceMoney <= 0 || awardId <= 0)
                {
                    awardScript[i].SetAwardID(0);
                }
                else
                {
                    awardScript[i].Getlabel().gameObject.SetActive(false);
                    awardScript[i].GetSprite().gameObject.SetActive(false);
                    this.labelAllianceMoney.text = "x" + eTab.miBoxAllianceMoney;
                    this.spriteAllianceMoney.gameObject.SetActive(true);
                    this.labelAllianceMoney.gameObject.SetActive(true);
                    awardScript[i].gameObject.SetActive(true);
                }
            }
        }
    }
    void RefreshAward_Endless()
    {
        EndlessAward rAward = EndlessMarchMgr.Instance().GetEndlessAward();
        int aiCurBigStep = EndlessMarchMgr.Instance().GetCurBigStep();
        EndlessField eTab = Table<EndlessField>.GetField(aiCurBigStep + 1);

        // Loops over the award array, so awardScript needs at least as many slots: slot 0 is an
        // ID, slot 1 an amount in the stage's regular currency, slot 2 endless money already
        // boosted by GetEndlessAward.
        for (int i = 0; i < rAward.mAwardIDs.Length; i++)
        {
            int sAward = rAward.mAwardIDs[i];
            if (i == 0)
            {
                awardScript[i].SetAwardID(sAward);
            }
            else if (i == 1)
            {
                awardScript[i].SetAwardMoney(eTab.miRegularAwardMoneyType, sAward);
            }
            else if (i == 2)
            {
                if (sAward > 0)
                {
                    int lvip = Player.GetVIPLevel();
                    // The preview uses the VIP row for the player's level, including level 0, and
                    // multiplies by its mEndlessDouble.
                    VipInfoField vtab = Table<VipInfoField>.GetField(lvip);
                    awardScript[i].SetAwardMoney((int)CurrencyType.ENDLESSMONEY, sAward * vtab.mEndlessDouble);
                }
                else
                {
                    awardScript[i].SetAwardID(0);
                }
            }
            else
            {
                awardScript[i].SetAwardID(0);
            }
        }
    }

    void Start()
    {
        this.tweener1.gameObject.SetActive(true);
        UITweener t1 = this.tweener1 as UITweener;
        // Each onFinished handler activates the next tween; tweener3's own finish is never
        // awaited.
        t1.onFinished += this.OnFinished1;
    }
    void OnFinished1(UITweener tween)
    {
        this.tweener2.gameObject.SetActive(true);
        UITweener t2 = this.tweener2 as UITweener;
        t2.onFinished += this.OnFinished2;
    }
    void OnFinished2(UITweener tween)
    {
        this.tweener3.gameObject.SetActive(true);
        this.OnFinished3(tween);
    }
    void OnFinished3(UITweener tween)
    {
        this.objAwardPanel.SetActive(true);
        this.RefreshAward();
    }

    void OnClkBtnGet(GameObject obj)
    {
        // Claims for the active mode, PvP defence also opening the stage-end UI once the instance
        // has ended; the panel is hidden even when no mode matched. obj is not read, and AutoFun
        // passes null.
        if (EndlessMarchMgr.Instance().IsInEndlessMarch())
        {
            EndlessMarchMgr.Instance().RqGetAward();
        }
        else if (PvpFubenMgr.Instance().IsInPvpFubenDefend())
        {
            PvpFubenMgr.Instance().RqGetAward();

            if (PvpFubenMgr.Instance().IsFubenEnd())
            {
                UIMgr.GetInstence().ShowUI(PathConfig.TimeStageEndUI, true);
            }
        }
        else if (AllianceFubenMgr.Instance().IsInAllianceFuben())
        {
            AllianceFubenMgr.Instance().RqGetBoxAward();
        }

        UIMgr.GetInstence().HideUI(PathConfig.EndlessRewardUI);
    }
}
