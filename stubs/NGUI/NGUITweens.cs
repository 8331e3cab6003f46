// Part of the small working replacement for the NGUI UI kit: tweens, springs and the typewriter effect.
using UnityEngine;

/// <summary>Base of components that keep running when the game's time scale is changed.</summary>
public class IgnoreTimeScale : MonoBehaviour
{
}

/// <summary>Moves a value from `from` to `to` over `duration` seconds, one step a frame, then reports.</summary>
public abstract class UITweener : IgnoreTimeScale
{
    public enum Style { Once, Loop, PingPong }

    public delegate void OnFinished(UITweener tween);

    public Style style = Style.Once;
    public float duration = 1f;
    /// <summary>Object sent the message callWhenFinished when the tween ends.</summary>
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;

    float mFactor;
    internal float mDirection = 1f;

    protected void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += step * mDirection;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
        }
        else if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            if (onFinished != null) onFinished(this);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            return;
        }
        OnUpdate(mFactor);
    }

    /// <summary>Plays forwards (from towards to) or backwards from where the tween stands.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>Back to the start of the current direction.</summary>
    public void Reset()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        OnUpdate(mFactor);
    }

    /// <summary>Applies the value at factor (0 = from, 1 = to).</summary>
    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>Whether the tween is set to play backwards (to towards from).</summary>
    public bool inevrt { get { return mDirection < 0f; } }

    protected override void OnUpdate(float factor) { transform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor) { scale = from * (1f - factor) + to * factor; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
    }
}

/// <summary>Fades the object's panel, or its widget, or else the widgets below it.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float alpha
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null) return panel.alpha;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) return widget.alpha;
            widget = GetComponentInChildren<UIWidget>();
            return widget != null ? widget.alpha : 1f;
        }
        set
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null) { panel.alpha = value; return; }
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) { widget.alpha = value; return; }
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.alpha = value;
        }
    }

    protected override void OnUpdate(float factor) { alpha = Mathf.Lerp(from, to, factor); }
}

/// <summary>Moves the object towards target with a spring, then turns itself off.</summary>
public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        Vector3 pos = NGUIMath.SpringLerp(transform.localPosition, target, strength, Time.deltaTime);
        if ((target - pos).sqrMagnitude < 0.0001f)
        {
            pos = target;
            enabled = false;
        }
        transform.localPosition = pos;
    }
}

/// <summary>Shows the label's text a few characters at a time, then removes itself.</summary>
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 40;
    /// <summary>Set to show the whole text at once.</summary>
    public bool bOver;

    UILabel mLabel;
    string mText;
    float mTime;

    void Update()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            if (mLabel == null) { Destroy(this); return; }
            mText = mLabel.text;
            mLabel.text = "";
        }
        mTime += Time.deltaTime;
        int shown = bOver ? mText.Length : (int)(mTime * charsPerSecond);
        int offset = 0;
        for (int visible = 0; offset < mText.Length; )
        {
            // A colour tag ([rrggbb] or [-]) appears whole and takes no time.
            int end = mText[offset] == '[' ? mText.IndexOf(']', offset) : -1;
            if (end > 0 && end - offset <= 7) { offset = end + 1; continue; }
            if (visible == shown) break;
            visible++;
            offset++;
        }
        mLabel.text = mText.Substring(0, offset);
        if (offset >= mText.Length) Destroy(this);
    }
}
