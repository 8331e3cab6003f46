/*
 * Fades the alpha of a UIPanel on this object, or otherwise of the first UIWidget in its children,
 * over Duration seconds after Alpha() is called. When a fader whose IsText is false finishes, it
 * tells the parent's StoryDesc to clear its text, hide the story UI and report completion.
 * StoryDesc.OnClick starts the faders on both the portrait and the text when a story ends.
 */
using UnityEngine;

public class StoryAlpha : MonoBehaviour
{
    public float from;
    public float to = 1;
    public float Duration = 1f;
    public bool IsText;
    bool mActive;
    bool mStarted;
    float mStartTime;
    float mfactor;

    Transform mTrans;
    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    UIWidget mWidget;
    UIPanel mPanel;
    public float alpha
    {
        get
        {
            if (mWidget != null)
            {
                return mWidget.alpha;
            }
            else if (mPanel != null)
            {
                return mPanel.alpha;
            }
            // If neither component was found, reads return 0 and writes are ignored.
            return 0;
        }
        set
        {
            if (mWidget != null)
            {
                mWidget.alpha = value;
            }
            else if (mPanel != null)
            {
                mPanel.alpha = value;
            }
        }
    }
    void Awake()
    {
        mPanel = GetComponent<UIPanel>();
        if (mPanel == null)
        {
            mWidget = GetComponentInChildren<UIWidget>();
        }
    }

    void Update()
    {
        if (!mActive) return;
        float delta = Time.deltaTime;
        float time = Time.time;

        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + Duration;
        }
        // Advance the play factor
        float fade = 1f / Duration;
        mfactor += fade * delta;
        mfactor = Mathf.Clamp01(mfactor);
        // At factor 0 the alpha equals to, and at factor 1 it equals from. With the default fields
        // (from 0, to 1), this is a fade-out.
        alpha = Mathf.Lerp(to, from, mfactor);
        // Finished the animation
        if (time >= mStartTime)
        {
            mActive = false;
            if (!IsText)
            {
                // This requires the parent object to carry a StoryDesc component.
                GameObject Obj = gameObject.transform.parent.gameObject;
                StoryDesc storyObj = Obj.GetComponent<StoryDesc>();
                storyObj.DestoryIconographPrefab();
                storyObj.PlayFinish();
            }
        }
    }

    public void Alpha()
    {
        mActive = true;
        mStarted = false;
        mfactor = 0;
    }
}
