/*
 * Keeps one halo effect object on a home building. SetBuildGuid validates the GUID against home
 * data and the show flag, then InitHaloInfo reparents, places, scales and tints the object from
 * table rows and activates it. Move and RefixPos keep it over the building, and DelBuild hides it.
 */
using UnityEngine;

public class HaloEffectCtrl : MonoBehaviour
{
    private bool GetShowFlag()
    {
        return mbShowFlag;
    }

    /// <summary>
    /// Turning the flag on does not activate the object; that waits for SetBuildGuid.
    /// </summary>
    public void SetShowFlag(bool bflag)
    {
        mbShowFlag = bflag;
        if(!mbShowFlag)
        {
            this.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The GUID is stored before the flag check, and an inactive halo skips the early return, so a
    /// later call with the same GUID can still initialize it.
    /// </summary>
    public void SetBuildGuid(ulong auBuildGuid)
    {
        //检查是否已经显示过了，并且是否有变化
        if(this.gameObject.activeSelf == true && mBuildGuid == auBuildGuid)
        {
            return;
        }

        mBuildGuid = auBuildGuid;

        //如果为空的话，直接隐藏
        if (mBuildGuid == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        //验证有效性
        if (HomeData.GetBuildByGUID(mBuildGuid) == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (!GetShowFlag())
        {
            return;
        }

        InitHaloInfo();
    }

    public ulong GetBuildGuid()
    {
        return mBuildGuid;
    }

    public void RefixPos()
    {
        // x and z follow the building, while the halo keeps its own y.
        if (this.gameObject.activeSelf == true)
        {
            GameObject rBuild = Home.BuildMap[mBuildGuid];

            Vector3 pos = rBuild.transform.localPosition;
            //此处应该设置位置类似Z之类
            this.gameObject.transform.localPosition = new Vector3(pos.x, this.gameObject.transform.localPosition.y, pos.z);
        }
    }

    /// <summary>
    /// SetBuildGuid runs only on a changed GUID, but the position is refreshed either way.
    /// </summary>
    public void Move(ulong auBuildGuid)
    {
        if (mBuildGuid != auBuildGuid)
        {
            SetBuildGuid(auBuildGuid);
        }

        RefixPos();
    }

    /// <summary>
    /// 删除建筑的时候调用，容错处理
    /// </summary>
    /// <param name="auBuildGuid"></param>
    public void DelBuild(ulong auBuildGuid)
    {
        if (auBuildGuid == mBuildGuid)
        {
            this.gameObject.SetActive(false);
        }
    }


    private void InitHaloInfo()
    {
        //获取数据
        BuildingArchive rUnit = HomeData.GetBuildByGUID(mBuildGuid);
        int buildingid = (int)rUnit.m_uBuildType;
        BulidField rField =  Table<BulidField>.GetField(buildingid);

        //确认是否为光环建筑类型， 只用了大类， 如果要细分类型取小号  mSmallType  只取光环类型
        if (rField.mBigType != 2)
        {
            this.gameObject.SetActive(false);
            return;
        }

        GameObject rBuild = Home.BuildMap[mBuildGuid];
        
        //设置父节点
        this.gameObject.transform.parent = rBuild.transform.parent;

        //获取该建筑的位置
        Vector3 pos = rBuild.transform.localPosition;
        //此处应该设置位置类似Z之类
        this.gameObject.transform.localPosition = new Vector3(pos.x, 
                                                              this.gameObject.transform.localPosition.y , 
                                                              pos.z);

        PlusBuildingField rPlusField = Table<PlusBuildingField>.GetField(buildingid);

        //获取半径计算缩放
        int radius = rPlusField.mRadius;
        float fRadius = (float)radius;
        // A radius of 3 gives a uniform scale of (3, 3, 3).
        this.gameObject.transform.localScale = new Vector3(fRadius, fRadius, fRadius);


        //设置颜色
        string str =  (Table<StrDicField>.GetField(61 + rPlusField.mClrType)).mStrContent;
        // The text is read as hex RGB, e.g. "FF8000" gives r 255, g 128, b 0.
        int colorValue = int.Parse(str, System.Globalization.NumberStyles.HexNumber);

        int r = (colorValue >> 16) & 0xFF;
        int g = (colorValue >> 8) & 0xFF;
        int b = colorValue & 0xFF;

        // Alpha stays as the material had it; each channel is scaled to 0–1, so 128 becomes about
        // 0.502.
        Color color = this.gameObject.renderer.material.GetColor("_TintColor");
        color.r = (float)r / 255.0f;
        color.g = (float)g / 255.0f;
        color.b = (float)b / 255.0f;

        this.gameObject.renderer.material.SetColor("_TintColor", color);

        this.gameObject.SetActive(true);
    }

    //-------------------------------
    private ulong mBuildGuid;
    private bool mbShowFlag;        //是否显示
}
