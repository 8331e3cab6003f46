using UnityEngine;

/// <summary>
/// Entry and exit effect of a UI part: the tweens on its object play forward (from out to in) to
/// bring it in and back to take it out.
/// </summary>
public class UIEffectIO : MonoBehaviour
{
    /// <summary>
    /// Plays the effect, the exit one when bOut is true.
    /// </summary>
    public void Begin(bool bOut)
    {
        foreach (UITweener tw in GetComponents<UITweener>())
        {
            tw.Play(!bOut);
        }
    }

    /// <summary>
    /// Puts the part in (bOut false) or out at once, without playing.
    /// </summary>
    public void Set(bool bOut)
    {
        foreach (UITweener tw in GetComponents<UITweener>())
        {
            tw.Play(bOut);
            tw.Reset();
            tw.enabled = false;
        }
    }
}
