using UnityEngine;

public class CreateBuild_Click : MonoBehaviour
{
	public int mBuildTabID = -1;
	/// <summary>
	/// Set to false to block taps while the icon is still animating.
	/// </summary>
	public bool mbClick = true;		// 主要考虑到在 Fly 动画情况下不允许 OnClick 有效
	
	public void Init()
	{
		mBuildTabID = -1;
		mbClick = true;
	}
	
	void OnClick()
	{
		// 不允许点击
		if (!mbClick || mBuildTabID == -1)
		{
			return;
		}
		
		//建造按钮 建筑创建 start
		// 建筑Icon 创建建筑模型
		Home.mHomeScirpt.SetCreaetModel(mBuildTabID);
	}
}
