/*
 * Shows up to three gain percentages for one building and keeps the widget at the building's
 * screen position. SetGuid looks up the building object, fills the labels and positions the
 * widget; Update then repeats the positioning every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class HaloGainInfoTempete : MonoBehaviour
{
    public UILabel[] labels;
    public GameObject[] objs;

    private List<Vector3> lPos = new List<Vector3>();

    /// <summary>
    /// Captures the slot positions once, on the first fill, before any slot has been moved.
    /// </summary>
    private void RecordPos()
    {
        if(lPos.Count > 0)
        {
            return;
        }

        int count = objs.Length;
        for(int i = 0; i < count; ++i)
        {
            GameObject rObj = objs[i];
            lPos.Add(rObj.transform.localPosition);
        }
    }

    public void SetGuid(ulong auGuid)
    {
        muGuid = auGuid;
        if(muGuid == 0)
        {
            this.gameObject.SetActive(false);
        }

        if(Home.BuildMap.ContainsKey(auGuid) == false)
        {
            this.gameObject.SetActive(false);
            return;
        }

        mBuildObj = Home.BuildMap[auGuid];

        //显示信息
        FillData();
        
        //计算位置
        CalcUIPos();

        this.gameObject.SetActive(true);
    }


    private void FillData()
    {
        RecordPos();

        int[] gain = new int[3];        
        // The second out value lands in slot 2 and the third in slot 1, so slot order differs from
        // argument order.
        HaloBuildHelper.GetBuildGain(muGuid, out gain[0], out gain[2], out gain[1]);

        int objsCount = gain.Length;
        for (int i = 0; i < objsCount; ++i)
        {
            objs[i].SetActive(gain[i] > 0);
            labels[i].text = gain[i].ToString() + "%";
        }

        int count = lPos.Count;
        int index = 0;
        int posIndex = 0;
        // Visible slots are packed into the recorded positions in order: gains {0, 5, 8} put slot
        // 1 at position 0 and slot 2 at position 1.
        for (; index < count; ++index)
        {
            if(gain[index] <= 0)
            {
                continue;
            }

            objs[index].transform.localPosition = lPos[posIndex++];
        }
    }

    private void Update()
    {
        CalcUIPos();
    }

    /// <summary>
    /// 一旦创建并且更新guid，就可以用同步更新
    /// </summary>
    private void CalcUIPos()
    {
        if(mBuildObj == null)
        {
            return;
        }

        //换算到屏幕坐标
        Vector3 vScreenPos = GameTool.GetUI2DPosByWorld3DPos(mBuildObj.transform.localPosition, 0, 0);

        //赋值
        this.gameObject.transform.localPosition = new Vector3(vScreenPos.x, vScreenPos.y - 40, 0);
    }

    ulong muGuid;
    GameObject mBuildObj;

}
