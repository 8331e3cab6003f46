/*
 * Enters and leaves the mining scene. Load raises a curtain if one is not already up. LoadCallback
 * then makes this the current state and spawns a MiningLoader, whose coroutine fills the static
 * fields here with the camera, the UI, the float tip template, the map and the point prefabs of
 * the target star. It then hands off to MiningManager through OnLoadOK. UnLoad destroys what the
 * loader created and clears the manager. The statics are read directly by MiningManager and
 * MiningPointObj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MiningGameState : GameState 
{
    public static  GameObject mUI=null;
    public static  GameObject mMap=null;
    public static  GameObject mCamera = null;
    /// <summary>
    /// Loaded point prefabs keyed by their resource path: MiningLoader fills it, MiningManager
    /// instantiates from it when building an area, and UnLoad empties it.
    /// </summary>
    public static  Dictionary<string,Object> mMiningModelTempleteList = new Dictionary<string, Object>();
    /// <summary>
    /// Kept as an uninstantiated template; MiningManager clones it once for each shown point.
    /// </summary>
    public static Object mFloatTip = null;
    private GameObject loadObj = null;
    /// <summary>
    /// Returned by GetName; MiningManager.OneMapEnter switches state by this same string.
    /// </summary>
    private string mName = "Mining";

    /// <summary>
    /// Called last by MiningLoader, after mUI and the prefab templates exist, so the manager can
    /// build the area chosen by the player's level.
    /// </summary>
    public static void OnLoadOK()
    {
        MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>().Show();
        (Singleton<MiningManager>.Instance()).OnStateLoad();
    }

    public override string GetName()
    {
        return mName;
    }

    public override void Load()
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

    public override void UnLoad()
    {
        // Detaches the scene camera first, because the loader parented it under mCamera, and
        // destroying mCamera would otherwise destroy it as well.
        Game.SceneCameraTransform.parent = null;
        if (mUI)
        {
            mUI.SetActive(false);
            GameObject.Destroy(mUI);
            mUI = null;
        }

        if (mMap)
        {
            mMap.SetActive(false);
            GameObject.Destroy(mMap);
            mMap = null;
        }

        if (mCamera)
        {
            mCamera.SetActive(false);
            GameObject.Destroy(mCamera);
            mCamera = null;
        }

        mMiningModelTempleteList.Clear();

        (Singleton<MiningManager>.Instance()).Clear();
        PlayBackSound.Stop();
    }

    void LoadCallback()
    {
        GameState.SetState(this);

        //初始化状态导索
        this.loadObj = new GameObject("MiningLoader");
        this.loadObj.AddComponent<MiningLoader>();

        // Load calls this directly when a curtain is already up and passes it as the curtain's
        // callback otherwise, so either way the curtain is lowered once the loader object exists.
        if (Curtain.IsShow)
        {
            Curtain.HideCurtain();
        }
    }    

    public static GameObject MiningUIObj
    {
        get
        {
            return mUI;
        }
    }

    public static void HideMiningUI()
    {
        mUI.SetActive(false);
    }

    public static void ShowMiningUI()
    {
        mUI.SetActive(true);
    }
}

public class MiningLoader : MonoBehaviour
{
    string mMiningUIPath = Game.LanguageText + "/UI/Component/Capture/CaptureMainUI";
    string mMiningMapPath = "Environment/OreLand";
    string mMiningCameraPath = "Environment/OreCamera";
    string mMiningFloatTipPath = PathConfig.MiningFloatTipUI;
    /// <summary>
    /// Loads the assets one after another, each awaited before the next starts. Clearing loader.obj
    /// after each step keeps a failed load from being taken for the asset loaded before it.
    /// </summary>
    IEnumerator Start()
    {
        AssetLoader loader = new AssetLoader();
        yield return StartCoroutine(loader.Load(mMiningCameraPath));
        if (loader.obj != null)
        {
            GameObject tempobj = (GameObject)GameObject.Instantiate(loader.obj);
            tempobj.transform.localPosition = Vector3.zero;
            tempobj.transform.localScale = Vector3.one;
            tempobj.SetActive(true);
            MiningGameState.mCamera = tempobj;
        }
        loader.obj = null;

        yield return StartCoroutine(loader.Load(mMiningUIPath));
        if (loader.obj != null )
        {
            GameObject tempobj = (GameObject)GameObject.Instantiate(loader.obj);
            tempobj.transform.parent = Game.UICameraTransform;
            tempobj.transform.localScale = Vector3.one;
            tempobj.transform.localPosition = Vector3.zero;
            tempobj.SetActive(true);
            MiningGameState.mUI = tempobj;
            UIMgr.GetInstence().SetStateUIRoot(MiningGameState.mUI);
        }
        loader.obj = null;

        yield return StartCoroutine(loader.Load(mMiningFloatTipPath));
        if (loader.obj != null)
        {
            // Stored without instantiating; it is the template for the float tip of each point.
            MiningGameState.mFloatTip = loader.obj ;
        }
        loader.obj = null;

        yield return StartCoroutine(loader.Load(mMiningMapPath));
        if (loader.obj != null)
        {
            GameObject tempobj = (GameObject)GameObject.Instantiate(loader.obj);
            tempobj.transform.parent = Game.SceneTransform;
            tempobj.transform.localScale = Vector3.one;
            tempobj.transform.localPosition = Vector3.zero;
            tempobj.SetActive(true);
            tempobj.AddComponent<MiningAreaGameObj>();
            MiningGameState.mMap = tempobj;
        }
        // Preloads each distinct prefab used by the mining points of the target star. A path
        // already in the dictionary is skipped, so Add never meets a duplicate key.
        foreach (MiningPointField fd in Table<MiningPointField>.GetElemAt())
        {
            string strPrefab = fd.mPrefab;
            if (fd.mMiningStarID != Player.TargetID) continue;

            if (MiningGameState.mMiningModelTempleteList.ContainsKey(strPrefab))
            {
                continue;
            }
            // Reset before each load so a failed prefab load does not store the previous asset
            // under this path.
            loader.obj = null;
            yield return StartCoroutine(loader.Load(strPrefab));
            if (loader.obj != null)
            {
                MiningGameState.mMiningModelTempleteList.Add(strPrefab,loader.obj);
            }

        }

        // Relies on the camera loaded at the start of this coroutine; UnLoad undoes this
        // parenting.
        Game.SceneCameraTransform.parent = MiningGameState.mCamera.transform;
        PlayBackSound.Play(PlayBackSound.BackSoundType.Mining, false);
        // Destroy takes effect at the end of the frame, so OnLoadOK below still runs.
        Object.Destroy(gameObject);
        MiningGameState.OnLoadOK();
    }
}
