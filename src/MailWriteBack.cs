/*
 * Back button for the write window. A click calls MailWriteUI.Back, which hides the window and
 * runs the stored command's Cancel. Start logs when the link is unset.
 */
using UnityEngine;

// 返回
	public class MailWriteBack : MonoBehaviour
{
		public MailWriteUI uiMailWriteMain;  
		
		/************************************************************************/
		/* init                                                                      */
		/************************************************************************/
		void Start()
		{
				if (null == uiMailWriteMain)
				{
						Debug.LogError("[MailWriteAddFriend][Start] main ui is null. ");
				}
		}
		
		void OnClick()
		{
            uiMailWriteMain.Back();
		}
}
