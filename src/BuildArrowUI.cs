/*
 * Places four direction arrows over the selected building and pans the home camera when that
 * building comes near the screen edge. Show looks up the building and its footprint size, picks
 * one of three arrow layouts, stores the GUID, and turns the panel on at zero alpha. On every
 * frame, Update projects the building's position into UI coordinates, moves the panel there, and
 * passes that point to MoveHomeCamera. SetActive clears the stored GUID and then calls Show again
 * with HomeUIBase's static BuildGUID and BuildPos.
 */
using UnityEngine;

public class BuildArrowUI : HomeUIBase
{
    /// <summary>
    /// 点中间是否 建筑物更新UI位置
    /// </summary>
    public bool mUpdateUIpos = true;

    public static bool mbIsShow = false;

    /// <summary>
    /// UI边界距离
    /// </summary>
    private float mDisX = 250.0f;
    /// <summary>
    /// Margins kept clear at the screen edges. On a 1280x720 UI screen, the panel triggers camera
    /// panning once its x is past ±(640-250)=±390 or its y is past ±(360-150)=±210.
    /// </summary>
    private float mDisY = 150.0f;
    /// <summary>
    /// Step size sent to MoveCanera on each axis for every frame the panel stays past a margin. Its
    /// sign is the opposite of the side that was crossed.
    /// </summary>
    private float mCameraSpeed = 1.5f;

    public GameObject mUpObj = null;
    public GameObject mDownObj = null;
    public GameObject mLeftObj = null;
    public GameObject mRightObj = null;

    /// <summary>
    /// Three sets of arrow offsets, one per footprint size. Show uses set 1 for an area of 1 cell,
    /// set 2 for 4 cells and set 3 for 9 cells.
    /// </summary>
    public Vector2 mLeftPos1 = new Vector2(-48f, 60f);
    public Vector2 mRightPos1 = new Vector2(60f, -38f);
    public Vector2 mUpPos1 = new Vector2(60f, 50f);
    public Vector2 mDownPos1 = new Vector2(-55f, -40f);

    public Vector2 mLeftPos2 = new Vector2(-48f, 60f);
    public Vector2 mRightPos2 = new Vector2(60f, -38f);
    public Vector2 mUpPos2 = new Vector2(60f, 50f);
    public Vector2 mDownPos2 = new Vector2(-55f, -40f);

    public Vector2 mLeftPos3 = new Vector2(-48f, 60f);
    public Vector2 mRightPos3 = new Vector2(60f, -38f);
    public Vector2 mUpPos3 = new Vector2(60f, 50f);
    public Vector2 mDownPos3 = new Vector2(-55f, -40f);

    /// <summary>
    /// Sent to MoveBuildEx each time the camera pans while mUpdatePos is true.
    /// </summary>
    public Vector2 TouchPos = Vector2.zero;
    /// <summary>
    /// While true, edge panning stays on and TouchPos is sent again on every pan.
    /// </summary>
    public bool mUpdatePos = false;

    /// <summary>
    /// Set by Show only after both table lookups succeed, and reset to 0 by SetActive. Update uses
    /// it to find the building again.
    /// </summary>
    private ulong mGUID = 0;

    /// <summary>
    /// 获取界面类型
    /// </summary>
    /// <returns></returns>
    public override HomeUIType GetUIType()
    {
        return HomeUIType.ArrowUI;
    }
    /// <summary>
    /// 设置UI位置
    /// </summary>
    private void SetupArrowDlgPos()
    {
        //刷个世界坐标 判断世界坐标的显示位置 
        BuildingArchive tBuild = HomeData.GetBuild(mGUID, HomeUIBase.BuildPos);
        if (tBuild == null)
        {
            return;
        }

        GameObject Build = null;
        // The building's scene object is found in Home.BuildMap through the archive's GUID. If
        // there is no entry, positioning stops for this frame.
        if (Home.BuildMap.ContainsKey(tBuild.m_uBuildGUID))
        {
            Build = Home.BuildMap[tBuild.m_uBuildGUID];
        }
        if (Build == null)
        {
            return;
        }


        // The building transform's localPosition is passed with zero offsets, and the z of the
        // result is dropped.
        Vector3 pos = GameTool.GetUI2DPosByWorld3DPos(Build.transform.localPosition, 0, 0);
        gameObject.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        // Edge checks use this same projected point, so panning depends on where the panel sits on
        // screen.
        MoveHomeCamera(pos);
    }

    void OnEnable()
    {
        // Positions the panel as soon as it is enabled, before the first Update runs.
        SetupArrowDlgPos();
    }



