/*
 * Builds the scrolling member list from AllianceManager data in chunks of ten rows. CreateMember
 * fills the first chunk, Refresh adds rows, and DelCreateMemberUI removes a kicked member's row
 * and then backfills. mObjList holds member rows (AllianceMemberUIEx) and a trailing loading row
 * (AllianceLoadingDataUI), added while fewer entries exist than the alliance's reported member
 * count. Each change ends in SetTab to lay the list out again, and disabling destroys every entry
 * so the list is rebuilt next time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceMemberMainUI : MonoBehaviour
{
    public UIScrollBar mBar;
    public GameObject mChildObj;
    public Transform mTransform;
    public GameObject mLoadingUITemp;
    public GameObject mManagerBtnObj;

    public Vector2 mWH = Vector2.zero;
    public Vector2 mWHDis = Vector2.zero;

    List<GameObject> mObjList = new List<GameObject>();

    void OnDisable()
    {
        Clear();
    }

    public void CreateMember()
    {
        // With no alliance, no rows are made and SetTab is not called.
        if (Player.PlayerBase.muAllianceID == 0) return;

        AllianceData rAllyData = AllianceManager.GetAllianceData();
        foreach (AllianceMemberBaseData rData in rAllyData.mMemberMap)
        {
            GameObject obj = GameObject.Instantiate(mChildObj) as GameObject;
            Transform trans = obj.transform;
            trans.parent = mTransform;
            trans.localPosition = Vector3.zero;
            trans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            obj.SetActive(true);

            obj.GetComponent<AllianceMemberUIEx>().Init(rData, mManagerBtnObj);

            mObjList.Add(obj);

            // Stops after ten entries. The loading row is added only when the reported count is
            // larger, e.g. count 25 gives 10 member rows plus 1 loading row.
            if (mObjList.Count >= 10)
            {
                if (rAllyData.m_AllianceBaseData.m_uAllianceCount > mObjList.Count)
                {
                    GameObject loadObj = GameObject.Instantiate(mLoadingUITemp) as GameObject;
                    loadObj.transform.parent = mTransform;
                    loadObj.transform.localPosition = Vector3.zero;
                    loadObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    loadObj.SetActive(true);
                    loadObj.GetComponent<AllianceLoadingDataUI>().mnType = AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER;

                    mObjList.Add(loadObj);
                }
                break;
            }
        }

        SetTab(true);
    }

    public void Refresh(bool bDelMsg)
    {
        // An empty list means nothing has been built yet, so a full first fill is done instead.
        if (mObjList.Count <= 0)
        {
            CreateMember();
            return;
        }

        // The loading row is removed first so that the count covers member rows only.
        DelLoadingUI();

        int nStart = mObjList.Count;
        int nEnd = 0;
        if (bDelMsg)
        {
            bDelMsg = false;
            // nStart..nEnd is an index window over mMemberMap. After a deletion it tops up to the
            // next multiple of ten: 17 rows gives okNum 7 and nEnd = 17 + 3 - 1 = 19, so indices
            // 17..19. With 20 rows, okNum is 0 and the window is 20..29.
            int okNum = mObjList.Count % 10;
            nEnd = nStart + (10 - okNum) - 1;            
        }
        else
        {
            // Normal case: the next ten indices, e.g. 10 rows gives 10..19.
            nEnd = nStart + 10 - 1;
        }
        
        if (Player.PlayerBase.muAllianceID == 0) return;
        // The window is capped at index 99, so Refresh never creates rows past the hundredth
        // member.
        if (nEnd > 100) nEnd = 100 - 1;
        if (nStart < 0 || nEnd >= 100) return;

        int i = 0;
        AllianceData rAllyData= AllianceManager.GetAllianceData();

        // Runs only when row and member counts differ. Rows whose GUID matches are re-initialised
        // with fresh data. Members with no row are created only if their map position i falls
        // inside the window.
        if (mObjList.Count != rAllyData.mMemberMap.Count)
        {
            foreach (AllianceMemberBaseData rAllyMemberData in rAllyData.mMemberMap)
            {
                bool bCreate = true;
                foreach (GameObject objList in mObjList)
                {
                    // If any entry lacks AllianceMemberUIEx, Refresh returns at once and skips the
                    // layout.
                    if ((objList.GetComponent<AllianceMemberUIEx>() == null))
                        return;

                    if (objList.GetComponent<AllianceMemberUIEx>().muGUID == rAllyMemberData.m_uGUID)
                    {
                        objList.GetComponent<AllianceMemberUIEx>().Init(rAllyMemberData, mManagerBtnObj);
                        bCreate = false;
                        break;
                    }
                }

                if (i >= nStart && i <= nEnd && bCreate)
                {
                    GameObject obj = GameObject.Instantiate(mChildObj) as GameObject;
                    Transform trans = obj.transform;
                    trans.parent = mTransform;
                    trans.localPosition = Vector3.zero;
                    trans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    obj.SetActive(true);

                    obj.GetComponent<AllianceMemberUIEx>().Init(rAllyMemberData, mManagerBtnObj);

                    mObjList.Add(obj);
                }
                i++;
            }
        }

        // Adds a loading row again while entries still fall short of the reported member count.
        if (mObjList.Count < rAllyData.m_AllianceBaseData.m_uAllianceCount)
        {
            GameObject loadObj = GameObject.Instantiate(mLoadingUITemp) as GameObject;
            loadObj.transform.parent = mTransform;
            loadObj.transform.localPosition = Vector3.zero;
            loadObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            loadObj.SetActive(true);
            loadObj.GetComponent<AllianceLoadingDataUI>().mnType = AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER;

            mObjList.Add(loadObj);
        }

        SetTab(false);
    }

    public bool DelCreateMemberUI(uint uParam)
    {
        foreach (GameObject obj in mObjList)
        {
            if (obj == null) continue;
            // Only the first row with this GUID is removed. The break right after Remove ends the
            // loop before the enumerator moves on.
            if (obj.GetComponent<AllianceMemberUIEx>() != null && obj.GetComponent<AllianceMemberUIEx>().muGUID == uParam)
            {
                mObjList.Remove(obj);
                Destroy(obj);
                break;
            }
        }

        // After five kicks in an alliance of more than ten, the counter resets, AllianceMsg is
        // asked again with the current muNum, and true is returned without relaying out.
        if (AllianceMemberGLUI.mDelCount >= 5 && AllianceManager.GetAllianceData().m_AllianceBaseData.m_uAllianceCount > 10)
        {
            AllianceMemberGLUI.mDelCount = 0;
            AllianceMsg.UpdateAllianceMse(AllianceMsg.muNum);
            return true;
        }
        
        DelLoadingUI();

        AllianceData rAllyData = AllianceManager.GetAllianceData();
        // Otherwise the first member in the data with no row gets one, plus a loading row when
        // more than ten are reported. At most one member row is added per call, and the result is
        // false.
        foreach (AllianceMemberBaseData rData in rAllyData.mMemberMap)
        {
            bool bAdd= true;
            foreach (GameObject obj in mObjList)
            {
                if (obj == null) continue;
                // An entry without AllianceMemberUIEx ends the search with false and no layout.
                if (obj.GetComponent<AllianceMemberUIEx>() == null)
                    return false;

                if ( obj.GetComponent<AllianceMemberUIEx>().muGUID == rData.m_uGUID)
                {  
                    bAdd = false;
                    break;
                }
            }

            if (bAdd)
            {
                GameObject obj = GameObject.Instantiate(mChildObj) as GameObject;
                Transform trans = obj.transform;
                trans.parent = mTransform;
                trans.localPosition = Vector3.zero;
                trans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                obj.SetActive(true);

                obj.GetComponent<AllianceMemberUIEx>().Init(rData, mManagerBtnObj);

                mObjList.Add(obj);
                if (rAllyData.m_AllianceBaseData.m_uAllianceCount > 10)
                {
                    obj = GameObject.Instantiate(mLoadingUITemp) as GameObject;
                    obj.transform.parent = mTransform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    obj.SetActive(true);
                    obj.GetComponent<AllianceLoadingDataUI>().mnType = AllianceUI.ALLIANCE_CHILD_TYPE.ALLIANCE_MEMBER;

                    mObjList.Add(obj);
                }

                SetTab(false);

                return false;
            }
        }
        return false;
    }

    void SetTab(bool bUpdateBar)
    {
        // The scroll bar goes back to the top only on the first build.
        if (bUpdateBar) mBar.scrollValue = 0;
        // Lays out every entry in mObjList order using mWH and mWHDis.
        GameTool.UITabReposition(mObjList, mWH, mWHDis, 1);

        // With four or fewer entries the drag scale is zero, so dragging does not move the panel.
        // Otherwise only vertical drag is allowed.
        if (mObjList.Count <= 4)
        {
            mTransform.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }
        else
        {
            mTransform.GetComponent<UIDraggablePanel>().scale = new Vector3(0.0f, 1.0f, 0.0f);
        }
    }

    void DelLoadingUI()
    {
        // Only the first loading row found is removed, and the break keeps the loop from
        // continuing after Remove.
        foreach (GameObject obj in mObjList)
        {
            if (obj.GetComponent<AllianceLoadingDataUI>() != null)
            {
                mObjList.Remove(obj);
                Destroy(obj);
                break;
            }
        }
    }

    void Clear()
    {
        // Unity runs Destroy at the end of the frame, while the list is emptied at once.
        foreach (GameObject obj in mObjList)
        {
            Destroy(obj);
        }
        mObjList.Clear();
    }
}
