/*
 * Floating name/level tag for one home building: ShowInfo looks up the building's scene object and
 * table row, and Update re-projects that object's position into UI space every frame, raised by
 * offset.
 */
using UnityEngine;

public class FriendHomeLvPanel : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelLv;
    public float offset = 40f;

    ulong mBuildGuid;

    GameObject mBuildObj;

    public void ShowInfo(ulong uBuildGuid)
    {
        // A repeat call with the same GUID returns at once, keeping the current state; GUID 0 or
        // an unknown building hides the panel.
        if(mBuildGuid == uBuildGuid)
        {
            return;
        }
        mBuildGuid = uBuildGuid;
        if (uBuildGuid == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        if(Home.BuildMap.ContainsKey(uBuildGuid) == false)
        {
            gameObject.SetActive(false);
            return;
        }
        mBuildObj = Home.BuildMap[uBuildGuid];
        //建筑物数据
        BuildingArchive buildData = HomeData.GetBuildByGUID(mBuildGuid);
        if (buildData == null)
        {
            gameObject.SetActive(false);
            return;
        }
        BulidField buildField = Table<BulidField>.GetField(buildData.m_uBuildType);
        labelName.text = buildField.mName;
        labelLv.text = "" + buildField.mLevel;

        gameObject.SetActive(true);
        RefixPos();
    }
    void Update()
    {
        RefixPos();
    }
    void RefixPos()
    {
        // Relies on ShowInfo having set mBuildObj.
        Vector3 screenPos = GameTool.GetUI2DPosByWorld3DPos(mBuildObj.transform.localPosition);
        gameObject.transform.localPosition = new Vector3(screenPos.x, screenPos.y + offset, 0);
    }
}
