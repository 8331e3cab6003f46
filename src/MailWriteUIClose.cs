/*
 * Close button. A click calls MailWriteUI.Close, which hides the prefab through UIMgr without
 * calling the command's Cancel itself. Start logs when the link is missing.
 */
using UnityEngine;

// 关闭
public class MailWriteUIClose : MonoBehaviour
{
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
		uiMailWrite.Close();
	}
}
