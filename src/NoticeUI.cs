/*
 * Shows the text passed as the first NoticeUI argument, and the exit button hides the window.
 */
using System;
using UnityEngine;
public class NoticeUI : MonoBehaviour
{
    public UnityEngine.GameObject objExit;

    public UILabel labelContent;

    private string mstrContent = string.Empty;

    private void Start()
    {
        UIEventListener.Get(this.objExit).onClick += new UIEventListener.VoidDelegate(this.OnClkExit);
        this.mstrContent = UIMgr.GetInstence().GetUIArg<string>(PathConfig.NoticeUI, 0);
        this.RefreshUI();
    }

    private void RefreshUI()
    {
        // Turns each literal backslash-n pair into a real newline, so "a\nb" typed as text shows
        // as two lines.
        this.mstrContent = this.mstrContent.Replace("\\n", string.Empty + '\n');
        this.labelContent.text = this.mstrContent;
    }

    private void OnClkExit(UnityEngine.GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.NoticeUI);
    }
}
