using UnityEngine;

/// <summary>
/// The selected building's action buttons (HomeUIType.FunBtnList); each ClickBuild button under it
/// carries the building's GUID.
/// </summary>
public class HomeUI_BuildFunBtnList : HomeUIBase
{
	public override HomeUIType GetUIType()
	{
		return HomeUIType.FunBtnList;
	}

	public override void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public override bool Active()
	{
		return gameObject.activeSelf;
	}

	public void SetGUID(ulong GUID)
	{
		foreach (ClickBuild btn in GetComponentsInChildren<ClickBuild>(true))
		{
			btn.mBuildGUID = GUID;
		}
	}

	/// <summary>
	/// Places the list on the building's screen point.
	/// </summary>
	public void UpdateBtnListPos(Vector3 buildPos)
	{
		Vector3 pos = GameTool.GetUI2DPosByWorld3DPos(buildPos);
		transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
	}
}
