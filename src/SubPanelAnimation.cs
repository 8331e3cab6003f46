/*
 * Plays enter and exit animations for a sub panel by driving optional position, alpha and rotation
 * tweens. In disables the matching out tween of each pair, then resets and plays the in tween, and
 * Out does the reverse.
 */
using UnityEngine;

public class SubPanelAnimation : MonoBehaviour
{
    public TweenPosition mIn = null;
    public TweenPosition mOut = null;
    public TweenAlpha mInAlpha = null;
    public TweenAlpha mOutAlpha = null;
    public TweenRotation mInRotation = null;
    public TweenRotation mOutRotation = null;

    public void In()
    {
        if (mIn != null)
        {
            // Disabling the opposite tween keeps two tweens from driving the same property at
            // once.
            mIn.enabled = true;
            if (mOut != null)
                mOut.enabled = false;
            mIn.Reset();
            mIn.Play(true);
        }

        if (mInAlpha != null)
        {
            mInAlpha.enabled = true;
            if (mOutAlpha != null)
                mOutAlpha.enabled = false;
            mInAlpha.Reset();
            mInAlpha.Play(true);
        }

        if (mInRotation != null)
        {
            mInRotation.enabled = true;
            if (mOutRotation != null)
                mOutRotation.enabled = false;
            mInRotation.Reset();
            mInRotation.Play(true);
        }

        // With no in tweens assigned, the panel is simply activated immediately.
        if (mIn == null && mInAlpha == null && mInRotation == null)
            gameObject.SetActive(true);
    }

    public void Out()
    {
        if (mOut != null)
        {
            if (mIn != null)
                mIn.enabled = false;
            mOut.enabled = true;
            mOut.Reset();
            mOut.Play(true);
        }

        if (mOutAlpha != null)
        {
            if (mInAlpha != null)
                mInAlpha.enabled = false;
            mOutAlpha.enabled = true;
            mOutAlpha.Reset();
            mOutAlpha.Play(true);
        }

        if (mOutRotation != null)
        {
            if (mInRotation != null)
                mInRotation.enabled = false;
            mOutRotation.enabled = true;
            mOutRotation.Reset();
            mOutRotation.Play(true);
        }

        // The object is deactivated here only when no out tween exists; otherwise it stays active
        // after the tweens play.
        if (mOut == null && mOutAlpha == null && mOutRotation == null)
            gameObject.SetActive(false);
    }
}
