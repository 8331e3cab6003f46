/*
 * Shows one pooled info widget per building GUID in a given set. SetInfo stores the set and
 * refreshes: the pool of template copies grows to the set's size, each copy gets one GUID in the
 * set's iteration order, and leftover copies get GUID 0 so they hide. The pool never shrinks, and
 * OnDestroy destroys every copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HaloEffectPanelMain : MonoBehaviour
{
    public GameObject TempleteObj;

    public void SetInfo(HashSet<ulong> aSet)
    {
        mSet = aSet;
        UpdateShowInfo();
    }

    private void UpdateShowInfo()
    {
        if(null == mList)
        {
            mList = new List<GameObject>();
        }

        //判断是否需要新增对象
        if (mSet.Count > mList.Count)
        {
            // Only the shortfall is created, e.g. 5 GUIDs with 3 pooled copies adds 2.
            CreateTmpObj(mSet.Count - mList.Count);
        }

        //循环重置各项数据， 还得单独提供index索引实现
        int index = 0;
        foreach (ulong value in mSet)
        {
            GameObject rObj = mList[index];
            HaloGainInfoTempete rC = rObj.GetComponent<HaloGainInfoTempete>();
            rC.SetGuid(value);
            ++index;
        }

        //其他的闲置对象则修改guid， 不进行显示
        for (;index < mList.Count; ++index)
        {
            GameObject rObj = mList[index];
            HaloGainInfoTempete rC = rObj.GetComponent<HaloGainInfoTempete>();
            rC.SetGuid(0);
        }
    }

    /// <summary>
    /// 创建临时对象， 可以作为复用
    /// </summary>
    /// <param name="aiCount"></param>
    private void CreateTmpObj(int aiCount)
    {
        for (int i = 0; i < aiCount; ++i)
		{
			GameObject rNodeData = Instantiate(TempleteObj) as GameObject;
			rNodeData.transform.parent = this.gameObject.transform;
			// Setting the parent keeps world scale, so local scale is reset to 1 to match the
			// panel.
			rNodeData.transform.localScale = new Vector3(1, 1, 1);

            mList.Add(rNodeData);
		}
    }

    void OnDestroy()
    {
        if(mList != null)
        {
            foreach (GameObject rObj in mList)
            {
                GameObject.Destroy(rObj);
            }

            mList = null;
        }
    }

    private HashSet<ulong> mSet;                //保存raw数据，不做任何删除操作
    private List<GameObject> mList;             //辅助缓存的对象
}
