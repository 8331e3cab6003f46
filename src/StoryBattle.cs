/*
 * Replays a recorded battle for the current story. Start registers the static instance and hides
 * the curtain when the game state is Story. It then plays the FilePath entry chosen by the
 * StoryField's mBattleIndex, at normal speed. The skip button is disabled while the battle plays
 * and re-enabled in the end callback, which also ends the story battle UI and hides this screen.
 */
using UnityEngine;
using System.Collections.Generic;


public class StoryBattle : MonoBehaviour
{
    public static StoryBattle mInstance = null;
    public List<string> FilePath = new List<string>();

    void Start()
    {
        mInstance = this;
        if (GameState.Current.GetName() == "Story")
        {
            Curtain.HideCurtain();
        }
        DoStoryEvent(StoryManager.mCurStoryID);
    }

    public void DoStoryEvent(int nStoryID)
    {
        // 查询字段
        StoryField field = Table<StoryField>.GetField(nStoryID);
        if (field == null)
        {
            return;
        }

        StorySkip.SetSkipBtnActive(false);

        // mBattleIndex must be a valid index into FilePath.
        int iFilePath = field.mBattleIndex;
        BattlePlayer.PlaySpeed = 1;
        BattlePlayer.PlayFromFile(FilePath[iFilePath], new BattlePlayer.BattleEndCallBack(BattleEndCallBack), true);
        if (field.mDelayType == 1)
        {
            Invoke("ProcessDealyStory", field.mDelayTime);
        }
    }

    void BattleEndCallBack()
    {
        StorySkip.SetSkipBtnActive(true);
        BattlePlayer.mIsFormFilePlay = false;
        BattleUI.StoryBattleEnd();
        UIMgr.GetInstence().HideUI(PathConfig.StoryBattleUIPath);
    }
    public static void DestoryPrefab()
    {
        if (null!=mInstance)
        {
            UIMgr.GetInstence().HideUI(PathConfig.StoryBattleUIPath);
        }
    }
    void ProcessDealyStory()
    {
        StoryManager.PlayDelayStory();
    }
}
