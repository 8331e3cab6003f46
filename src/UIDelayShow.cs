/*
 * Fades this object's UIPanel by alphaTime each FixedUpdate, toward 1 while isShow is true and
 * toward 0 otherwise. Awake starts alpha at the opposite end, Show and Hide only flip the
 * direction, and a disabled panel pauses the fade.
 */
using UnityEngine;

public class UIDelayShow : MonoBehaviour {

    private UIPanel mUIPanel;
    public bool isShow = true;
    public float alphaTime = 0.1f;

    void Awake()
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
