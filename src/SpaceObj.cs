/*
 * Base for clickable space objects. It records the collider radius and start position in Init and
 * holds a bit set of model setup options. Options toggled before the model has loaded are only
 * stored; the parameterless ApplyInitParam marks the load as done and applies every option that is
 * set. After that, ToggleInitParam applies changes at once. Update calls an empty UpdateInterval
 * every tenth frame.
 */
using System.Collections;
using UnityEngine;

public class SpaceObj : MonoBehaviour {

    public enum ModelInitParamType
    {
        eUseBossScaleFactor = 0,
        eUseBossBattleScaleFactor,
        eUseSealAndTrialMaterials,
        eMax
    }

    public UnityEngine.GUISkin m_GUISkin;
    public SphereCollider m_SphereCol;
    public Camera m_UICamera;

    public Transform modelNode;

    public bool m_IsDrawName = true;
    public Color m_LabelColor = Color.white;

    public string bundleDir = "";

    protected float m_InitSelfRadius;
    protected Vector3 m_InitPos = Vector3.zero;

    protected bool mbLoadResOK = false;
    /// <summary>
    /// One bit per ModelInitParamType below eMax, all off at first.
    /// </summary>
    protected BitArray mModelInitParamToggle = new BitArray((int)ModelInitParamType.eMax, false);

    /// <summary>
    /// Returns early when the bit already has the requested value. That keeps the boss scale factor
    /// from being multiplied or divided twice.
    /// </summary>
    public void ToggleInitParam(ModelInitParamType atype, bool abToggle)
    {
        if (mModelInitParamToggle.Get((int)atype) == abToggle)
        {
            return;
        }
        if (mbLoadResOK)
        {
            ApplyInitParam(atype, abToggle);
        }
        mModelInitParamToggle.Set((int)atype, abToggle);
    }

    /// <summary>
    /// A subclass calls this once its model is attached under modelNode; both branches search
    /// modelNode's children, so the model must be there first.
    /// </summary>
    protected void ApplyInitParam()
    {
        mbLoadResOK = true;

        for (int i = 0; i < mModelInitParamToggle.Length; ++i)
        {
            if (!mModelInitParamToggle.Get(i))
                continue;
            // Only the boss scale factor and the seal-and-trial materials are acted on; other set
            // bits are passed over.
            if (i == (int)ModelInitParamType.eUseBossScaleFactor)
            {
                ApplyInitParam((ModelInitParamType)i, true);
            }
            else if (i == (int)ModelInitParamType.eUseSealAndTrialMaterials)
            {
                var mccArray = modelNode.GetComponentsInChildren<ModelChangeScript>();
                foreach (var mcc in mccArray)
                {
                    mcc.Change(ModelChangeScript.ChangeType.eSealAndTrialMaterials);
                }
            }
        }
    }

    /// <summary>
    /// After loading, this handles only the boss scale factor, so other options toggled at that
    /// point are just recorded. The method returns with a log message if no ModelInitParam is found
    /// under modelNode.
    /// </summary>
    private void ApplyInitParam(ModelInitParamType atype, bool abToggle)
    {
        var mip = modelNode.GetComponentInChildren<ModelInitParam>();
        if (mip == null)
        {
            Debug.Log("No ModelInitParam Script !!!");
            return;
        }

        if (atype == ModelInitParamType.eUseBossScaleFactor)
        {
            var factor = mip.bossScaleFactor; //只接受 至少1.0的值
            // Multiplying to switch on and dividing to switch off restores the original size.
            // Example: a radius of 2 with a factor of 1.5 becomes 3, and back to 2.
            if (abToggle)
            {
                gameObject.GetComponent<SphereCollider>().radius *= factor;
                modelNode.transform.localScale *= factor;
            }
            else
            {
                gameObject.GetComponent<SphereCollider>().radius /= factor;
                modelNode.transform.localScale /= factor;
            }
            // Keeps Radius in step with the scaled collider.
            m_InitSelfRadius = gameObject.GetComponent<SphereCollider>().radius;
        }
    }

    protected virtual void Update()
    {
        if (Time.frameCount % 10 == 0)
        {
            UpdateInterval();
        }
    }

    private void UpdateInterval()
    {
       
    }

    /// <summary>
    /// A missing modelNode defaults to this object's transform. If there is no SphereCollider, the
    /// radius stays at its previous value, which is 0 unless it was set before.
    /// </summary>
    public virtual void Init()
    {
        if (modelNode == null)
        {
            modelNode = transform;
        }

        m_SphereCol = GetComponent<SphereCollider>();
        if (m_SphereCol != null)
        {
            m_InitSelfRadius = m_SphereCol.radius;
        }

        m_InitPos = transform.position;
    }

    public float Radius
    {
        get { return m_InitSelfRadius; }
    }
}
