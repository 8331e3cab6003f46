/*
 * On click, shows or hides the UI panel at uiPath through UIMgr; an empty path does nothing.
 */
using UnityEngine;

public class StandardShowUI : MonoBehaviour 
{
    public string uiPath = string.Empty;
    public bool isShow = true;

    public UIDelayShow uiDelayShow;

	void OnClick () 
    {
        if (uiPath.Length == 0)
        {
            return;
        }

        if (isShow)
        {
            UIMgr.GetInstence().ShowUI(uiPath);
        }
        else
        {
            if (uiDelayShow)
            {
                uiDelayShow.Hide();
                // Plays the fade-out before closing: alphaTime 0.05 with fixedDeltaTime 0.02 waits
                // 0.4 seconds. DelayClose is invoked by name, so renaming it breaks this call.
                Invoke("DelayClose", 1 / uiDelayShow.alphaTime * Time.fixedDeltaTime);
            }
            else
            {
                UIMgr.GetInstence().HideUI(uiPath);
            }
        }
	}

    private void DelayClose()
    {
        UIMgr.GetInstence().HideUI(uiPath);
    }
}
