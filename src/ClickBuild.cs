/*
 * Turns a button click into a home action chosen by mType. Most types only set Home.ClickBtnClick
 * for Home to act on. The camera types change HomeCamera.Type directly, and the move OK/Cancel and
 * build-message types call the Home script at once. Unlisted types do nothing.
 */
using UnityEngine;

public class ClickBuild : MonoBehaviour
{
	public HomeButtonType mType;
	
	public ulong mBuildGUID = 0;
	
	void OnClick()
	{
		if (mType == HomeButtonType.Home_GoShopping)
		{
			if (UIMgr.GetInstence().GetUIObject(PathConfig.HomeShopUI) == null)
			{
				// Requests the store only when the shop UI is not already open.
				Home.OpenBuildStoreUI = true;
			}
		}
		else if (mType == HomeButtonType.Home_SpeedBuild)
		{
			Home.ClickBtnClick = HomeButtonType.Home_SpeedBuild;
		}
		else if (mType == HomeButtonType.Home_DelBulid)
		{
			Home.ClickBtnClick = HomeButtonType.Home_DelBulid;
		}
		else if (mType == HomeButtonType.Home_LevelUpBuild)
		{
			Home.ClickBtnClick = HomeButtonType.Home_LevelUpBuild;
		}
		else if (mType == HomeButtonType.Home_CameraMove)
		{
			// From the listed normal states the camera switches to overlook and the move flags are
			// raised; from OverlookIdle it returns to Normal; any other state, such as a
			// transition, ignores the click.
			if (HomeCamera.Type == HomeCameraType.HomeCamera_NormalIdle
			    || HomeCamera.Type == HomeCameraType.HomeCamera_Rotate_Beging
			    || HomeCamera.Type == HomeCameraType.HomeCamera_Normal
			    || HomeCamera.Type == HomeCameraType.HomeCamera_Normaling
			    || HomeCamera.Type == HomeCameraType.HomeCamera_Normaling)
			{
				HomeCamera.Type = HomeCameraType.HomeCamera_Overlook;
				
				BuildObjInfo.bMove = true;
				Home.IsMove = true;
				BuildArrowUI.mbIsShow = true;
			}
			else if (HomeCamera.Type == HomeCameraType.HomeCamera_OverlookIdle)
			{
				HomeCamera.Type = HomeCameraType.HomeCamera_Normal;
			}
		}
		else if (mType == HomeButtonType.Move_Cancel
			|| mType == HomeButtonType.Move_OK)
		{
			// Home receives the button type, which tells OK from Cancel.
			Home.mHomeScirpt.MoveRet(mType);
		}
		else if (mType == HomeButtonType.Home_Rotate)
		{
			// Rotation starts only from these idle or rotate states.
			if (HomeCamera.Type == HomeCameraType.HomeCamera_NormalIdle
			    || HomeCamera.Type == HomeCameraType.HomeCamera_Rotate_Beging
			    || HomeCamera.Type == HomeCameraType.HomeCamera_Rotate_End
			    || HomeCamera.Type == HomeCameraType.HomeCamera_NoMove)
			{
				HomeCamera.Type = HomeCameraType.HomeCamera_Rotate_Beging;
			}
			
		}
		else if (mType == HomeButtonType.Home_LookUpBuild)
		{
			Home.ClickBtnClick = HomeButtonType.Home_LookUpBuild;
		}
		else if (mType == HomeButtonType.Home_Function)
		{
			Home.ClickBtnClick = HomeButtonType.Home_Function;
		}
		else if (mType == HomeButtonType.Home_Cancel)
		{
			Home.ClickBtnClick = HomeButtonType.Home_Cancel;
		}
		else if (mType == HomeButtonType.Home_HideFunList)
		{
			Home.ClickBtnClick = HomeButtonType.Home_HideFunList;
		}
		else if (mType == HomeButtonType.Home_BuildMsg
			|| mType == HomeButtonType.Home_CloseBuilsMsgUI)
		{
			Home.mHomeScirpt.SendCreateBuildMsg(mType);
		}
	}
}
