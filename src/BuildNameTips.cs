/*
 * Fills a building-name tip from the icon table and records which building it labels, so
 * BuildFinishUI_List can place it.
 */
using UnityEngine;

public class BuildNameTips : MonoBehaviour 
{
	public UISprite mSprite;
	public UISprite mNameSprite;
	public ulong mBuildGUID;

	public float[] mY = new float[39];

	public void Init(BuildingArchive build,BulidField tab)
	{
		mBuildGUID = build.m_uBuildGUID;
		BuildFinishIconField iconTab = HomeTabLogic.GetFinishIconTabByType(build,tab);
		mNameSprite.spriteName = iconTab.mBuildNameSpriteName;
		// Height comes from mY indexed by table type, which covers types 0 to 38; the name sits at
		// z -1 and the background at 0.
		mNameSprite.gameObject.transform.localPosition = new Vector3(0,mY[tab.mType], -1);
		mNameSprite.MakePixelPerfect();
		mSprite.gameObject.transform.localPosition = new Vector3(0,mY[tab.mType], 0);
	}
}
