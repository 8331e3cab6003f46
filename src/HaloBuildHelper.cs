/*
 * Tracks which grid cells each building occupies and which cells each halo building's circular
 * range covers, so it can sum halo bonuses for any building, cap them by that building's table
 * limits, and compare the result with the values stored in the building archives. The static
 * handlers keep one shared DataStruct in step as buildings are received, created, moved, selected
 * or destroyed, and they also drive an info panel and a ring effect object. On full data receipt,
 * Clear_Halo builds a fresh DataStruct, each archive is added, and CheckGainData recomputes every
 * gain. Mismatches are sent to the server and written back into the archives, followed by per-type
 * timing adjustments. Cells are Int16 indices laid out row by row, miGridColumNum per row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HaloBuildHelper
{
    /// <summary>
    /// Three integer bonuses: resource, build time and produce time. The same shape holds both a
    /// halo building's own contribution and the summed, capped result for a covered building.
    /// </summary>
    public class GainData
    {
        public int miResGain;
        public int miBuildTimeGain;
        public int miBuildProduceTimeGain;

        public GainData()
        {
            miResGain = 0;
            miBuildTimeGain = 0;
            miBuildProduceTimeGain = 0;
        }

        /// <summary>
        /// Overwrites all three fields of Other, which must be non-null.
        /// </summary>
        public void CopyTo(GainData Other)
        {
            Other.miResGain = this.miResGain;
            Other.miBuildTimeGain = this.miBuildTimeGain;
            Other.miBuildProduceTimeGain = this.miBuildProduceTimeGain;
        }
    }

    /// <summary>
    /// Point does not override Equals or GetHashCode, so a HashSet&lt;Point&gt; compares points by
    /// reference. Two points with equal coordinates are separate entries, and shifting a stored
    /// point in place, as MoveHaloEffectRange does, leaves the set intact.
    /// </summary>
    public class Point
    {
        public Int16 miX;
        public Int16 miY;

        public Point()
        {
            miX = 0; miY = 0;
        }

    }

    //保存光环效果的结构
    public class DataStruct
    {
        //存储“l=2& w=2”的建筑及其效果
        //BulidingGUID GainData
        public Dictionary<ulong, GainData> mHaloGain = new Dictionary<ulong, GainData>();
        //"lxh id"的每一个格子 能被那些光环影响
        //GridPos set<HaloBuildingGUID>
        public Dictionary<Int16, HashSet<ulong>> mGridOwnHalo = new Dictionary<short, HashSet<ulong>>();
        //表面 build guid -> 光环的影响范围  一般是 点 x2 = ( w + r*2 x l + r*2 )
        // 坐标为数组结果 0~39, 0~39
        //BulidingGUID set<Point>
        public Dictionary<ulong, HashSet<Point>> mHaloEffectGrid = new Dictionary<ulong, HashSet<Point>>();
        //每一个建筑（包含光环）占据哪些格子 "lxh id"
        //BulidingGUID  set<GridPos>
        public Dictionary<ulong, HashSet<Int16>> mBuildOwnGrid = new Dictionary<ulong, HashSet<short>>();
        //表面上看“lxh id"属于哪个光环、建筑  表面上还是应该存储 build guid
        //GridPos HaloBuildingGUID
        public Dictionary<Int16, ulong> mGridOwnBuild = new Dictionary<Int16, ulong>();

        //添加一个建造
        public void AddBuild(ulong auBuildGuid)
        {
            // Looks up the archive and its BulidField row, and re-registers the footprint at the
            // archive's stored position. Only buildings whose table big type is 2 also get a gain
            // entry and a coverage set.
            BuildingArchive pBuildArchive = HomeData.GetBuildByGUID(auBuildGuid);
            if (pBuildArchive == null) Debug.LogError("HaloBuildHelper.DataStruct.AddBuild not find build guid=" + auBuildGuid);
            BulidField pBuildFieldTab = Table<BulidField>.GetField((int)pBuildArchive.m_uBuildType);
            if (pBuildFieldTab == null) Debug.LogError("HaloBuildHelper.DataStruct.AddBuild not find BuildField buildtype"+pBuildArchive.m_uBuildType);

            //两个关系建立
            RemoveBuildAndGridRelation(auBuildGuid);
            // The removal just before this releases any cells still held from an earlier
            // registration. This call then clears and rebuilds the building's own cell set.
            SetBuildAndGridRelation(auBuildGuid, pBuildArchive.m_nBuildPos);

            if (pBuildFieldTab.mBigType == 2)
            {
                PlusBuildingField pPlusTab = Table<PlusBuildingField>.GetField((int)pBuildArchive.m_uBuildType);
                if (pPlusTab == null) Debug.LogError("HaloBuildHelper.DataStruct.AddBuild not find tab buildtype=" + pBuildArchive.m_uBuildType);
                //添加

                //建造力
                if (mHaloGain.ContainsKey(auBuildGuid)) Debug.LogError("HaloBuildHelper BuildGuid is conflict!!! #2");
                // mHaloGain.Add throws if the guid is already present, so adding an existing halo
                // building again needs DelBuild first. The same holds for mHaloEffectGrid below.
                GainData pGain = new GainData();
                pGain.miResGain = pPlusTab.mResGain;
                pGain.miBuildTimeGain = pPlusTab.mBuildUpGain;
                pGain.miBuildProduceTimeGain = pPlusTab.mBuildProduceTimeGain;
                // The gain is taken from the PlusBuildingField row, and mBuildUpGain feeds
                // miBuildTimeGain.
                mHaloGain.Add(auBuildGuid, pGain);

                //计算光环影响范围
                HashSet<Point> pGridHaloSet = CalcHaloEffectGridSet(auBuildGuid);
                if (mHaloEffectGrid.ContainsKey(auBuildGuid)) Debug.LogError("HaloBuildHelper BuildGuid is conflict!!! #3");
                // The coverage set is stored before SetHaloEffectGrid runs, because that method
                // reads it back from mHaloEffectGrid to index each in-bounds cell.
                mHaloEffectGrid.Add(auBuildGuid, pGridHaloSet);
                SetHaloEffectGrid(auBuildGuid);
            }

            TestFun(auBuildGuid);
        }

        //删除一个建造
        public void DelBuild(ulong auBuildGuid)
        {
            // Order matters here. Owned cells are released while mBuildOwnGrid still lists them.
            // Coverage is unindexed while mHaloEffectGrid still holds it, and only then are both
            // entries dropped. Released cells keep a key in mGridOwnBuild with value 0 rather than
            // being removed.
            RemoveBuildAndGridRelation(auBuildGuid);
            mBuildOwnGrid.Remove(auBuildGuid);

            RemoveHaloEffectToGrid(auBuildGuid);
            mHaloEffectGrid.Remove(auBuildGuid);

            mHaloGain.Remove(auBuildGuid);
            TestFun(auBuildGuid);
        }

        public void RefixBuildGridRelation(ulong auBuildGuid)
        {
            // Re-registers at the current top-left cell. SetBuildAndGridRelation only claims cells
            // that are free (absent or 0), so rerunning it lets this building take cells that
            // another building has since released.
            Int16 iCurIdx = GetCurBuildPosIdx(auBuildGuid);
            RemoveBuildAndGridRelation(auBuildGuid);
            SetBuildAndGridRelation(auBuildGuid, iCurIdx);

            TestFun(auBuildGuid);
        }

        //建造移动
        public void MoveTo(ulong auBuildGuid, Int16 aiGridIdx)
        {
            // Needs the guid in mBuildOwnGrid, since GetCurBuildPosIdx indexes that dictionary
            // directly.
            Int16 iCurGridIdx = GetCurBuildPosIdx(auBuildGuid);
            if (iCurGridIdx == aiGridIdx) return;
            
            RemoveBuildAndGridRelation(auBuildGuid);
            // The footprint is moved first. The coverage set is then shifted rather than
            // recomputed.
            SetBuildAndGridRelation(auBuildGuid, aiGridIdx);

            Point pPosLast = new Point();
            Point pPosCurBegin = new Point();
            Point pPosCurEnd = new Point();
            //计算之前中心位置坐标和当前中心坐标
            pPosCurBegin.miX = (Int16)(iCurGridIdx % miGridColumNum);
            pPosCurBegin.miY = (Int16)(iCurGridIdx / miGridColumNum);
            pPosCurEnd.miX = (Int16)(aiGridIdx % miGridColumNum);
            pPosCurEnd.miY = (Int16)(aiGridIdx / miGridColumNum);
            //计算位移向量
            pPosLast.miX = (Int16)(pPosCurEnd.miX - pPosCurBegin.miX);
            pPosLast.miY = (Int16)(pPosCurEnd.miY - pPosCurBegin.miY);
            //根据位移向量 进行光环范围的处理
            MoveHaloEffectRange(auBuildGuid, pPosLast);
            TestFun(auBuildGuid);
        }

        public HashSet<ulong> GetEffBuildByGuid(ulong auBuildGuid)
        {
            // A halo building yields the registered owners of cells in its range, which can
            // include itself. Any other building yields a set holding only itself.
            if (mHaloGain.ContainsKey(auBuildGuid))
            {
                return GetHaloEffectBuildSet(auBuildGuid);
            }
            else
            {
                HashSet<ulong> pSet = new HashSet<ulong>();
                pSet.Add(auBuildGuid);
                return pSet;
            }
        }

        public HashSet<ulong> CalcBuildEffByHaloBuildSet(ulong auBuildGuid)
        {
            //建筑所占据的格子
            HashSet<ulong> rHaloBuildSet = new HashSet<ulong>();
            // Unions the halo sets of every occupied cell, so a halo covering several of the
            // building's cells is still counted once.
            foreach (Int16 iGridIdx in mBuildOwnGrid[auBuildGuid])
            {
                if (mGridOwnHalo.ContainsKey(iGridIdx))
                {
                    rHaloBuildSet.UnionWith(mGridOwnHalo[iGridIdx]);
                }
            }
            return rHaloBuildSet;
        }

        public GainData CalcNormalBuildGain(ulong auBuildGuid, bool abFilterClient)
        {
            GainData rGainData = new GainData();
            BuildingArchive pBuild = HomeData.GetBuildByGUID(auBuildGuid);
            BulidField pBuildFieldTab = Table<BulidField>.GetField((int)pBuild.m_uBuildType);
            // A building whose three caps are all 0 takes no halo bonus, so it returns zeros
            // without looking at halos.
            if (pBuildFieldTab.mResGainMax == 0 && pBuildFieldTab.mBuildUpTimeGainMax == 0 && pBuildFieldTab.mBuildProduceTimeGainMax == 0) return rGainData;

            HashSet<ulong> pResHashSet = CalcBuildEffByHaloBuildSet(auBuildGuid);
            foreach (ulong uBuildGuid in pResHashSet)
            {
                // IsClientGuid returns false for every guid, so no halo is skipped here.
                if (abFilterClient && IsClientGuid(uBuildGuid)) continue;
                // Every guid in mGridOwnHalo has a gain entry, because SetHaloEffectGrid is only
                // reached after mHaloGain.Add.
                GainData pCurBuildGain = mHaloGain[uBuildGuid];
                rGainData.miResGain += pCurBuildGain.miResGain;
                rGainData.miBuildTimeGain += pCurBuildGain.miBuildTimeGain;
                rGainData.miBuildProduceTimeGain += pCurBuildGain.miBuildProduceTimeGain;
            }
            // Only an upper bound is applied. For example, two halos giving 10 resource each sum
            // to 20, and a cap of 15 yields 15.
            rGainData.miResGain = rGainData.miResGain > pBuildFieldTab.mResGainMax ? pBuildFieldTab.mResGainMax : rGainData.miResGain;
            rGainData.miBuildTimeGain = rGainData.miBuildTimeGain > pBuildFieldTab.mBuildUpTimeGainMax ? pBuildFieldTab.mBuildUpTimeGainMax : rGainData.miBuildTimeGain;
            rGainData.miBuildProduceTimeGain = rGainData.miBuildProduceTimeGain > pBuildFieldTab.mBuildProduceTimeGainMax ? pBuildFieldTab.mBuildProduceTimeGainMax : rGainData.miBuildProduceTimeGain;            
            return rGainData;
        }

        //拆除  已检查 2015.4.1
        //建造移动一步 已检查 2015.4.1
        private void RemoveBuildAndGridRelation(ulong auBuildGuid)
        {
            // Resets a cell to 0, meaning free, only where this building is the recorded owner.
            // Cells claimed first by another building stay with it. The building's own cell set is
            // left for the caller to clear or remove.
            if (!mBuildOwnGrid.ContainsKey(auBuildGuid)) return;
            foreach (Int16 Idx in mBuildOwnGrid[auBuildGuid])
            {
                if (mGridOwnBuild.ContainsKey(Idx))
                {
                    if (auBuildGuid == mGridOwnBuild[Idx])
                    {
                        mGridOwnBuild[Idx] = 0;
                    }
                }
            }
        }

        private void SetBuildAndGridRelation(ulong auBuildGuid, Int16 aiPos)
        {
            try
            {
                // The footprint is mRowX by mRowY cells starting at aiPos as its top-left cell.
                // Each cell is aiPos + columns*j + i. For example, pos 45 with a 2x2 footprint and
                // 20 columns gives 45, 46, 65 and 66.
                BuildingArchive pArchive = HomeData.GetBuildByGUID(auBuildGuid);
                if (pArchive == null)
                {
                    Debug.LogError("SetBuildAndGridRelation lArchive == null playerid = " + Player.PlayerBase.muGUID + " buildGUId = " + auBuildGuid);
                    return;
                }
                BulidField lbuildTab = Table<BulidField>.GetField((int)pArchive.m_uBuildType);
                if (lbuildTab == null)
                {
                    Debug.LogError("SetBuildAndGridRelation lbuildTab = null buldtype = " + pArchive.m_uBuildType);
                    return;
                }

                if (mBuildOwnGrid == null)
                {
                    Debug.LogError("SetBuildAndGridRelation mBuildOwnGrid == null");
                }
                if (mGridOwnBuild == null)
                {
                    Debug.LogError("SetBuildAndGridRelation mGridOwnBuild == null");
                }
                //添加
                if (!mBuildOwnGrid.ContainsKey(auBuildGuid)) mBuildOwnGrid.Add(auBuildGuid, new HashSet<Int16>());
                // Cleared so that a re-registration at a new position drops the old cells.
                mBuildOwnGrid[auBuildGuid].Clear();
                for (Int16 i = 0; i < lbuildTab.mRowX; i++)
                {
                    for (Int16 j = 0; j < lbuildTab.mRowY; j++)
                    {
                        short iCurGrid = (Int16)(aiPos + miGridColumNum * j + i);
                        mBuildOwnGrid[auBuildGuid].Add(iCurGrid);
                        if (mGridOwnBuild.ContainsKey(iCurGrid))
                        {
                            // A cell already owned by another nonzero guid keeps that owner, but
                            // the cell is still listed in this building's set.
                            if (mGridOwnBuild[iCurGrid] == 0) mGridOwnBuild[iCurGrid] = auBuildGuid;
                        }
                        else
                        {
                            mGridOwnBuild.Add(iCurGrid, auBuildGuid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so any cells added before the throw stay
                // registered.
                Debug.LogException(ex);
            }
        }

        private Point GetBuildCenterCoordinate(ulong auBuildGuid)
        {
            // Works in half-cell units, miGrideLen per cell, so the center of an even or odd
            // footprint is an integer. For example, pos 45 with 20 columns is cell (5,2), which
            // becomes (10,4). A 2x2 footprint adds 2 on each axis, giving the center (12,6).
            short iBuildPosIdx = GetCurBuildPosIdx(auBuildGuid);
            Point pCenterPoint = new Point();
            pCenterPoint.miX = (Int16)(iBuildPosIdx % miGridColumNum * miGrideLen);
            pCenterPoint.miY = (Int16)(iBuildPosIdx / miGridColumNum * miGrideLen);
            BuildingArchive pBuildArchive = HomeData.GetBuildByGUID(auBuildGuid);
            BulidField pTab = Table<BulidField>.GetField((int)pBuildArchive.m_uBuildType);
            pCenterPoint.miX += (Int16)(pTab.mRowX * miGrideLen / 2);
            pCenterPoint.miY += (Int16)(pTab.mRowY * miGrideLen / 2);
            return pCenterPoint;
        }

        //找到受auBuildGuid所在影响的周围建筑 已检查 2015.4.1
        private HashSet<ulong> GetHaloEffectBuildSet(ulong auBuildGuid)
        {
            HashSet<ulong> pBuildSet = new HashSet<ulong>();
            HashSet<Point> pCoordinateSet = null;
            // A guid without coverage, meaning any non-halo building, gives an empty set.
            if (!mHaloEffectGrid.ContainsKey(auBuildGuid)) return pBuildSet;
            pCoordinateSet = mHaloEffectGrid[auBuildGuid];
            foreach (Point p in pCoordinateSet)
            {
                // Coverage points may lie outside the 0..19 grid after CalcHaloEffectGridSet or a
                // move, so each one is bounds-checked before conversion to y*columns+x.
                if (p.miX >= 0 && p.miY >= 0 && p.miX < miGridColumNum && p.miY < miGridRowNum )
                {
                    Int16 iGridIdx = (Int16)(p.miY * miGridColumNum + p.miX);
                    // Owner 0 marks a released cell and is skipped.
                    if (mGridOwnBuild.ContainsKey(iGridIdx) && mGridOwnBuild[iGridIdx] > 0) pBuildSet.Add(mGridOwnBuild[iGridIdx]);
                }
            }
            return pBuildSet;
        }

        //添加光环效果的格子映射 已检查 2015.4.1
        private void SetHaloEffectGrid(ulong auBuildGuid)
        {
            HashSet<Point> pCoordinateSet = null;
            // Out-of-grid points are not indexed but stay in the coverage set, so a later move can
            // bring them back onto the grid.
            if (!mHaloEffectGrid.ContainsKey(auBuildGuid)) return;
            pCoordinateSet = mHaloEffectGrid[auBuildGuid];
            foreach (Point p in pCoordinateSet)
            {
                if (p.miX >= 0 && p.miY >= 0 && p.miX < miGridColumNum && p.miY < miGridRowNum)
                {
                    Int16 iGridIdx = (Int16)(p.miY * miGridColumNum + p.miX);
                    if (!mGridOwnHalo.ContainsKey(iGridIdx))mGridOwnHalo.Add(iGridIdx, new HashSet<ulong>());
                    mGridOwnHalo[iGridIdx].Add(auBuildGuid);
                }
            }
        }

        private void TestFun( ulong auBuildGuid)
        {
        }

        //移动建造（某个格子处于中心位置偏移的？？） 已检查 2015.4.1
        private void MoveHaloEffectRange(ulong auBuildGuid, Point aVector)
        {
            // Non-halo buildings have no coverage to shift.
            if (!mHaloGain.ContainsKey(auBuildGuid)) return;
            // Unindexing must use the old coordinates, so it runs before the points are shifted in
            // place. They are indexed again at their new cells afterwards.
            RemoveHaloEffectToGrid(auBuildGuid);
            foreach (Point p in mHaloEffectGrid[auBuildGuid])
            {
                p.miX += aVector.miX;
                p.miY += aVector.miY;
            }
            SetHaloEffectGrid(auBuildGuid);
        }

        private void RemoveHaloEffectToGrid(ulong auBuildGuid)
        {
            // Mirrors SetHaloEffectGrid. Emptied cell sets are left in mGridOwnHalo, which
            // CalcBuildEffByHaloBuildSet treats as no halos.
            HashSet<Point> pCoordinateSet = null;
            if (!mHaloEffectGrid.ContainsKey(auBuildGuid)) return;
            pCoordinateSet = mHaloEffectGrid[auBuildGuid];
            foreach (Point p in pCoordinateSet)
            {
                if (p.miX >= 0 && p.miY >= 0 && p.miX < miGridColumNum && p.miY < miGridRowNum)
                {
                    Int16 iGridIdx = (Int16)(p.miY * miGridColumNum + p.miX);
                    if (mGridOwnHalo.ContainsKey(iGridIdx))
                    {
                        mGridOwnHalo[iGridIdx].Remove(auBuildGuid);
                    }
                }
            }
        }

        //光环的影响范围计算 已检查 2015.4.1
        private HashSet<Point> CalcHaloEffectGridSet(ulong auBuildGuid)
        {
            //计算光环的影响范围 计算内接正方形 先把中心坐标放大四倍
            HashSet<Point> pGridSet = new HashSet<Point>();
            // The center and mRadius are both in half-cell units. The square from center-radius to
            // center+radius is turned into a cell range. A cell is kept when its middle point
            // (2x+1, 2y+1) lies within the radius of the center.
            Point pCenterPoint = GetBuildCenterCoordinate(auBuildGuid);
            BuildingArchive pBuildArchive = HomeData.GetBuildByGUID(auBuildGuid);
            PlusBuildingField pPlusTable = Table<PlusBuildingField>.GetField((int)pBuildArchive.m_uBuildType);
            Int16 iHaloEffectRadius = pPlusTable.mRadius;
            //计算正方体坐标范围 最大和最小坐标
            Point pMinPoint = new Point();
            pMinPoint.miX = (Int16)(pCenterPoint.miX - iHaloEffectRadius);
            pMinPoint.miY = (Int16)(pCenterPoint.miY - iHaloEffectRadius);
            Point pMaxPoint = new Point();
            pMaxPoint.miX = (Int16)(pCenterPoint.miX + iHaloEffectRadius);
            pMaxPoint.miY = (Int16)(pCenterPoint.miY + iHaloEffectRadius);
            //边界格子 计算内接正方形 先把中心坐标放大四倍
            Point pGridMinPoint = new Point();
            //按照标准变换,向下取整
            pGridMinPoint.miX = (Int16)(pMinPoint.miX / miGrideLen);
            // Integer division truncates toward zero, so a negative coordinate is stepped down to
            // floor it. For example, -3/2 gives -1 with remainder -1, which becomes -2.
            if (pMinPoint.miX % miGrideLen < 0) pGridMinPoint.miX--;
            pGridMinPoint.miY = (Int16)(pMinPoint.miY / miGrideLen);
            if (pMinPoint.miY % miGrideLen < 0) pGridMinPoint.miY--; 
            Point pGridMaxPoint = new Point();
            pGridMaxPoint.miX = (Int16)(pMaxPoint.miX / miGrideLen);
            pGridMaxPoint.miY = (Int16)(pMaxPoint.miY / miGrideLen);
            for (Int16 iGridY = pGridMinPoint.miY; iGridY <= pGridMaxPoint.miY; iGridY++)
            {
                for (Int16 iGridX = pGridMinPoint.miX; iGridX <= pGridMaxPoint.miX; iGridX++)
                {
                    Int16 iCurGridX = (Int16)(iGridX * miGrideLen + 1);
                    Int16 iCurGridY = (Int16)(iGridY * miGrideLen + 1);
                    Int16 idx = (Int16)(pCenterPoint.miX - iCurGridX);
                    Int16 idy = (Int16)(pCenterPoint.miY - iCurGridY);
                    // For center (12,6) and radius 3, the cell range is x 4..7, y 1..4. Cell (5,2)
                    // has middle (11,5), giving 1+1 ≤ 9, so it is kept. Cell (7,3) has middle
                    // (15,7), giving 9+1 > 9, so it is dropped.
                    if (iHaloEffectRadius * iHaloEffectRadius >= idx * idx + idy * idy)
                    {
                        Point pCurGridPoint = new Point();
                        pCurGridPoint.miX = iGridX;
                        pCurGridPoint.miY = iGridY;
                        pGridSet.Add(pCurGridPoint);
                    }
                }
            }
            return pGridSet;
        }

        public Int16 GetCurBuildPosIdx(ulong auBuildGuid)
        {
            // Returns the smallest occupied index, which is the top-left cell because footprint
            // indices grow with both i and j. It gives -1 for an empty set and throws
            // KeyNotFoundException for an unregistered guid.
            Int16 idx = -1;
            foreach (Int16 i in mBuildOwnGrid[auBuildGuid])
            {
                if (idx == -1) idx = i;
                if (idx > i) idx = i;
            }
            return idx;
        }

        public bool IsClientGuid(ulong auBuildGuid)
        {
            return false;
        }
    }
    //检查当前玩家数据并且和服务器同步

    static DataStruct mCalcData;
    //UI界面
    static GameObject mPanel = null;
    //光环动效资源
    static GameObject mHoloEffObj = null;
    /// <summary>
    /// The HaloEffectCtrl component taken from the ring object by Init_Res. UnLoad drops it
    /// together with the object.
    /// </summary>
    static HaloEffectCtrl  mHoloEffObjScript = null;
    //光环相关常量数值
    const Int16 miGrideLen = 2;//用来临时解码的坐标的计量
    /// <summary>
    /// A 20 by 20 grid, so valid cell indices run from 0 to 399.
    /// </summary>
    static Int16 miGridRowNum = 20;//光环所在的格子纬度
    static Int16 miGridColumNum = 20;//光环所在的格子经度

    //这个函数由UImgr统一调用,负责管理UI
    public static void Load()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.HaloEffectInfoPanel);
    }

    //同上
    public static void UnLoad()
    {
        // Dropping the ring references makes the next handler that calls Init_Res fetch the object
        // again.
        UIMgr.GetInstence().HideUI(PathConfig.HaloEffectInfoPanel);

        mHoloEffObj = null;
        mHoloEffObjScript = null;
    }

    //被 Home.cs UnloadHaloData 调用
    public static void Clear_Halo()
    {
        // Replaces every map at once. mCalcData starts null, so this must run before any other
        // call on mCalcData.
        mCalcData = new DataStruct();
    }

    //进入了控制模式
    public static void OnEnterBuildBuildAndMoveState()
    {
        // Returns early while a panel is cached, so the selection below runs once per entry into
        // the mode. It selects the model held by Home.Model if there is one, otherwise the guid
        // the ring last showed.
        if (mPanel != null) return;
        mPanel = UIMgr.GetInstence().GetUIObject(PathConfig.HaloEffectInfoPanel);
        if (Home.Model != null)
        {
            ulong uguid = Home.Model.GetComponent<BuildModelList>().mGUID;
            if (mHoloEffObjScript != null) mHoloEffObjScript.SetShowFlag(true);
            OnBuildSelect(uguid);
        }
        else if (mHoloEffObjScript != null && mHoloEffObjScript.GetBuildGuid() != 0)
        {
            mHoloEffObjScript.SetShowFlag(true);
            OnBuildSelect(mHoloEffObjScript.GetBuildGuid());
        }
    }

    //建造取消选择
    public static void OnBuildCanelSelect()
    {
        // Shows an empty list on the panel and sets the ring's guid to 0.
        if (mPanel != null) ShowGainTipsInfo(new HashSet<ulong>());
        if (mHoloEffObj != null)mHoloEffObjScript.SetBuildGuid(0);
    }

    //离开了控制模式
    public static void OnLeaveBuildBuildAndMoveState()
    {
        if (mPanel != null) ShowGainTipsInfo(new HashSet<ulong>());
        // With mPanel null, later handlers skip all panel refreshes until the mode is entered
        // again.
        mPanel = null;
        if (mHoloEffObjScript != null) mHoloEffObjScript.SetShowFlag(false);
        if (mHoloEffObj != null) mHoloEffObj.SetActive(false);
    }

    //被HomeData.add调用
    public static void OnBuildCreate_Halo(ulong auBuildGuid)
    {
        // The panel shows the affected buildings after FilterBuild drops those with all caps at 0.
        mCalcData.AddBuild(auBuildGuid);
        if (mPanel != null)
        {
            HashSet<ulong> pEffectingSet = mCalcData.GetEffBuildByGuid(auBuildGuid);
            FilterBuild(pEffectingSet);
            ShowGainTipsInfo(pEffectingSet);
        }
    }

    public static void RefixBuildGridRelation(ulong auBuildGuid)
    {
        mCalcData.RefixBuildGridRelation(auBuildGuid);
        if (mHoloEffObjScript != null)
        {
            // If the ring's guid no longer resolves to a building, for example 0 after a cancel,
            // the refixed building is selected. Otherwise the current selection is reselected to
            // refresh it.
            ulong aBuildGuid = mHoloEffObjScript.GetBuildGuid();
            if (HomeData.GetBuildByGUID(aBuildGuid) == null)
            {
                OnBuildSelect(auBuildGuid);
            }
            else
            {
                OnBuildSelect(mHoloEffObjScript.GetBuildGuid());
            }
        }
    }

    //被HomeData.del调用
    public static void OnDestroyBuild_Halo(ulong auBuildGuid)
    {
        // Removes the building from the data and the ring. The panel is not refreshed here.
        mCalcData.DelBuild(auBuildGuid);
        if (mHoloEffObjScript != null)
        {
            mHoloEffObjScript.DelBuild(auBuildGuid);
        }
    }

    //被SetPosUpdate调用 2015.4.1 位置需要重新刷新
    public static void OnBuildMoveing_Halo(ulong auBuildGuid, Int16 aiMoveToIdx)
    {
        if (mHoloEffObjScript == null || mHoloEffObj == null) Init_Res();

        // The panel and ring are updated only when the panel is open and both ring references
        // exist.
        mCalcData.MoveTo(auBuildGuid, aiMoveToIdx);
        if (mPanel != null && mHoloEffObjScript!=null && mHoloEffObj != null)
        {
            HashSet<ulong> pEffectingSet = mCalcData.GetEffBuildByGuid(auBuildGuid);
            FilterBuild(pEffectingSet);
            ShowGainTipsInfo(pEffectingSet);
            mHoloEffObjScript.Move(auBuildGuid);
        }
    }

    //建造选择 2015.4.2
    public static void OnBuildSelect(ulong auBuildGuid)
    {
        if (mHoloEffObjScript == null || mHoloEffObj == null) Init_Res();
        // Init_Res leaves the references unset when only one of them is null, so this call relies
        // on the script being present.
        mHoloEffObjScript.SetBuildGuid(auBuildGuid);
        if (mPanel != null)
        {
            // Uses the model's current index. If it equals the registered index, MoveTo returns
            // early, but the move handler still refreshes the panel and the ring.
            BuildObjInfo pObjInfo = Home.BuildMap[auBuildGuid].GetComponent<BuildModelList>().GetBuildObjInfo();
            OnBuildMoveing_Halo(auBuildGuid, pObjInfo.mIndex);
        }
    }

    public static void GetBuildGain(ulong auBuildGuid, out int aiBuildResGain, out int aiBuildTimeGain, out int aiBuildProduceTimeGain)
    {
        // Unfiltered, so every covering halo counts.
        GainData pBuildGain = HaloBuildHelper.mCalcData.CalcNormalBuildGain(auBuildGuid, false);
        aiBuildResGain = pBuildGain.miResGain;
        aiBuildTimeGain = pBuildGain.miBuildTimeGain;
        aiBuildProduceTimeGain = pBuildGain.miBuildProduceTimeGain;
    }

    //注：这个函数在服务器收到所有数据后被调用  被Player.cs HomeDataOk 调用 2015.4.2
    public static void OnRecvBuildData_Halo()
    {
        //初始化添加建筑
        Clear_Halo();
        // Every building is added before CheckGainData runs, so each gain sees all halos.
        foreach (BuildingArchive pBuildArchive in HomeDataSource.BuildDataList)
        {
            OnBuildCreate_Halo(pBuildArchive.m_uBuildGUID);
        }
        Init_Halo();
    }

    //被HomeData.cs 调用  用于重算加速和加buff
    public static void CheckGainData()
    {
        //检查收到的建筑光环数据和预期值是否符合
        Dictionary<ulong, GainData> pBuildSet = new Dictionary<ulong,GainData>();
        // Collects each building whose computed gains differ in any of the three values from its
        // archive. Dictionary.Add throws if Player.Buildings lists a guid twice.
        foreach (BuildingArchive pBuildArchive in Player.Buildings)
        {
            GainData pGainData = mCalcData.CalcNormalBuildGain(pBuildArchive.m_uBuildGUID, true);
            if (pGainData.miResGain != pBuildArchive.m_nBuildResGain ||
                pGainData.miBuildTimeGain != pBuildArchive.m_nBuildGain ||
                pGainData.miBuildProduceTimeGain != pBuildArchive.m_nBuildProduceGain)
            {
                pBuildSet.Add(pBuildArchive.m_uBuildGUID, pGainData);
            }
        }
        if (pBuildSet.Count <= 0) return;

        //人工日志
        SendGainDiffBuildToServer(pBuildSet);
        // The report is built before the archives are overwritten. Both steps read only the
        // computed values.
        OnBuildGainChg(pBuildSet);
    }

    static void Init_Halo()
    {
        //重新计算加速
        CheckGainData();        
    }

    static void Init_Res()
    {
        // Fetches only when both references are null.
        if (mHoloEffObjScript != null || mHoloEffObj != null) return;
        mHoloEffObj = Home.GetLineRingObj();
        mHoloEffObjScript = mHoloEffObj.GetComponent<HaloEffectCtrl>();
    }

    static void InitData_Halo()
    {
        // Adds without clearing first, so AddBuild's duplicate rules apply to any building already
        // present.
        foreach (BuildingArchive pBuildArchive in Player.Buildings)
        {
            mCalcData.AddBuild(pBuildArchive.m_uBuildGUID);
        }
    }

    static void FilterBuild(HashSet<ulong> aData)
    {
        // Guids are collected first and removed afterwards, because changing a HashSet while
        // enumerating it throws InvalidOperationException.
        List<ulong> pDeleteSet = new List<ulong>();
        foreach (ulong uBuildGuid in aData)
        {
            BuildingArchive pArchive = HomeData.GetBuildByGUID(uBuildGuid);
            BulidField pBulidFieldData = Table<BulidField>.GetField((int)pArchive.m_uBuildType);
            if (pBulidFieldData.mResGainMax == 0 && pBulidFieldData.mBuildUpTimeGainMax == 0 && pBulidFieldData.mBuildProduceTimeGainMax == 0)
            {
                pDeleteSet.Add(uBuildGuid);
            }
        }
        foreach (ulong ilocal in pDeleteSet)
        {
            aData.Remove(ilocal);
        }
    }

    //对差异上报作弊 已检验 2015.04.01
    static void SendGainDiffBuildToServer(Dictionary<ulong, GainData> aBuildSet)
    {
        CSRqCheckBuildGain pMsg = new CSRqCheckBuildGain();
        // Each entry carries the building's top-left index, its computed gains narrowed to Int16,
        // and the top-left index of every covering halo.
        pMsg.MsgSendTime = Player.GetCurServerTime();
        foreach (KeyValuePair<ulong, GainData> kv in aBuildSet)
        {
            CSRqCheckBuildGain.CheckData pData = new CSRqCheckBuildGain.CheckData();
            pData.miBuildPos = mCalcData.GetCurBuildPosIdx(kv.Key);
            pData.miBuildResGain = (Int16)kv.Value.miResGain;
            pData.miBuildTimeGain = (Int16)kv.Value.miBuildTimeGain;
            pData.miBuildProduceTimeGain = (Int16)kv.Value.miBuildProduceTimeGain;

            HashSet<ulong> pEffectingHaloSet = mCalcData.CalcBuildEffByHaloBuildSet(kv.Key);
            foreach (ulong uGuid in pEffectingHaloSet){
                if (mCalcData.IsClientGuid(uGuid)) continue;
                pData.mListHaloPos.Add(mCalcData.GetCurBuildPosIdx(uGuid));
            }

            pMsg.mList.Add(pData);
        }
        Player.SendMessage(pMsg);
    }

    static void ShowGainTipsInfo(HashSet<ulong> lHashSet)
    {
        if (mPanel != null)
        {
            // Does nothing when no panel is cached.
            HaloEffectPanelMain pObj = mPanel.GetComponent<HaloEffectPanelMain>();
            pObj.SetInfo(lHashSet);
        }
    }

    static void OnBuildGainChg(Dictionary<ulong, GainData> aBuildSet)
    {
        foreach (KeyValuePair<ulong, GainData> kv in aBuildSet)
        {
            BuildingArchive pArchive = HomeData.GetBuildByGUID(kv.Key);
            // The old values are read before the overwrite, because the dispatch needs both the
            // old gains and the new ones now in the archive.
            Int16 iOldResGain = pArchive.m_nBuildResGain;
            Int16 iOldBuildTimeGain = pArchive.m_nBuildGain;
            Int16 iOldProduceTimeGain = pArchive.m_nBuildProduceGain;

            pArchive.m_nBuildResGain = (Int16)kv.Value.miResGain;
            pArchive.m_nBuildGain = (Int16)kv.Value.miBuildTimeGain;
            pArchive.m_nBuildProduceGain = (Int16)kv.Value.miBuildProduceTimeGain;
            OnBuildGainChgDispath(kv.Key, iOldResGain, iOldBuildTimeGain, iOldProduceTimeGain); //加成的变化? building archive
        }
    }

    static void OnBuildGainChgDispath(ulong auBuildGuid, Int16 aiOldResGain, Int16 aiOldBuildTimeGain, Int16 aiOldProduceTimeGain)
    {
        // The finish time is adjusted for every building first. The switch then adds per-type
        // handling by the table's mType, and any other type gets only the common step.
        OnBuildGainChg_Common(auBuildGuid, aiOldResGain, aiOldBuildTimeGain, aiOldProduceTimeGain);

        BuildingArchive pArchive = HomeData.GetBuildByGUID(auBuildGuid);
        uint uType = pArchive.m_uBuildType;
        BulidField pBuildField = Table<BulidField>.GetField((int)uType);
        int ieBuildType = pBuildField.mType;

        uint uCurTime = Player.GetCurServerTime();

        switch ((BuildType)ieBuildType)
        {
            case BuildType.TechCenter://科技中心特殊处理
                TechCenterDelegate.TechCenterGainChg(auBuildGuid, aiOldResGain, aiOldBuildTimeGain, aiOldProduceTimeGain);
                break;
            case BuildType.ResFactory:
            case BuildType.OreFactory:
            case BuildType.SeniorOreFactory:
                HomeData.ReCalcResTime(auBuildGuid, uCurTime);
                break;
            case BuildType.ShipFactory:
                ShipFactoryOperator.BalanceShip(new GUID((long)auBuildGuid), aiOldProduceTimeGain, uCurTime);
                break;
            case BuildType.TroopFactory:
            case BuildType.TroopFactory1:
            case BuildType.TroopFactory2:
            case BuildType.TroopFactory3:
                TroopFactoryOperator.BalanceTroops(new GUID((long)auBuildGuid), aiOldProduceTimeGain, uCurTime);
                break;
        }
    }
   
    static void OnBuildGainChg_Common(ulong auBuildGuid, Int16 aiOldResGain, Int16 aiOldBuildTimeGain, Int16 aiOldProduceTimeGain)
    {
        BuildingArchive lArchive = HomeData.GetBuildByGUID(auBuildGuid);

        {//加速打折后，剩余完成时间= 原剩余时间*100/（100-加速%）
            uint uServerFinishTime = lArchive.m_uFinishTime;
            uint uCurTime = Player.GetCurServerTime();
            if (uServerFinishTime > uCurTime)
            {
                uint uLeftTime = uServerFinishTime - uCurTime;
                // Only a finish time still in the future is changed. The old speedup is undone,
                // then the new one, already in m_nBuildGain, is applied. For example, 60 s left at
                // old gain 20 gives 6000/80 = 75 s. A new gain of 50 gives ceil(75*50/100) =
                // ceil(37.5) = 38, so the building finishes 38 s from now.
                int iLastFinishTime = Mathf.CeilToInt((100u * uLeftTime) * 1f / (100 - aiOldBuildTimeGain));
                int iNewFinishTime = Mathf.CeilToInt(iLastFinishTime * (100 - lArchive.m_nBuildGain) / 100f);
                lArchive.m_uFinishTime = (uint)(iNewFinishTime + uCurTime);
            }
        }     
    }
}
