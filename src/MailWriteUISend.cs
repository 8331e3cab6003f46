/*
 * Send button. A click calls MailWriteUI.SendMail, which refuses empty text and otherwise sends,
 * notifies and closes. Start logs when the link is unassigned.
 */
using UnityEngine;

// 发送按钮功能
public class MailWriteUISend : MonoBehaviour
{
	// 发送
	public MailWriteUI uiMailWrite;  
	
	/************************************************************************/
	/* init                                                                      */
	/************************************************************************/
	void Start()
	{
		if (null == uiMailWrite)
		{
			Debug.LogError("[MailWriteUISend][Start] main ui is null.");
		}
	}
	
	void OnClick()
	{

		uiMailWrite.SendMail();
	}
}
