/*
 * Mail-write command tied to a read panel. The panel is hidden when the write window opens and
 * shown again after a send or a cancel.
 */
using UnityEngine;

public class MailListMailWriteCmd : MailWriteCmd 
{
    public GameObject mMailReadUI;

    public override void OpenMail()
    {
        mMailReadUI.SetActive(false);
    }

    public override void Send()
    {
        mMailReadUI.SetActive(true);
    }

    /// <summary>
    /// 取消按钮的回调
    /// </summary>
    public override void Cancel()
    {
        mMailReadUI.SetActive(true);
    }
}
