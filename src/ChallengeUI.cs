/*
 * Drives the result panel of a challenge against OtherPlayer. ShowInfo fills the win or fail
 * panel, both names and battle powers, and a result text. Buttons replay the battle or close it
 * behind the curtain, and toggle a battle statistics view.
 */
using UnityEngine;

// 挑战结算ui
public class ChallengeUI : MonoBehaviour
{
    public GameObject objWinPanel = null;
    public GameObject objFailPanel = null;
    public GameObject objBtnReplay = null;
    public GameObject objBtnCalc = null;
    public GameObject objBtnReturn = null;
    public GameObject objBtnClose = null;
    public GameObject objCalcHideObj = null;
    public UILabel labelSelfName = null;
    public UILabel labelTargetName = null;
    public UILabel labelSelfBattle = null;
    public UILabel labelTargetBattle = null;
    public UILabel labelDes = null;
    /// <summary>
    /// Statistics object returned by BattleStatisticUI.Show and parented under this panel. It is
    /// created on the first statistics click and reused afterwards.
    /// </summary>
    GameObject mObjLostList = null;
    public void ShowInfo()
    {
        RefreshUI();
    }

    /// <summary>
    /// Static, so it outlives this panel and must be set through SetAddPhysicalFlag before
    /// RefreshUI reads it.
    /// </summary>
    static bool mbAddPhysical = false;

    public static void SetAddPhysicalFlag(bool abFlag)
    {
        mbAddPhysical = abFlag;
    }

    void Start()
    {
        UIEventListener.Get(objBtnReplay).onClick += OnClkBtnReplay;
        UIEventListener.Get(objBtnCalc).onClick += OnClkBtnCalc;
        UIEventListener.Get(objBtnClose).onClick += OnClkBtnClose;
        UIEventListener.Get(objBtnReturn).onClick += OnClkBtnReturn;
    }

    void OnDestroy()
    {
        if (mObjLostList != null)
        {
            BattleStatisticUI.Hide();
            mObjLostList = null;
        }
    }

    void RefreshUI()
    {
        objWinPanel.SetActive(BattleManager.BattleWin);
        objFailPanel.SetActive(!BattleManager.BattleWin);
        labelSelfName.text = Player.PlayerBase.mszName;
        labelTargetName.text = OtherPlayer.Name;
        string strBattleText = StrDicField.GetStr((STRDIC_TYPE)STRDIC_TYPE.BattleForce);
        labelSelfBattle.text = strBattleText + BattleManager.MyPower.ToString();
        labelTargetBattle.text = strBattleText + OtherPlayer.ArenaData.mBattleValue;
        string strDes = string.Empty;
        // The add-physical flag wins first. Otherwise a friend opponent gets a win or loss text,
        // and a non-friend gets one text regardless of the result.
        if (mbAddPhysical)
        {
            strDes = StrDicField.GetStr((STRDIC_TYPE)STRDIC_TYPE.BattleLearnFromResult_3);
        }
        else if (RelationMgr.IsFriend(OtherPlayer.PlayerGuid))
        {
            if (BattleManager.BattleWin)
            {
                strDes = StrDicField.GetStr((STRDIC_TYPE)STRDIC_TYPE.BattleLearnFromResult_1);
            }
            else
            {
                strDes = StrDicField.GetStr((STRDIC_TYPE)STRDIC_TYPE.BattleLearnFromResult_2);
            }
        }
        else
        {
            strDes = StrDicField.GetStr((STRDIC_TYPE)STRDIC_TYPE.BattleLearnFromResult_4);
        }
        labelDes.text = strDes;
    }

    void OnClkBtnReplay(GameObject obj)
    {
        Curtain.ShowCurtain(RePlayBattle);
    }

    void OnClkBtnCalc(GameObject obj)
    {
        objBtnCalc.SetActive(false);
        objBtnReturn.SetActive(true);
        objCalcHideObj.SetActive(false);
        // The first click creates the statistics panel; later clicks only reactivate the one
        // already parented here.
        if (mObjLostList != null)
        {
            mObjLostList.SetActive(true);
        }
        else
        {
            ShowBattleDetailInfo();
        }
    }

    void OnClkBtnReturn(GameObject obj)
    {
        objBtnCalc.SetActive(true);
        objBtnReturn.SetActive(false);
        objCalcHideObj.SetActive(true);
        if (mObjLostList != null)
        {
            mObjLostList.SetActive(false);
        }
    }

    void OnClkBtnClose(GameObject obj)
    {
        Curtain.ShowCurtain(CurtainReady);
    }

    void RePlayBattle()
    {
        BattlePlayer.RePlayBattle();
    }

    public void CurtainReady()
    {
        BattlePlayer.Close();
        Curtain.HideCurtain();

        BattleDelegate.OnBattleEnd();

        EventArgEx args = new EventArgEx();
        args.Add(BattleManager.Deploy);
        EventMgr.FireEvent(EventEnum.OnBattleEnd, args);

        // A pending level-up shows the congratulation UI and clears the flag, so it shows once. It
        // also plays the level-up sound and triggers level guidance.
        if (Player.Leveluped)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.GratulationLvUpUI);
            Player.Leveluped = false;
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.splayer_Levelup;
            PlayNormalSound.sui_AudioSource.audio.Play();
            // 升级引导任务
            GuidanceManager.TouchGuidancePlayerLv();
        }

        if (AchievementMgr.IsNewAchievement)
        {
            AchievementMgr.ShowAchievementTip();
        }

        // After any level-up, new achievements show a tip, and a win runs the monster-death story
        // with 0.
        if (BattleManager.BattleWin)
        {
            StoryManager.MonsterDieStory(0);
        }
    }

    public void ShowBattleDetailInfo()
    {
        BattleStatisticUI.Show(false, ShowLostCallBack, gameObject);
    }

    void ShowLostCallBack(GameObject obj)
    {
        // Parenting under this panel means the statistics object is destroyed along with it;
        // OnDestroy also hides it through BattleStatisticUI.
        obj.transform.parent = this.transform;
        mObjLostList = obj;
    }
}
