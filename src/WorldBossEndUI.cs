/*
 * Shows the world boss result screen with remaining attempts, the countdown to the activity's end
 * and total damage. Its buttons replay the battle or close it behind a curtain, and one button
 * toggles a battle statistics panel. Start must run first, since it wires the buttons and fills
 * the labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossEndUI : MonoBehaviour
{
    public GameObject objBtnRePlay;

    public GameObject objBtnEnd;

    public UILabel labelAllHurt;

    public UILabel labelLastCount;

    public UILabel labelLastTime;

    public GameObject FightCostBtn;

    public List<GameObject> CurPanelItems = new List<GameObject>();

    private bool showLostList;

    public int normalID = 10200;

    public int returnID = 10158;


    private void Start()
    {
        UIEventListener.Get(objBtnRePlay).onClick += OnReplay;
        UIEventListener.Get(objBtnEnd).onClick += OnEnd;
        // Assigned instead of added, so this replaces any other click handler on the button.
        UIEventListener.Get(FightCostBtn).onClick = FightCostOnClick;
        RefreshUI();
    }


    private void RefreshUI()
    {
        // Remaining attempts are the maximum minus the count so far, for example 5 - 2 shows 3.
        labelLastCount.text = string.Empty + (WorldBossLogic.GetMaxCount() - WorldBossLogic.GetCount());

        bool isOpen = ActivityOpenLogic.IsOpen((int)ActivityMenuTypeID.eWorldBoss);
        long seconds = 0L;
        // When the world boss activity is closed the timer gets zero seconds and stays still.
        if (isOpen)
        {
            // Seconds left are the activity's end time minus the current server time.
            seconds = (long) ActivityOpenLogic.GetRecentlyEndTime((int)ActivityMenuTypeID.eWorldBoss) - (long) Player.GetCurServerTime();
        }
        // The label's TimeLabel clamps a negative value to 0.
        labelLastTime.GetComponent<TimeLabel>().SetTimer(seconds);
        var batMgr = (BG_BattleManager) BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        // Shows the damage stat at index 1 of the shared battle manager.
        labelAllHurt.text = string.Empty + batMgr.Valuate.mStat[1].m_AllDamage;
    }


    private void OnReplay(GameObject obj)
    {
        Curtain.ShowCurtain(RePlayBattle);
    }


    private void RePlayBattle()
    {
        BattlePlayer.RePlayBattle();
    }


    private void OnEnd(GameObject obj)
    {
        Curtain.ShowCurtain(CurtainReady);
    }

    /// <summary>
    /// showLostList tracks which view is up. The first click opens the statistics panel, hides this
    /// panel's items and switches the button text, and the next click reverses all three.
    /// </summary>
    private void FightCostOnClick(GameObject go)
    {
        if (!showLostList)
        {
            showLostList = true;
            BattleStatisticUI.Show(false, ShowLostCallBack, gameObject);
            HideCurrentPanel();
            ShowExtraState();
        }
        else
        {
            showLostList = false;
            BattleStatisticUI.Hide();
            ShowCurrentPanel();
            ShowNormalState();
        }
    }

    private void ShowCurrentPanel()
    {
        foreach (var obj in CurPanelItems)
        {
            obj.SetActive(true);
        }
    }

    private void HideCurrentPanel()
    {
        foreach (var obj in CurPanelItems)
        {
            obj.SetActive(false);
        }
    }

    private void ShowLostCallBack(GameObject obj)
    {
    }


    /// <summary>
    /// Closes the battle player and the curtain and reports the end. It then fires OnBattleEnd with
    /// the deploy and hides this UI.
    /// </summary>
    private void CurtainReady()
    {
        BattlePlayer.Close();
        Curtain.HideCurtain();
        BattleDelegate.OnBattleEnd();
        var argEx = new EventArgEx();
        argEx.Add(BattleManager.Deploy);
        EventMgr.FireEvent(EventEnum.OnBattleEnd, argEx);
        UIMgr.GetInstence().HideUI(PathConfig.WorldBossEndUI);
    }

    private void ShowNormalState()
    {
        // Passing true includes inactive children; only the first label found gets its text key
        // changed.
        var nostate = FightCostBtn.GetComponentsInChildren<UILabel>(true);
        UILabel lab = null;
        if (nostate.Length > 0)
        {
            lab = nostate[0];
        }
        if (lab != null)
        {
            lab.key = normalID;
        }
    }

    private void ShowExtraState()
    {
        var extra = FightCostBtn.GetComponentsInChildren<UILabel>(true);
        UILabel lab = null;
        if (extra.Length > 0)
        {
            lab = extra[0];
        }
        if (lab != null)
        {
            lab.key = returnID;
        }
    }
}