    public override void SetActive(bool active)
    {
        gameObject.SetActive(active);
        // Clears the GUID before Show runs, so a failed lookup in Show leaves no earlier building
        // tracked.
        mGUID = 0;
        if (active)
        {
            Show(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        }
    }

    public override bool Active()
    {
        return gameObject.activeSelf;
    }

    void Update()
    {
        // Runs for every frame the panel is active, so the arrows follow the building as the
        // camera moves.
        SetupArrowDlgPos();
    }

    public void Show(ulong GUID, short nPos)
    {
        BuildingArchive tBuild = HomeData.GetBuild(GUID, nPos);
        if (null == tBuild)
            return;

        BulidField tBuildField = HomeTabLogic.GetBuildTab((int)tBuild.m_uBuildType);
        if (tBuildField == null)
        {
            return;
        }


        ///计算出父类UI中心点
        Vector2 up = Vector2.zero;
        Vector2 down = Vector2.zero;
        Vector2 left = Vector2.zero;
        Vector2 right = Vector2.zero;
        // Chooses the layout by footprint area; for example, a 2x2 building gives 4 and uses set
        // 2. Any other area leaves all four offsets at zero, so every arrow sits at the panel
        // centre.
        if (tBuildField.mRowX * tBuildField.mRowY == 1)
        {
            up = mUpPos1;
            down = mDownPos1;
            left = mLeftPos1;
            right = mRightPos1;
        }
        else if (tBuildField.mRowX * tBuildField.mRowY == 4)
        {
            up = mUpPos2;
            down = mDownPos2;
            left = mLeftPos2;
            right = mRightPos2;
        }
        else if (tBuildField.mRowX * tBuildField.mRowY == 9)
        {
            up = mUpPos3;
            down = mDownPos3;
            left = mLeftPos3;
            right = mRightPos3;
        }

        mGUID = GUID;

        mUpObj.transform.localPosition = new Vector3(up.x, up.y, 0);
        mDownObj.transform.localPosition = new Vector3(down.x, down.y, 0);
        mLeftObj.transform.localPosition = new Vector3(left.x, left.y, 0);
        mRightObj.transform.localPosition = new Vector3(right.x, right.y, 0);

        //激活UI
        if (!Active())
        {

            gameObject.SetActive(true);
            // Only a panel that was inactive gets zero alpha, so a panel already on screen keeps
            // its current alpha.
            gameObject.GetComponent<UIPanel>().alpha = 0;

        }
    }

    /// <summary>
    /// 满足条件 移动翻页
    /// </summary>
    private void MoveHomeCamera(Vector3 curPos)
    {
        // Panning happens only if one of the two flags is set.
        if (!mUpdatePos && !mUpdateUIpos)
        {
            return;
        }
        float maxX = (Game.UIScreen.x / 2) - mDisX;
        float minX = -maxX;
        float maxY = (Game.UIScreen.y / 2) - mDisY;
        float minY = -maxY;
        Vector2 deltaPos = Vector2.zero;
        // Each axis check calls MoveCanera with the deltaPos built up so far, so a corner causes
        // two calls. For example, the point (400,300) on 1280x720 first sends (-1.5,0) and then
        // (-1.5,-1.5).
        if (curPos.x >= maxX)
        {
            deltaPos.x = -mCameraSpeed;
            Home.mHomeCamera.MoveCanera(deltaPos);

        }
        if (curPos.x <= minX)
        {
            deltaPos.x = mCameraSpeed;
            Home.mHomeCamera.MoveCanera(deltaPos);


        }
        if (curPos.y >= maxY)
        {
            deltaPos.y = -mCameraSpeed;
            Home.mHomeCamera.MoveCanera(deltaPos);

        }
        if (curPos.y <= minY)
        {
            deltaPos.y = mCameraSpeed;
            Home.mHomeCamera.MoveCanera(deltaPos);

        }
        // While mUpdatePos is true, a pan keeps mUpdateUIpos on and moves the building with the
        // touch point. With mUpdatePos false and no pan, mUpdateUIpos is cleared, and panning
        // stops until one flag is set again.
        if (deltaPos.x != 0 || deltaPos.y != 0)
        {
            if (mUpdatePos)
            {
                mUpdateUIpos = true;
                Home.mHomeScirpt.MoveBuildEx(TouchPos);
            }
        }
        else
        {
            if (!mUpdatePos)
            {
                mUpdateUIpos = false;
            }
        }

    }
}
