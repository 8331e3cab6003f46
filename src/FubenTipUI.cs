/*
 * Shows a tip on Start: when the first UI argument is 1, the second argument becomes the label
 * text; otherwise the label is left unchanged.
 */
using UnityEngine;

public class FubenTipUI : MonoBehaviour
{
    public UILabel labelContent;

	// Use this for initialization
    void Start()
    {
        int arg1 = UIMgr.GetInstence().GetUIArg<int>(PathConfig.FubenTipUI, 0);
        string strValue = string.Empty;
        if (arg1 == 1)
        {
            strValue = UIMgr.GetInstence().GetUIArg<string>(PathConfig.FubenTipUI, 1);
            labelContent.text = strValue;
        }
    }

}
