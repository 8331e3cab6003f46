/*
 * Shows the end-of-stage summary and leaves the stage when its exit button is clicked. In an
 * alliance fuben it shows a fixed tip; otherwise it shows kills and total seconds spent, and
 * remembers a cancel flag passed as its single UI argument.
 */
using UnityEngine;

public class TimeStageEndUI : MonoBehaviour {

    public GameObject objBtnExit;
    public UILabel labelTime;
    private bool mbCannel = false;
    void Start()
    {
        UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;

        RefreshUI();

        //播放播音效
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sstage_3stars;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    void RefreshUI()
    {
        // 依据副本类型显示不同的Text
        if ( Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben() )
        {
            labelTime.text = StrDicField.GetStr( STRDIC_TYPE.AllianceFubenIsEndTip);
            // Returning here leaves mbCannel false, so exit then fires OnLeaveStage without the
            // argument.
            return;
        }

        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.TimeStageEndUI) == 1)
        {
            mbCannel = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.TimeStageEndUI, 0);
        }

        int liTime = Singleton<PvpFubenMgr>.Instance().GetAllCostTime();

        int liKillMonser = Singleton<PvpFubenMgr>.Instance().GetDieMonsterCount();
        string lstrContent = StrDicField.GetStr(STRDIC_TYPE.timestage_endUI_content);
        // The seconds are shown as a raw count, not run through FormatTime.
        lstrContent = string.Format(lstrContent, liKillMonser, liTime);
        labelTime.text = lstrContent;
    }

    void OnClkBtnExit(GameObject obj)
    {
        // Resets the fuben buff and pauses sailing before the leave event fires.
        Player.PlayerBase.muFubenBuffID = uint.MaxValue;
        EventMgr.FireEvent(EventEnum.OnSailPause);
        if (mbCannel)
        {
            EventMgr.FireEvent(EventEnum.OnLeaveStage, 1);
        }
        else
        {
            EventMgr.FireEvent(EventEnum.OnLeaveStage);
        }
        UIMgr.GetInstence().HideUI(PathConfig.TimeStageEndUI);
    }
    string FormatTime(int aiTime)
    {
        string lstr = string.Empty;
        // Pads minutes and seconds to two digits: 125 gives 02:05; minutes are not capped, so 6000
        // gives 100:00.
        int liTime = aiTime / 60;
        if (liTime < 10)
        {
            lstr = lstr + "0";
        }
        lstr = lstr + liTime;
        lstr = lstr + ":";
        liTime = aiTime % 60;
        if (liTime < 10)
        {
            lstr = lstr + "0";
        }
        lstr = lstr + liTime;
        return lstr;
    }
}
