/*
 * Cancel button. A click forwards to MailWriteUI.CancelMail, which hides the window and runs the
 * command's Cancel. Start only logs when the link is unassigned.
 */
using UnityEngine;

// 取消
public class MailWriteUICancel : MonoBehaviour
{	
	// 取消
	public MailWriteUI uiMailWrite;  
	
	/************************************************************************/
	/* init                                                                      */
	/************************************************************************/
	void Start()
	{
		if (null == uiMailWrite)
		{
			Debug.LogError("[MailWriteUICancel][Start] main ui is null.");
		}
	}
	
	void OnClick()
	{
		uiMailWrite.CancelMail();
	}
}
