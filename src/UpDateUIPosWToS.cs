/*
 * Keeps this UI element over a home building. Start takes the building GUID from the control the
 * current guidance step targets, and each frame the building's local position is converted to UI
 * coordinates while this element's own z is kept.
 */
using UnityEngine;

public class UpDateUIPosWToS : MonoBehaviour {

    //建筑ID
    public ulong mGUID;
	void Start () {
        GameObject obj = GuidanceManager.GetCurObj();
        mGUID = obj.GetComponent<BuildObjInfo>().mGUID;
	}
	
	// Update is called once per frame
	void Update () {
        UpDatePos();
	}
    /// <summary>
    /// 更新UI的位置跟随模型，计算出UI2D方式显示的屏幕坐标，然后再计算出NGUI的Local坐标
    /// </summary>
    void UpDatePos()
    {
        BuildingArchive bag = HomeData.GetBuildByGUID(mGUID);
        // A missing record or building object leaves the position unchanged.
        if (bag == null)
        {
            return;
        }
        GameObject obj = null;
        if (Home.BuildMap.ContainsKey(bag.m_uBuildGUID))
        {
            obj = Home.BuildMap[bag.m_uBuildGUID];
        }
        if (obj == null)
        {
            return;
        }
        Vector3 worldPos = GameTool.GetUI2DPosByWorld3DPos(obj.transform.localPosition);
        gameObject.transform.localPosition = new Vector3(worldPos.x, worldPos.y, gameObject.transform.localPosition.z);
    }
}
