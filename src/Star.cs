/*
 * Registers a star with SpaceFlight under its ID, spins it every frame, and checks its distance to
 * the main ship every visualCheckRate seconds. In range, it queues its model bundle with
 * SpaceObjLoader; BundleLoadReady then attaches the model, applies the base class model options,
 * shows the star's label and turns on its collider. Out of range, UnLoadResBody reverses all of
 * that. mObjLoading stops the same model from being queued twice while a request is pending.
 */
using UnityEngine;
using System.Collections;

public class Star : SpaceObj
{
    public int m_StarID = 0;

    private GameObject mSpaceObject;
    private bool mObjLoading;

    public float m_RoatateSpeed = 10f;
    public bool m_NeedTransferEffect = true;

    public float visualRange = 2500f;
    public float visualCheckRate = 1f;

    void Start()
    {
        Init();

        SpaceFlight.RegisterDeploy(m_StarID, gameObject);

        LayerTool.SetLayer(gameObject, LayerMask.NameToLayer("Scene"));
        InvokeRepeating("VisualRangeCheck", 0, visualCheckRate);
    }

    protected override void Update()
    {
        base.Update();
        // Transform.Rotate takes degrees per call, so the spin speed depends on frame rate.
        // Example: a speed of 10 turns 1 degree per frame.
        transform.Rotate(Vector3.down * 0.1f * m_RoatateSpeed);
    }

    /// <summary>
    /// Attaches a copy of the given object under modelNode with its local position and scale reset,
    /// and puts it on the Scene layer.
    /// </summary>
    private void AsyncLoadCallBack(GameObject obj)
    {
        GameObject item = Instantiate(obj) as GameObject;
        item.transform.parent = modelNode;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;

        LayerTool.SetLayer(item, LayerMask.NameToLayer("Scene"));
    }

    void OnClick()
    {
        SpaceFlight.ClickObject((uint)m_StarID);
    }

    void OnDrag(Vector2 delta)
    {
        SpaceFlightCamera.MoveEvent(delta);
    }

    //可视范围判断
    void VisualRangeCheck()
    {
        // The threshold is visualRange times SpaceFlightCamera.VisualRangeScale. Example: 2500
        // times 0.8 gives 2000.
        float distance = Vector3.Distance(SpaceFlight.MainShipPos, transform.position);
        if (distance < visualRange * SpaceFlightCamera.VisualRangeScale)
        {
            if(mSpaceObject==null)
                StartCoroutine(LoadResBody(distance));
            else
                SpaceFlightUI.ShowTargetName((uint)m_StarID);
        }
        else
        {
            if (mSpaceObject != null)
                UnLoadResBody();
        }
    }

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Queues the bundle with its distance and returns without waiting. The result arrives in
    /// BundleLoadReady, where mObjLoading is cleared.
    /// </summary>
    private IEnumerator LoadResBody(float dis)
    {
        if(mObjLoading)
            yield break;
        mObjLoading = true;

        //下面进行加载，无论是否载入过
        SpaceObjLoader.AddLoadList(bundleDir, BundleLoadReady, dis);
    }

    private void BundleLoadReady(GameObject obj)
    {
        if (obj==null)
        {
            return;
        }
        if (modelNode == null)
        {
            return;
        }
        //挂载
        mSpaceObject = NGUITools.AddChild(modelNode.gameObject, obj);
        mObjLoading = false;

        ApplyInitParam();
        SpaceFlightUI.ShowTargetName((uint)m_StarID);          //加载UI
        // The collider is enabled only while a model is present, so clicks reach OnClick only when
        // the star is visible.
        collider.enabled = true;
    }

    private void UnLoadResBody()
    {
        Destroy(mSpaceObject);
        mSpaceObject = null;
        SpaceFlightUI.HideTargetName((uint)m_StarID);            //卸载UI
        collider.enabled = false;
    }

    public int StarID
    {
        get
        {
            return m_StarID;
        }
        set
        {
            m_StarID = value;
        }
    }
}
