/*
 * Skip button for story chains. On start it anchors itself to the UI camera, at top-right, or at
 * bottom-right with DialogPosOffset when the UI argument is 1. A click jumps to the last story of
 * the current chain, reports it to the server and saves progress, then either leaves the Story
 * state or destroys the story prefabs.
 */
using UnityEngine;

public class StorySkip : MonoBehaviour
{

    public static StorySkip mInstance = null;
    int mType;
    public Vector2 DialogPosOffset = Vector2.zero;

    void Start()
    {
        // The static instance lets DestoryPrefab and SetSkipBtnActive reach the button.
        mInstance = this;
        gameObject.GetComponent<UIAnchor>().uiCamera = Game.UICameraTransform.camera;
        mType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.SkipButtonPath, 0);

        if (mType == 1)
        {
            gameObject.GetComponent<UIAnchor>().side = UIAnchor.Side.BottomRight;
            gameObject.GetComponent<UIAnchor>().relativeOffset.x = DialogPosOffset.x;
            gameObject.GetComponent<UIAnchor>().relativeOffset.y = DialogPosOffset.y;
        }
        else
        {
            gameObject.GetComponent<UIAnchor>().side = UIAnchor.Side.TopRight;
        }

        GetComponent<UIPanel>().enabled = true;
    }

    void OnClick()
    {
        int nExcueID = StoryManager.mCurStoryID;

        PlatformUtil.TrackEventWithLabel("SkipStory", nExcueID.ToString());
        StoryField Field = Table<StoryField>.GetField(nExcueID);
        // Follows mNextStoryID links to the last row. For example, current story 3 chaining to 4
        // and then 5, whose next is -1, reports 5.
        while (true)
        {
            if (Field.mNextStoryID == -1)      //找末尾节点
            {
                break;
            }
            Field = Table<StoryField>.GetField(Field.mNextStoryID);
        }

        CSUpDateStory xmsg = new CSUpDateStory();
        xmsg.StoryID = (ushort)Field.ID;
        Player.SendMessage(xmsg, Player.GameSession);

        // Saving the last ID, not the current one, keeps the skipped stories from triggering
        // again.
        Player.PlayerBase.mnStoryID = (ushort)Field.ID;

        Game.UICameraTransform.camera.clearFlags = CameraClearFlags.Depth;
        if (GameState.Current.GetName() == "Story")
        {
            if (Field.mIsChangeState == 1 && Field.mGameState != string.Empty)
            {
                GameState.ChangeState(Field.mGameState);
            }
            else
            {
                GameState.ChangeState(SettingMgr.GetGameInitState());
            }
        }
        else           //全部隐藏
        {
            StoryDesc.DestoryPrefab();
            StoryDialog.DestoryPrefab();
            StoryAnimation.DestoryPrefab();
            StoryBattle.DestoryPrefab();
        }
        DestoryPrefab();
    }

    public static void DestoryPrefab()
    {
        // Hiding goes through UIMgr, and only once a button has started.
        if (mInstance != null)
        {
            UIMgr.GetInstence().HideUI(PathConfig.SkipButtonPath);
        }
    }

    public static void SetSkipBtnActive(bool isActive)
    {
        if (mInstance != null)
        {
            mInstance.gameObject.SetActive(isActive);
        }
    }

}
