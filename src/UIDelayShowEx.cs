/*
 * Steps the UIPanel's alpha by alphaTime each FixedUpdate, toward 1 while isShow is true and
 * toward 0 otherwise. OnEnable fetches the panel and resets alpha to the starting end, so the fade
 * replays on every enable.
 */
using UnityEngine;

public class UIDelayShowEx : MonoBehaviour {

    private UIPanel mUIPanel;
    public bool isShow = true;
    public float alphaTime = 0.1f;

    void OnEnable()
    {
        mUIPanel = GetComponent<UIPanel>();
        mUIPanel.alpha = (isShow ? 0.0f : 1.0f);
    }
	
	void FixedUpdate () 
	{
        if (mUIPanel.enabled == false)
            return;

        if (isShow)
        {
            if (mUIPanel.alpha < 1.0f)
                mUIPanel.alpha += alphaTime;
        }
        else
        {
            if (mUIPanel.alpha > 0.0f)
                mUIPanel.alpha -= alphaTime;
        }
	}

    public void Show()
    {
        isShow = true;
    }

    public void Hide()
    {
        isShow = false;
    }
}
