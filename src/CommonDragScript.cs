/*
 * Decides, for each press, whether the gesture moves this object through UIDragObject or scrolls
 * its panel through UIDragPanelContents. OnPress disables both components, OnDrag sums the drag
 * deltas, and Update makes the choice once and hands the press to the chosen component. If only
 * one component exists, it is chosen at once. On release, a chosen drag puts the target back where
 * it was at press time.
 */
using UnityEngine;

public class CommonDragScript : MonoBehaviour
{
    UIDragPanelContents mDragContent;
    UIDragObject mDragObj;
    bool mbPressed = false;
    /// <summary>
    /// Set once the choice is made for the current press. After that, OnDrag stops summing and
    /// Update stops checking until the next press clears it.
    /// </summary>
    bool mbJudge = false;
    Vector3 mVecBeginPos = Vector3.zero;
    Vector2 mVecDragOffset = Vector2.zero;

    [SerializeField]
    private float horAngle =30;//上下拖的倾斜指定角度
    [SerializeField]
    private float sensitive =10;//灵敏度，小于这个数，会等待方向判定在执行

    void Start()
    {
        mDragObj = gameObject.GetComponent<UIDragObject>();
        mDragContent = gameObject.GetComponent<UIDragPanelContents>();
    }

    void Update()
    {
        if (mbPressed && !mbJudge)
        {
            if (mDragContent == null || mDragObj == null)
            {
                if (mDragObj != null)
                {
                    BeginDrag();
                }
                if (mDragContent != null)
                {
                    BeginScroll();
                }
                mbJudge = true;
            }
            else
            {
                // Vector2.Angle returns 0 to 180 degrees from the rightward axis. Near-horizontal
                // or any downward motion therefore scrolls. For example, offset (3, 10) has length
                // about 10.4, an angle of about 73 degrees and a positive y, so with the defaults
                // it drags.
                if (mVecDragOffset.magnitude >= sensitive)
                {
                    float angle = Vector2.Angle(Vector2.right, mVecDragOffset);
                    if (angle < horAngle || 180 - angle < horAngle || mVecDragOffset.y < 0)
                    {
                        BeginScroll();
                    }
                    else
                    {
                        BeginDrag();
                    }
                    mbJudge = true;
                }
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!mbJudge)
        {
            mVecDragOffset += delta;
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            mbPressed = true;
            mVecDragOffset = Vector2.zero;
            mbJudge = false;
            if (mDragObj != null && mDragObj.target != null)
                mVecBeginPos = mDragObj.target.position;
            if (mDragObj != null)
            {
                // Both components start disabled so that neither acts on the press before the
                // direction is known.
                mDragObj.enabled = false;
            }
            if (mDragContent != null)
            {
                mDragContent.enabled = false;
            }
        }
        else
        {
            mbPressed = false;
            if (mDragObj != null)
            {
                EndDrag();
            }
            if (mDragContent != null)
            {
                EndScroll();
            }
        }

    }
    void BeginDrag()
    {
        mDragObj.enabled = true;
        // The press is forwarded by hand because the component was disabled when the real press
        // arrived. Tweens on the target are stopped so they do not move it during the drag.
        mDragObj.FixTargetPosition();
        mDragObj.OnPress(true);
        if (mDragObj.target != null)
        {
            UITweener[] tweens = mDragObj.target.GetComponents<UITweener>();
            foreach (UITweener child in tweens)
            {
                child.enabled = false;
            }
        }
    }
    void EndDrag()
    {
        // The drag component stays disabled when scroll was chosen or no choice was made, so the
        // position reset is skipped then.
        if (!mDragObj.enabled)
            return;
        if (mDragObj.target != null)
        {
            mDragObj.target.position = mVecBeginPos;
            UITweener[] tweens = mDragObj.target.GetComponents<UITweener>();
            foreach (UITweener child in tweens)
            {
                child.enabled = true;
            }
        }
    }
    void BeginScroll()
    {
        mDragContent.enabled = true;
        mDragContent.draggablePanel.Press(true);
    }
    void EndScroll()
    {
        if (!mDragContent.enabled)
            return;
    }
}
