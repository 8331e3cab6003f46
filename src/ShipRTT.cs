/*
 * Shows one ship model as a child of this object and keeps it on this object's layer. The model
 * comes either from the bundle named in a LeadShipField table row or from a resource path. Both
 * load routes end in SetShipParam. That call places the model from its ShipParam component, adds
 * scripts for the deploy type, and starts or stops its animations according to mbPlayerAni.
 * mCurShipObj is the single model this object owns, and each load destroys the one it finds there
 * before taking its place. OnEnable and OnDisable hide and restore other UI depending on the
 * current game state.
 */
using UnityEngine;
using System.Collections;

public class ShipRTT : MonoBehaviour
{
    #region 变量
    /// <summary>
    /// Resource path for the path-based load in Start; an empty string skips that load.
    /// </summary>
    public string ShipPath = string.Empty;
    /// <summary>
    /// Table ID for the ID-based load in Start; 0 skips that load. When both this and ShipPath are
    /// set, both loads start, and whichever finishes last leaves its model in place.
    /// </summary>
    public uint ShipTabID;
    public Light lightShow;
    public float RotationSpeed = 1;
    //指示飞船产生的位置，计算施加在他身上的组件及脚本
    public DEPLOY_TYPE mDeployType;
    /// <summary>
    /// The model this object currently owns; it is destroyed before each replacement.
    /// </summary>
    GameObject mCurShipObj;
    bool mbPlayerAni = true;//是否播放动画
    #endregion

    #region 初始化
    void Start()
    {
        if (ShipTabID != 0)
        {
            LoadShipByID(ShipTabID);
        }
        if (string.Empty != ShipPath)
        {
            LoadShipByPath(ShipPath);
        }
    }

    void OnEnable()
    {
        // The state name decides which UI is hidden. Home hides the build list and fires
        // OnShipRttEnable, and Navigate hides the flight UI fonts. OnDisable undoes the same pair.
        string curState = GameState.Current.GetName();
        if (curState == "Home")
        {
            BuildFinishUI_List.Hide();
            EventMgr.FireEvent(EventEnum.OnShipRttEnable, new object[0]);
        }
        else if (curState == "Navigate")
        {
            SpaceFlightUI.HideFontForRTT();
        }

        if (null != mCurShipObj)
        {
            // When the model has an equip_show clip, it is replayed on layer 1 each time this
            // object is enabled again.
            if (mCurShipObj.animation != null && mCurShipObj.animation["equip_show"] != null)
            {
                mCurShipObj.animation["equip_show"].layer = 1;
                mCurShipObj.animation.CrossFade("equip_show");
            }
        }
        if (curState == "Login")
        {
            // In the Login state, this object's own Animation component is switched off, not the
            // model's.
            Animation anim = GetComponent<Animation>();
            anim.enabled = false;
        }
    }

    void OnDisable()
    {
        // With no current game state there is nothing to restore, so the state-specific work is
        // skipped.
        if (GameState.Current == null)
        {
            return;
        }

        string curState = GameState.Current.GetName();
        if (curState == "Home")
        {
            BuildFinishUI_List.Show();
            EventMgr.FireEvent(EventEnum.OnShipRttDisable, new object[0]);
        }
        else if (curState == "Navigate")
        {
            SpaceFlightUI.ShowFontForRTT();
        }
    }

    /// <summary>
    /// 加载船舰模型
    /// </summary>
    /// <param name="nType"></param>
    public void LoadShipByID(uint nType)
    {
        // Coroutines can't be started on an inactive object, so the load is dropped rather than
        // queued. Enabling the object later does not retry it.
        if (false == gameObject.activeSelf)
        {
            return;
        }

        if (null != mCurShipObj)
        {
            // The old model is removed at once, so nothing is shown while the bundle loads.
            DestroyObject(mCurShipObj);
        }

        LeadShipField shiptableData = Table<LeadShipField>.GetField(nType);

        // The table row supplies the bundle directory. The ID is also passed on so it can reach
        // the model's ShipMaterial once the model is loaded.
        StartCoroutine(LoadShipModel(shiptableData.BundleDir, (int)nType));
    }
    #endregion
    #region 鼠标事件
    void OnDrag(Vector2 delta)
    {
    }
    #endregion
    /// <summary>
    /// 加载船舰模型
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="nTabID"></param>
    IEnumerator LoadShipModel(string dir,int nTabID)
    {
        AssetLoader assetloader = new AssetLoader();

        yield return StartCoroutine(assetloader.Load(dir));

        // This is checked again after the wait because another load may have set a model
        // meanwhile; that model is replaced by this one.
        if (null != mCurShipObj)
        {
            DestroyObject(mCurShipObj);
        }

        // The bundle's asset is cloned and the clone is parented under this object, so the
        // localPosition set in SetShipParam is relative to this object.
        mCurShipObj = Instantiate(assetloader.obj) as GameObject;

        mCurShipObj.transform.parent = gameObject.transform;

        SetShipParam(mCurShipObj);

        //设置飞船的图集信息
        ShipMaterial mate = mCurShipObj.GetComponentInChildren<ShipMaterial>();

        if (mate != null)
        {
            // Only models with a ShipMaterial somewhere in their hierarchy receive the table ID.
            mate.SetShipTabID(nTabID);
        }
    }

    /// <summary>
    /// 根据资源路径加载船舰模型
    /// </summary>
    /// <param name="strPath"></param>
    private void LoadShipByPath(string strPath)
    {
        if (false == gameObject.activeSelf)
        {
            return;
        }

        // The model is loaded through UIResHelper, and CallBackModel receives the resulting
        // object, which is used as given rather than cloned.
        UIResHelper.Get(gameObject).LoadRes(gameObject, strPath, new UIResHelper.CallBackLoadRes(CallBackModel));
    }

