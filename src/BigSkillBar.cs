/*
 * A banner that slides from fromTrans to toTrans along an animation curve and destroys itself once
 * its lifetime runs out, calling its callback first. The owner calls Play once and then UpdateProc
 * with elapsed time each frame.
 */
using UnityEngine;

public class BigSkillBar : MonoBehaviour {

    public SimpleCallBack callBack;

    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private Transform fromTrans;
    [SerializeField]
    private Transform toTrans;
    [SerializeField]
    private UISprite showSprite;

    /// <summary>
    /// Elapsed seconds, compared against maxLifeTime (3 by default). It is also the curve's input,
    /// so the curve's time axis runs in seconds.
    /// </summary>
    private float mLifeTime;
    [SerializeField]
    private float maxLifeTime = 3;

    private Transform mTransCache;

    public Transform TransCache
    {
        get
        {
            if (mTransCache == null)
            {
                mTransCache = transform;
            }
            return mTransCache;
        }
        set { mTransCache = value; }
    }

    private bool mRun = true;
    /// <summary>
    /// While running, each call adds s and repositions the bar. On the first call after mLifeTime
    /// reaches maxLifeTime it stops, fires the callback and destroys the object, so later calls do
    /// nothing. Example: with a 3 s lifetime and 1 s steps, the third call reaches 3 and the fourth
    /// finishes.
    /// </summary>
    public void UpdateProc(float s)
    {
        if (!mRun) { return; }

        if (!ProcDone)
        {
            mLifeTime += s;
            UpdateBarPos();
        }
        else
        {
            mRun = false;
            ProcFinished();
        }
    }

    private void UpdateBarPos()
    {
        float f = curve.Evaluate(mLifeTime);
        // Vector3.Lerp clamps its factor to 0..1, so curve values outside that range pin the bar
        // to an end point.
        Vector3 targetPos = Vector3.Lerp(fromTrans.localPosition, toTrans.localPosition, f);
        this.TransCache.localPosition = targetPos;
    }

    private bool ProcDone
    {
        get
        {
            return mLifeTime >= maxLifeTime;
        }
    }

    private void ProcFinished()
    {
        if (callBack != null)
        {
            callBack.Invoke();
        }

        GameObject.Destroy(this.gameObject);
    }

    public void SetSprite(GameObject atlas, string sprite)
    {
        showSprite.atlas = atlas.GetComponent<UIAtlas>();
        showSprite.spriteName = sprite;
    }

    /// <summary>
    /// Places the bar at its curve start before activating it, so the first visible frame already
    /// uses the curve position.
    /// </summary>
    public void Play()
    {
        mRun = true;
        UpdateBarPos();
        this.gameObject.SetActive(true);
    }
}
