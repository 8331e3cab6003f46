/*
 * Hides the base star dialog on click, or logs an error instead when the SailConfirm reference is
 * unset; the reference is only checked for null.
 */
using UnityEngine;

public class StarInfoCloseButton : MonoBehaviour
{
	public SailConfirm mStarInfoS;


	private void Start()
	{
		if (this.mStarInfoS == null)
		{
			Debug.LogError("{StarInfoCloseButton}.{Start}.{星球信息界面脚本为空：mStarInfoS = null}");
		}
	}


	private void OnClick()
	{
		if (this.mStarInfoS == null)
		{
			Debug.LogError("{StarInfoCloseButton}.{OnClick}.{星球信息界面脚本为空：mStarInfoS = null}");
			return;
		}
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_BaseDlg);
	}
}