    /// <summary>
    /// 根据资源路径加载船舰模型
    /// </summary>
    /// <param name="obj"></param>
    private void CallBackModel(GameObject obj)
    {
        //destroy 本地飞船副本

        if (mCurShipObj != null)
        {
            DestroyObject(mCurShipObj);
        }

        // Unlike the bundle route, this route does not parent the object here, and it also shrinks
        // the model's particle systems to size 0.
        mCurShipObj = obj;

        LayerTool.SetLayer(mCurShipObj, gameObject.layer );

        //设置飞船方向大小
        SetShipParam(mCurShipObj);

        //削弱RTT中的醋溜溜效果
        HideParticleSys(mCurShipObj);
    }

    /// <summary>
    /// 设置飞船方向大小
    /// </summary>
    /// <param name="go">飞船GameObject</param>
    void SetShipParam(GameObject go)
    {
        ShipParam param = go.GetComponent<ShipParam>();
        // Without a ShipParam component, the model keeps its imported transform, layer and
        // animation state, and no deploy-type scripts are added.
        if (null == param)
        {
            Debug.LogError("ship Render to Textue Param is NULL");
            return;
        }

        go.transform.localScale = new Vector3(param.ShipScale.x, param.ShipScale.y, param.ShipScale.z);
        // eulerAngles is the world rotation, so the parent's rotation does not add to it, while
        // scale and position are set in local space.
        go.transform.eulerAngles = new Vector3(param.ShipEulerAngles.x, param.ShipEulerAngles.y, param.ShipEulerAngles.z);
        go.transform.localPosition = new Vector3(param.ShipPostion.x, param.ShipPostion.y, param.ShipPostion.z);
        //修改层级
        LayerTool.SetLayer(go, gameObject.layer);
        //增加组件
        DelegateFunctionByDeployType(mDeployType, go);
        //播放默认动作
        if (go.animation != null)
        {
            // PlayAnimation checks mbPlayerAni to decide whether the clip plays or all animations
            // stop.
            PlayAnimation(go);
        }

    }
    /// <summary>
    /// 修饰飞船的醋溜溜
    /// </summary>
    /// <param name="go"></param>
    void ModifyParticleSys( GameObject go )
    {
        UIParticleSysParam[] param = go.GetComponentsInChildren<UIParticleSysParam>();

        for (int i = 0; i < param.Length; i++)
        {
            param[i].ApplyUIParam();
        }
    }
    /// <summary>
    /// 隐藏飞船的醋溜溜
    /// </summary>
    void HideParticleSys( GameObject go )
    {
        // GetComponentsInChildren without arguments skips inactive children, so particle systems
        // that are inactive at this moment keep their size.
        UIParticleSysParam[] param = go.GetComponentsInChildren<UIParticleSysParam>();

        for (int i = 0; i < param.Length; i++)
        {
            param[i].SetParticleSysSize(0);
        }
    }
    /// <summary>
    /// 播放飞船动作
    /// </summary>
    /// <param name="go"></param>
    public void PlayAnimation( GameObject go )
    {
        // The guard checks the current model while the animation calls use go. In the shown
        // callers, go is always mCurShipObj.
        if (null == mCurShipObj)
        {
            return;
        }

        // The clip plays only when the flag is on and the clip exists. For example, with the flag
        // on but no equip_show clip, control falls to the else branch and every animation on the
        // model is stopped.
        if (mbPlayerAni && go.animation != null && go.animation["equip_show"] != null)
        {
            go.animation["equip_show"].layer = 1;
            go.animation.CrossFade("equip_show");
            // StartAnimation then calls Play on every Animation component in the model, and each
            // one plays its default clip.
            StartAnimation();
        }
        else
        {
            StopAnimation();
        }
    }
    public void PlayerAni( bool abFlag)
    {
        mbPlayerAni = abFlag;
        // The new setting is applied immediately. PlayAnimation does nothing when no model is
        // loaded, and the flag then takes effect on the next load.
        PlayAnimation(mCurShipObj);
    }

    /// <summary>
    /// 停止播放动作
    /// </summary>
    void StopAnimation()
    {
        if (mCurShipObj == null)
        {
            return;
        }

        //ship外层animationcomponent
        Animation[] anims = mCurShipObj.GetComponentsInChildren<Animation>();

        // Stops every active Animation component in the model's hierarchy, the root included.
        for (int i = 0; i < anims.Length; ++ i)
        {
            anims[i].Stop();
        }
    }
    /// <summary>
    /// 【重新】播放飞船动作
    /// </summary>
    void StartAnimation()
    {
        if (mCurShipObj == null)
        {
            return;
        }

        //ship外层animationcomponent
        Animation[] anims = mCurShipObj.GetComponentsInChildren<Animation>();

        for (int i = 0; i < anims.Length; ++ i)
        {
            anims[i].Play();
        }
    }

    /// <summary>
    /// 根据不同飞船类型决定动作执行脚本，RTT下飞船火箭推进器通通不执行
    /// </summary>
    /// <param name="mDeployType">飞船类型</param>
    /// <param name="mCurShipObj">飞船gameobject</param>
    private void DelegateFunctionByDeployType(DEPLOY_TYPE mDeployType, GameObject mCurShipObj)
    {
        // STAR, HOME and MINING add SpaceObjectSelfRotate, and every other deploy type adds
        // nothing. The parameters have the same names as the fields, so the values passed in are
        // the ones used.
        switch (mDeployType)
        {
            case DEPLOY_TYPE.STAR:
            case DEPLOY_TYPE.HOME:
            case DEPLOY_TYPE.MINING:
                mCurShipObj.AddComponent<SpaceObjectSelfRotate>();
                break;
            default:
                break;
        }    
    }
}
