/*
 * Runs a single alpha fade on the UIPanel, by alphaTime per FixedUpdate toward 1 or 0 as isShow
 * says. Once alpha reaches that end it removes itself with Destroy(this) and leaves the panel at
 * that alpha.
 */
using UnityEngine;

public class UIDelayShowTemp : MonoBehaviour {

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
        if (isShow)
        {
            if (mUIPanel.alpha < 1.0f)
                mUIPanel.alpha += alphaTime;
            else
                Destroy(this);
        }
        else
        {
            if (mUIPanel.alpha > 0.0f)
                mUIPanel.alpha -= alphaTime;
            else
                Destroy(this);
        }
	}
}
