/*
 * Attachment-claim button. A click calls SysMailReadUI.TackAttach, and Start logs when the link is
 * unset.
 */
using UnityEngine;

// 领取按钮功能
public class SysMailReadUITakeAttach : MonoBehaviour
{
	public SysMailReadUI uiReadUI;

	void Start()
	{
		if (null == uiReadUI)
		{
			Debug.LogError("[SysMailReadUITakeAttach][Start] read main ui is null. ");
			return;
		}
	}

    void OnClick()
	{
		uiReadUI.TackAttach();
	}
}
