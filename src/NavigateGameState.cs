/*
 * Game state for space navigation. Load runs LoadCallback at once when the curtain is already up,
 * and otherwise after ShowCurtain. LoadCallback makes this state current, shows the loading
 * message, creates a SpaceLoader and switches the main camera to depth clearing. UnLoad destroys
 * the shared space-flight root and returns the main camera to a detached, reset pose with solid
 * clearing, while SpaceBaseResReady starts music, story and guidance.
 */
using UnityEngine;

public class NavigateGameState : GameState
{
    private string mName = "Navigate";
    public static GameObject mSpaceFlightRoot = null;
    
    public override string GetName()
    {
        return mName;
    }

    public override void Load()
    {        
        if(Curtain.IsShow)
        {
            LoadCallback();
        }
        else
        {
            Curtain.ShowCurtain(LoadCallback);
        }
    }

    void AsyncLoadCallBack(GameObject prefab)
    {
        // Only the first instantiation is kept, so the static root stays single.
        if (mSpaceFlightRoot == null)
        {
            mSpaceFlightRoot = GameObject.Instantiate(prefab) as GameObject;
        }
    }

    public override void UnLoad()
    {
        if (mSpaceFlightRoot != null)
        {
            SpaceFlight.UnLoad();
            GameObject.DestroyObject(mSpaceFlightRoot);
            mSpaceFlightRoot = null;
        }

        Resources.UnloadUnusedAssets();
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        // The navigation camera rig parents the main camera, so the camera is detached and reset
        // here for whatever state follows.
        Camera.main.transform.parent = null;
        Camera.main.transform.position = Vector3.zero;
        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.rotation = Quaternion.Euler(0, 0, 0);

        PlayBackSound.Stop();
    }

    void LoadCallback()
    {
        GameState.SetState(this);
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadScene).mStrContent, 1.5f, true, WaitUpdateType.State);

        GameObject obj = new GameObject("SpaceLoader");
        obj.AddComponent<SpaceLoader>();
        Camera.main.clearFlags = CameraClearFlags.Depth;

        // Player info is requested only while not ready, and SpaceBaseResReady starts guidance
        // only once this data is ready.
        if(!SpacePVPMgr.Instance.DataReady )
        {
            SpacePVPMgr.Instance.RequestBasePlayerInfo();
        }
    }

    public static void SpaceBaseResReady()
    {
        Resources.UnloadUnusedAssets();

        // Outside an instance the navigation music loops; inside one, the instance music plays
        // without looping.
        if (!FubenMgr.IsPlayerInFuben())
        {
            PlayBackSound.Play(PlayBackSound.BackSoundType.Navigate, true);
        }
        else
        {
            PlayBackSound.Play(PlayBackSound.BackSoundType.Fuben, false);
        }
        
        StoryManager.ChangeStateStory(GameState.Current.GetName());
        if(Player.PlayerBase.m_bResetName == 0)
        {
            int nStoryId = (int)GameConfigField.GetValue(GameConfigKeys.SetNameByFuben);
            StoryManager.LeaveFubenStory(nStoryId);
        }

        if (SpacePVPMgr.Instance.DataReady)
        {
            GuidanceManager.ChangeStateGuidance(GameState.Current.GetName());
        }
    }
}
