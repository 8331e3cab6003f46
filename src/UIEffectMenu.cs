using UnityEngine;

/// <summary>
/// A menu that opens and closes by playing the tweens on its object forward (from closed to
/// open) or back.
/// </summary>
public class UIEffectMenu : MonoBehaviour
{
    /// <summary>
    /// True while the menu is open.
    /// </summary>
    public bool state = false;

    public void Open()
    {
        state = true;
        Play(true);
    }

    public void Close()
    {
        state = false;
        Play(false);
    }

    /// <summary>
    /// Puts the menu closed at once, without playing.
    /// </summary>
    public void SetCloseState()
    {
        state = false;
        foreach (UITweener tw in GetComponents<UITweener>())
        {
            tw.Play(true);
            tw.Reset();
            tw.enabled = false;
        }
    }

    void Play(bool bForward)
    {
        foreach (UITweener tw in GetComponents<UITweener>())
        {
            tw.Play(bForward);
        }
    }
}
