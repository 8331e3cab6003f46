/*
 * Loads and tears down the home screen, which is made of a camera, a UI and a map. Load registers
 * LoadFinish with HomeUI and Home, then either spawns a HomeLoader directly or shows the curtain
 * first and spawns it from LoadCallback. HomeLoader instantiates the three prefabs in order and
 * stores them in the static fields, which UnLoad, SetActive and the static helpers later read.
 * Only once LoadFinish has seen both the UI and the map report in does it start music, drop the
 * wait indicator and curtain, and hand over to story and guidance.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeGameState : GameState
{
    private string mName = "Home";
    
    /// <summary>
    /// Completion flags for the two parts LoadFinish waits on; the camera has no flag and does not
    /// gate completion.
    /// </summary>
    private bool mbHomeUILoad = false;
    private bool mbHomeMapLoad = false;

	private GameObject loadObj;

    public enum PreType
    {
        HomeCamera,
        HomeUI,
        HomeMap,
    }

    public static GameObject mHomeUI = null;
    public static GameObject mHomeMap;
    public static GameObject mHomeCamera;

    public override string GetName()
    {
        return mName;
    }

    public override void Load()
    {
        HomeDataSource.ClearOther();
        Load(false);
    }

	/// <summary>
	/// With lbIgnoreState true, the loader is spawned immediately, with no SetState call, no
	/// curtain and no wait indicator. Otherwise LoadCallback runs now if the curtain is already up,
	/// or after ShowCurtain finishes.
	/// </summary>
	public void Load(bool lbIgnoreState)
	{
        // The flags are cleared before the callbacks are registered, so a reload waits for fresh
        // reports from both parts.
        mbHomeUILoad = false;
        mbHomeMapLoad = false;

        HomeUI.SetCallBack(new HomeUI.LoadCallBack(LoadFinish));
        Home.SetCallBack(new Home.LoadCallBack(LoadFinish));

        if (lbIgnoreState)
        {
			GameObject lobj = new GameObject("HomeLoader");
			lobj.AddComponent<HomeLoader>();
        }
        else
        {
            if (Curtain.IsShow)
            {
                LoadCallback();
            }
            else
            {
                Curtain.ShowCurtain(LoadCallback);
            }
        }
	}

    public override void UnLoad()
    {
        // The scene camera is detached first because HomeLoader parents it under mHomeCamera, and
        // destroying that object would otherwise take the scene camera with it.
        Game.SceneCameraTransform.parent = null;

        if (mHomeUI)
        {
            // Objects are deactivated before Destroy because Destroy only takes effect at the end
            // of the frame.
            mHomeUI.SetActive(false);
            HomeUI.ResetStaticData();
            GameObject.Destroy(mHomeUI);
            mHomeUI = null;
        }
        if (mHomeMap)
        {
            mHomeMap.SetActive(false);
            GameObject.Destroy(mHomeMap);
            mHomeMap = null;
        }
        if (mHomeCamera)
        {
            mHomeCamera.SetActive(false);
            GameObject.Destroy(mHomeCamera);
            mHomeCamera = null;
        }
        mbHomeUILoad = false;
        mbHomeMapLoad = false;

        Home.ResetStaticData();
        PlayBackSound.Stop();
        HaloBuildHelper.UnLoad();
    }

    /// <summary>
    /// Marks this state as current and shows the wait indicator before spawning the loader, so the
    /// indicator stays up while the assets load.
    /// </summary>
    void LoadCallback()
    {
        GameState.SetState(this);
		WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.LoadScene).mStrContent , 1.5f , true, WaitUpdateType.State);

		loadObj = new GameObject("HomeLoader");
		loadObj.AddComponent<HomeLoader>();
    }

    /// <summary>
    /// Runs through the callbacks registered with HomeUI and Home. A HomeCamera report changes no
    /// flag, so, for example, UI then camera leaves the map flag false and nothing below runs yet.
    /// </summary>
    void LoadFinish(PreType type)
    {
        if (type == PreType.HomeUI)
        { 
            mbHomeUILoad = true;
        }
        else if (type == PreType.HomeMap)
        {
            mbHomeMapLoad = true;
        }

        if (mbHomeUILoad && mbHomeMapLoad)
        {
            PlayBackSound.Play(PlayBackSound.BackSoundType.Home , true);
            WaitUpdate.CloseWaitUpdate();
			loadObj = null;

            if (Curtain.IsShow)
            {
                Curtain.HideCurtain( this.CurtainHideDone );
            }

            WaitUpdate.CloseWaitUpdate();
            StoryManager.ChangeStateStory(this.GetName());
            HomeUIBase.ChangeStateShowHomeUI();

            // Guidance starts only once the player's story ID has reached the configured
            // StartGuidance value.
            if (Player.PlayerBase.mnStoryID >= GameConfigField.GetValue( GameConfigKeys.StartGuidance ) )
            {
                GuidanceManager.ChangeStateGuidance(this.GetName());
            }
        }
    }

    public override void SetActive(bool active)
    {
        if (mHomeUI)
        {
            mHomeUI.SetActive(active);
        }
        if (mHomeMap)
        {
            mHomeMap.SetActive(active);
        }
        if (mHomeCamera)
        {
            mHomeCamera.SetActive(active);
        }
    }

    /// <summary>
    /// Both helpers require mHomeUI to be loaded, since they dereference it without a check.
    /// </summary>
    public static void HideHomeUI()
    {
        mHomeUI.SetActive(false);
    }

    public static void ShowHomeUI()
    {
        mHomeUI.SetActive(true);
    }

    public static void SetHomeSceneActive(bool bactive)
    {
        if (mHomeMap)
        {
            mHomeMap.SetActive(bactive);
        }
    }

    public static GameObject HomeUIObj
    {
        get { return mHomeUI; }
    }

    /// <summary>
    /// Invoked by the curtain once it has finished hiding, so LoginHangEnd comes after the home
    /// screen is visible.
    /// </summary>
    private void CurtainHideDone()
    {
        Singleton<HangManager>.Ins.LoginHangEnd();
    }
}

public class HomeLoader : MonoBehaviour
{		
	string mHomePath = Game.LanguageText + "/UI/Component/HomeUI/HomeUI";
	string mMapPath = "Environment/HomeLand";
	string mCameraPath = "Environment/HomeCamera";		

	/// <summary>
	/// Loads camera, UI and map one after another with a single AssetLoader, clearing obj between
	/// loads so a failed load is not mistaken for the previous asset. The loader destroys its own
	/// GameObject when it is done.
	/// </summary>
	IEnumerator Start()
	{				
		AssetLoader nLoader = new AssetLoader();	
		yield return StartCoroutine(nLoader.Load(mCameraPath));		
		if(nLoader.obj != null)
		{						
			GameObject nHomeCamera = Instantiate(nLoader.obj) as GameObject;
			nHomeCamera.transform.localPosition = Vector3.zero;
			nHomeCamera.transform.localScale = Vector3.one;
			nHomeCamera.SetActive(true);
			HomeGameState.mHomeCamera = nHomeCamera;
		}		
		nLoader.obj = null;
		yield return StartCoroutine(nLoader.Load(mHomePath));				
		if(nLoader.obj != null)
		{			
			GameObject nHomeUI = Instantiate(nLoader.obj) as GameObject;			
            // The UI is parented under the UI camera before its local transform is reset, so the
            // reset values are relative to that camera.
            nHomeUI.transform.parent = Game.UICameraTransform;			
			nHomeUI.transform.localScale = Vector3.one;
            nHomeUI.transform.localPosition = Vector3.zero;
			nHomeUI.SetActive(true);
			HomeGameState.mHomeUI = nHomeUI;
			UIMgr.GetInstence().SetStateUIRoot(nHomeUI);
		}		
		nLoader.obj = null;
		yield return StartCoroutine(nLoader.Load(mMapPath));			
		if(nLoader.obj != null)
		{			
			GameObject nHomeMap = Instantiate(nLoader.obj) as GameObject;
			nHomeMap.transform.localScale = Vector3.one;
			nHomeMap.transform.localPosition = Vector3.zero;
			nHomeMap.SetActive(true);			
			HomeGameState.mHomeMap = nHomeMap;
		}				
		// The scene camera follows the home camera from here until UnLoad detaches it.
		Game.SceneCameraTransform.parent = HomeGameState.mHomeCamera.transform;				
		Destroy(this.gameObject);		
	}

    /// <summary>
    /// If a bundle file exists at the cache path, it is fetched with WWW; otherwise the prefab is
    /// instantiated from Prefabs and finished at once. If WWW reports an error, no object is
    /// created and no static field is set.
    /// </summary>
    IEnumerator LoadHomePre(string strPath, HomeGameState.PreType type)
    {
        WWW wwwPrefab = null;
        string CachePath = AssetBundleVersion.mAssetBundlesPath + strPath + "/" + Path.GetFileName(strPath) + ".assetbundle";
        if (File.Exists(CachePath))
        {
            wwwPrefab = new WWW("file:///" + AssetBundleVersion.mAssetBundlesPath + strPath + ".assetbundle");
        }
        else
        {
            GameObject gameObj = Prefabs.Instantiate(strPath + "/" + Path.GetFileName(strPath));
            this.LoadFinishHomePre(gameObj, type);
            yield break;
        }


        yield return wwwPrefab;

        if (string.IsNullOrEmpty(wwwPrefab.error))
        {
            GameObject gameObj = GameObject.Instantiate(wwwPrefab.assetBundle.mainAsset) as GameObject;
            this.LoadFinishHomePre(gameObj, type);
            // Unload(false) frees the bundle but keeps the object that was just instantiated from
            // it.
            wwwPrefab.assetBundle.Unload(false);
        }
    }

    /// <summary>
    /// Stores the object in the static field that matches its type, parenting only the UI. It then
    /// resets the transform and activates the object.
    /// </summary>
    private void LoadFinishHomePre(GameObject gameObj, HomeGameState.PreType type)
    {
        switch (type)
        {
            case HomeGameState.PreType.HomeCamera:
                HomeGameState.mHomeCamera = gameObj;
                break;
            case HomeGameState.PreType.HomeUI:
                gameObj.transform.parent = Game.UICameraTransform;
                HomeGameState.mHomeUI = gameObj;
                break;
            case HomeGameState.PreType.HomeMap:
                HomeGameState.mHomeMap = gameObj;
                break;
        }
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localScale = Vector3.one;
        gameObj.SetActive(true);
    }



}
