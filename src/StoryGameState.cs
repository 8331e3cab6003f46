/*
 * Story game state. Loading shows the curtain, or goes straight on if it is already up, then makes
 * this the current state and spawns a StoryLoader carrying mStoryID. Unloading destroys every
 * story prefab and the root UI, and resets mStoryID to 1.
 */
using UnityEngine;

public class StoryGameState : GameState
{
	
	private string mName = "Story";
	
	public static GameObject StoryRootUI;
	/// <summary>
	/// StoryManager.PlayStory sets this before it switches to this state. It defaults to 1.
	/// </summary>
	public static int mStoryID = 1;
	
	
	public override string GetName()
	{
		return mName;
	}

	public override void Load ()
	{
        if (Curtain.IsShow)
        {
            LoadCallback();
        }
        else
        {
            Curtain.ShowCurtain(new Curtain.CurtainCallBack(LoadCallback));
        }
	}
	
	public override void UnLoad ()
	{
        mStoryID = 1;
		StoryDesc.DestoryPrefab();
		StoryDialog.DestoryPrefab();
        StoryAnimation.DestoryPrefab();
        StoryBattle.DestoryPrefab();
        StorySkip.DestoryPrefab();
        GameObject.Destroy(StoryRootUI);

        if (Player.PlayerBase.mnStoryID > 0)
        {
            string str = PlayerPrefs.GetString("Account");
            PlayerPrefs.SetInt(str, 1);
        }
	}

    private void LoadCallback()
    {
        GameState.SetState(this);

        GameObject loadgameobj = new GameObject("StoryUILoader");
        loadgameobj.AddComponent<StoryLoader>();
        loadgameobj.GetComponent<StoryLoader>().StoryID = mStoryID;
    }

	public static void SetCurPlayStoryID(int nStoryID)
	{
		mStoryID = nStoryID;
	}
}
