/*
 * Runs the battle result screen: Start plays the win or loss sound and hooks up the buttons, and
 * ShowInfo picks the victory or failure list and panel from BattleManager.BattleWin and subscribes
 * OnLoadOk to a PanelLoader callback. Both lost-list buttons toggle, through showLostList, between
 * the current list and the BattleStatisticUI view, and swap the key of battleLostBtnV's label
 * between normalID and returnID. Closing and replaying both go through Curtain.ShowCurtain, and
 * CurtainReady then tears down the battle and handles level-up, achievement and story follow-ups.
 * currentList is set only in ShowInfo, so ShowInfo must run before either toggle method.
 */
using UnityEngine;
public class BattleCalculate : MonoBehaviour
{
    public BattleFailedPanel failedPanel;
    public BattleVictoryPanel victoryPanel;

    public GameObject battleLostBtnV;
    public GameObject battleLostBtnF;

    public GameObject listV;
    public GameObject listF;

    public GameObject BattleReplay;

    /// <summary>
    /// Label key shown on the lost-list button while the result list is visible; returnID is used
    /// while the statistics view is shown.
    /// </summary>
    public int normalID = 10200;
    public int returnID = 11080;

    /// <summary>
    /// Either listV or listF, chosen by the battle outcome in ShowInfo; it stays null until then.
    /// </summary>
    GameObject currentList;

    /// <summary>
    /// Set only by ShowLostCallBack, so OnDestroy hides the statistics view only if it was actually
    /// created.
    /// </summary>
    GameObject lostList;

    bool showLostList;

    void Start()
    {
        UIEventListener.Get(battleLostBtnV).onClick = OnBattleLostBtnClick;
        UIEventListener.Get(battleLostBtnF).onClick = OnBattleLostBtnClick;
        UIEventListener.Get(BattleReplay).onClick = OnBattleReplay;
        if (BattleManager.BattleWin)
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightwin;
        }
        else
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightfaile;
        }
        // The shared source's clip is replaced before playing, so only the outcome sound plays
        // here.
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    void OnDestroy()
    {
        if (lostList != null)
        {
            BattleStatisticUI.Hide();
            lostList = null;
        }

        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
    }

    void OnBattleLostBtnClick(GameObject obj)
    {
        if (!showLostList)
        {
            showLostList = true;
            ShowBattleLost();
        }
        else
        {
            showLostList = false;
            ShowCurrentPanel();
        }
    }

    public void ShowInfo(string str)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (BattleManager.BattleWin)
        {
            currentList = listV;

            failedPanel.gameObject.SetActive(false);

            victoryPanel.Show();
        }
        else
        {
            currentList = listF;
            victoryPanel.gameObject.SetActive(false);

            failedPanel.Show();

            // On a loss the statistics view opens at once, but showLostList stays false.
            ShowBattleLost(false);
        }

        PanelLoader pd = GetComponent<PanelLoader>();

        if (null == pd)
        {
            // AddComponent is followed by a fresh GetComponent, so pd refers to the new loader.
            gameObject.AddComponent<PanelLoader>();
            pd = GetComponent<PanelLoader>();
        }

        if (null != pd)
        {
            pd.onCallback += new PanelLoader.OnCallback(OnLoadOk);
        }
    }

    private void OnLoadOk()
    {
        if (BattleManager.BattleWin)
        {
            // A win only closes itself when auto-execution is on; otherwise the player closes the
            // screen manually.
            if (!FubenMgr.IsAutoExec()) return;
            EndBattle();
        }
        else
        {
            //自动战斗切磋索战斗失败则取消自动战斗
            FubenMgr.SetAutoExec(false);
            // The notice's button callback only closes the verify UI.
            AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.FubenAutoExecFunClose), NullDealCallback, SettingMgr.PlayFlag.Play_None);
        }
    }

    private void NullDealCallback(GameObject obj)
    {
        AgainToVerify.CloseVerifyUI();
    }

    public void EndBattle()
    {
        Curtain.ShowCurtain(CurtainReady);
    }

    public void ShowCurrentPanel()
    {
        // Passing true also finds labels on inactive children; only the first label found gets its
        // key changed.
        UILabel[] ls = battleLostBtnV.GetComponentsInChildren<UILabel>(true);
        UILabel lab = null;

        if (ls.Length > 0)
        {
            lab = ls[0];
        }

        if (lab != null)
        {
            lab.key = normalID;
        }

        currentList.SetActive(true);

        BattleStatisticUI.Hide();
    }

    public void ShowBattleLost()
    {
        ShowBattleLost(false);
    }

    public void ShowBattleLost(bool bShowAtOnce)
    {
        UILabel[] ls = battleLostBtnV.GetComponentsInChildren<UILabel>(true);
        UILabel lab = null;

        if (ls.Length > 0)
        {
            lab = ls[0];
        }

        if (lab != null)
        {
            lab.key = returnID;
        }

        // The result list is hidden, and the statistics view is shown in its place.
        currentList.SetActive(false);

        BattleStatisticUI.Show(bShowAtOnce, ShowLostCallBack, gameObject);
    }

    private void ShowLostCallBack(GameObject obj)
    {
        // Parenting the created view under this screen keeps it with the result panel, and storing
        // it lets OnDestroy hide it.
        obj.transform.parent = this.transform;

        lostList = obj;
    }

    public void CurtainReady()
    {
        // The order matters: the player is closed before the curtain hides, and the battle-end
        // delegate and event fire after that.
        BattlePlayer.Close();

        Curtain.HideCurtain(BattlePlayer.HideCurtainEnd);

        BattleDelegate.OnBattleEnd();

        EventArgEx e = new EventArgEx();
        // The event carries BattleManager.Deploy as its argument.
        e.Add(BattleManager.Deploy);
        EventMgr.FireEvent(EventEnum.OnBattleEnd, e);

        //主角升级
        if (Player.Leveluped)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.GratulationLvUpUI);
            // The flag is cleared straight away, so the level-up UI and sound play once per
            // level-up.
            Player.Leveluped = false;

            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.splayer_Levelup;
            PlayNormalSound.sui_AudioSource.audio.Play();

            GuidanceManager.TouchGuidancePlayerLv();
        }

        //获得成就
        if (AchievementMgr.IsNewAchievement)
        {
            AchievementMgr.ShowAchievementTip();
        }

        if (BattleManager.BattleWin)
        {
            // Only a win triggers the monster-death story step.
            StoryManager.MonsterDieStory(0);
        }
    }


    private void OnBattleReplay(GameObject go)
    {
        Curtain.ShowCurtain(RePlayBattle);
    }
    private void RePlayBattle()
    {
        BattlePlayer.RePlayBattle();
    }

}
