/*
 * Chooses which members of a target's team on a 3×3 battle grid an area effect reaches, and writes
 * them into rows of a body array the caller supplies. Each subclass's SelectBody turns the
 * target's position value into a grid cell through the same posArray table. It then asks the base
 * GetSquareSelect to mark square rings of cells around that cell, keeps the active, living bodies
 * on the marked cells, and draws from them with BG_BattleRand. BG_AreaEffectLogic001 fills one row
 * per ring, while BG_AreaEffectLogic002 and BG_AreaEffectLogic003 pool every ring first and cut
 * the pool into rows of nSingleCount. None of them clears pArraySelected, so slots they skip keep
 * what the caller left there.
 */
using System;

///范围伤害逻辑
public class BG_AreaEffectLogic
{
    public BG_AreaEffectLogic()
    {

    }

    /// <summary>
    /// Base value for a logic with no selection rule; each subclass returns its own
    /// AreaEffctDamageType.
    /// </summary>
    public virtual AreaEffctDamageType GetLogicType()
    {
        return AreaEffctDamageType.AOE_INVALID;
    }

    /// <summary>
    /// Default selection picks nobody and reports false. pArraySelected is indexed [row, column],
    /// and the overrides use nMaxSelectedLayer both as a layer limit and as the column cap within a
    /// row.
    /// </summary>
    public virtual bool SelectBody(BG_CharacterBody pAroundTarget, int nMaxGrid, BG_CharacterBody[,] pArraySelected, int nMaxSelectedLayer, int nAllSelectCount, int nSingleCount)
    {
        return false;
    }

    /// <summary>
    /// 方格队友排列范围选择
    /// </summary>
    /// <param name="pSelectArray">选择结果 1表示选中，反之没有选中</param>
    /// <param name="nMaxGrid">方形的边长</param>
    /// <param name="nStartLayer">选择范围从nStartLayer层到nEndLayer层</param>
    /// <param name="nEndLayer"></param>
    /// <param name="nCurPos">范围中心</param>
    /// <returns>返回选中个数</returns>
    protected int GetSquareSelect(int[,] pSelectArray, int nMaxGrid, int nStartLayer, int nEndLayer, int nCurPos)
    {
        // Layers run from nStartLayer up to but not including nEndLayer, so nStartLayer must be
        // below nEndLayer and nEndLayer no more than nMaxGrid; breaches are reported through
        // Validatable.Assert.
        if (nStartLayer >= nEndLayer)
        {
            Validatable.Assert(false);
        }

        if (nEndLayer > nMaxGrid)
        {
            Validatable.Assert(false);
        }

        // Only the top-left nMaxGrid × nMaxGrid part of pSelectArray is reset, so the array must
        // be at least that large; cells outside it keep their old values.
        for (int i = 0; i < nMaxGrid; ++i)
        {
            for (int j = 0; j < nMaxGrid; j++)
            {
                pSelectArray[i, j] = 0;
            }
        }

        // nCurPos is decoded as row = nCurPos / nMaxGrid and column = nCurPos % nMaxGrid, so it
        // must have been encoded with nMaxGrid as the row width; with nMaxGrid 3, position 5 is
        // row 1, column 2.
        int nCurX = nCurPos / nMaxGrid;
        int nCurY = nCurPos % nMaxGrid;

        if (nCurX >= nMaxGrid || nCurY >= nMaxGrid)
        {
            Validatable.Assert(false);
        }

        // nActual counts writes rather than distinct cells, because the left edge reaches corners
        // the top and bottom edges already wrote. For centre (1,1) on a 3-grid, layer 1 marks the
        // 8 surrounding cells and returns 10. Callers only compare the result with zero.
        int nActual = 0;
        // Each pass marks the square ring of cells whose larger row or column distance from the
        // centre equals nLayer. Every edge test needs nLayer above zero, so layer 0 marks nothing
        // and the centre cell itself is never selected.
        for (int nLayer = nStartLayer; nLayer < nEndLayer; nLayer++)
        {
            int nGetX = nCurX - nLayer;
            int nGetX2 = nCurX + nLayer;
            int nGetY = nCurY - nLayer;
            int nGetY2 = nCurY + nLayer;

            // X-i,Y-i ~ X-i,Y+1 上边
            if (nGetX >= 0 && nGetX < nCurX)
            {
                // Top edge: row X−layer, columns Y−layer up to Y+layer−1, clipped to the grid; the
                // top-right corner is left to the right edge.
                int nStartY = nGetY;
                if (nStartY < 0)
                {
                    nStartY = 0;
                }

                int nEndY = nGetY2;
                if (nEndY > nMaxGrid)
                {
                    nEndY = nMaxGrid;
                }

                for (int nSelY = nStartY; nSelY < nEndY; nSelY++)
                {
                    pSelectArray[nGetX, nSelY] = 1;
                    nActual++;
                }
            }

            //X-i, y+i ~ x+i y+i 右边
            if (nGetY2 < nMaxGrid && nGetY2 > nCurY)
            {
                // Right edge: column Y+layer, rows X−layer up to X+layer−1, clipped; its bottom
                // corner is left to the bottom edge.
                int nStartX = nGetX;
                if (nStartX < 0)
                {
                    nStartX = 0;
                }

                int nEndX = nGetX2;
                if (nEndX > nMaxGrid)
                {
                    nEndX = nMaxGrid;
                }

                for (int nSelX = nStartX; nSelX < nEndX; nSelX++)
                {
                    pSelectArray[nSelX, nGetY2] = 1;
                    nActual++;
                }
            }

            // x+i  y+i~ x+i y - i 下边
            if (nGetX2 < nMaxGrid && nGetX2 > nCurX)
            {
                // Bottom edge: row X+layer, walking columns down from Y+layer (clipped to the last
                // column) to Y−layer (clipped to 0), both ends included.
                int nStartY = nMaxGrid - 1;
                if (nGetY2 < nStartY)
                {
                    nStartY = nGetY2;
                }

                int nEndY = nGetY;
                if (nEndY < 0)
                {
                    nEndY = 0;
                }

                for (int nSelY = nStartY; nSelY >= nEndY; nSelY--)
                {
                    pSelectArray[nGetX2, nSelY] = 1;
                    nActual++;
                }
            }

            // x+i y-i ~ x - i y-i  左边
            if (nGetY >= 0 && nGetY < nCurY)
            {
                // Left edge: column Y−layer, walking rows down from X+layer to X−layer, both ends
                // included and clipped, which rewrites corners the top and bottom edges already
                // set.
                int nStartX = nMaxGrid - 1;
                if (nGetX2 < nStartX)
                {
                    nStartX = nGetX2;
                }

                int nEndX = nGetX;
                if (nEndX < 0)
                {
                    nEndX = 0;
                }

                for (int nSelX = nStartX; nSelX >= nEndX; nSelX--)
                {
                    pSelectArray[nSelX, nGetY] = 1;
                    nActual++;
                }
            }
        }

        // Example on a 3-grid with the centre at (0,0): layer 1 marks (0,1), (1,1) and (1,0) and
        // returns 3. Layer 2 marks (0,2), (1,2), (2,2), (2,1) and (2,0) and returns 5.
        return nActual;
    }
}

/// <summary>
/// 3*3方格战场，爆炸型逻辑
/// </summary>
public class BG_AreaEffectLogic001 : BG_AreaEffectLogic
{
    public BG_AreaEffectLogic001()
    {
    }

    public override AreaEffctDamageType GetLogicType()
    {
        return AreaEffctDamageType.AOE_EXPLODE;
    }

    /// <summary>
    /// Explosion selection walks outward one ring at a time from the target's cell. It writes each
    /// ring's chosen bodies into its own row of pArraySelected until nAllSelectCount bodies are
    /// reached or the rings run out.
    /// </summary>
    public override bool SelectBody(BG_CharacterBody pAroundTarget, int nMaxGrid, BG_CharacterBody[,] pArraySelected, int nMaxSelectedLayer, int nAllSelectCount, int nSingleCount)
    {
        if (pAroundTarget == null || nMaxGrid <= 0 || pArraySelected == null || nMaxSelectedLayer <= 0)
        {
            Validatable.Assert(false);
        }

        BG_BodyTeam pTeam = pAroundTarget.GetTeam();
        if (pTeam == null)
        {
            Validatable.Assert(false);
        }

        // The tables below are fixed at 3×3, so nMaxGrid above 3 is reported, as is
        // nMaxSelectedLayer above 8.
        if (nMaxGrid > 3 || nMaxSelectedLayer > 8)
        {
            Validatable.Assert(false);
        }

        // Maps each grid cell [row, column] to the position value that GetPos returns and
        // GetCharByPos accepts; each of the values 0–8 appears once, so the search finds at most
        // one cell.
        int[,] posArray = new int[3, 3]{
                                         { 3, 1, 0},
                                        { 5, 7, 2},
                                        { 8, 6, 4 },
                                    };

        // Int32.MaxValue marks "not found", and a position missing from the table is reported
        // below. The inner break leaves only the column loop, which does no harm because no value
        // repeats.
        int nCurX = Int32.MaxValue;
        int nCurY = Int32.MaxValue;
        uint sbIndex = pAroundTarget.GetPos();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (posArray[i, j] == sbIndex)
                {
                    nCurX = i;
                    nCurY = j;
                    break;
                }
            }
        }

        if (nCurX == Int32.MaxValue || nCurY == Int32.MaxValue)
        {
            Validatable.Assert(false);
        }

        // Re-encodes the cell with a row width of 3 for GetSquareSelect, which decodes it using
        // nMaxGrid as the width.
        int nCurPos = nCurX * 3 + nCurY;

        // Layers 1 up to nSelectMaxLayer − 1 are visited, with nSelectMaxLayer capped at 8 and at
        // nMaxGrid; with nMaxGrid 3 and nMaxSelectedLayer 3, that is layers 1 and 2.
        int nSelectMaxLayer = nMaxSelectedLayer;
        if (nSelectMaxLayer > 8)
        {
            nSelectMaxLayer = 8;
        }

        if (nSelectMaxLayer > nMaxGrid)
        {
            nSelectMaxLayer = nMaxGrid;
        }

        int[,] selected = new int[3, 3];
        BG_CharacterBody[] pBodyGetArray = new BG_CharacterBody[9];
        int nBodyActualNum = 0;
        int nBodyAddup = 0;
        int nBatch = 0;
        // nBodyAddup counts bodies already written across rows, and nBatch is the row being
        // filled; both advance once per finished ring.
        for (int layer = 1; layer < nSelectMaxLayer; layer++)
        {
            // A ring lying wholly outside the grid ends the walk, since every farther ring is
            // outside too; from the centre cell, layer 2 returns 0 and stops the loop.
            int nActualNum = GetSquareSelect(selected, nMaxGrid, layer, layer + 1, nCurPos);
            if (nActualNum <= 0)
            {
                break;
            }

            // The candidate list is rebuilt for every ring, so each row draws only from bodies
            // that exist, are active and are alive on that ring; a ring has at most 8 cells, which
            // fits the 9 slots.
            System.Array.Clear(pBodyGetArray, 0, pBodyGetArray.Length);
            nBodyActualNum = 0;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (selected[i, j] == 0)
                        continue;

                    int nPos = posArray[i, j];
                    BG_CharacterBody pBody = pTeam.GetCharByPos((uint)nPos);
                    if (pBody == null)
                    {
                        continue;
                    }

                    if (!pBody.IsActive())
                        continue;

                    if (!pBody.IsAlive())
                    {
                        continue;
                    }

                    pBodyGetArray[nBodyActualNum++] = pBody;
                }
            }

            // 随机目标
            if (nSingleCount < nBodyActualNum && nBodyActualNum > 1)
            {
                // When the ring holds more bodies than nSingleCount, nBodyActualNum random pair
                // swaps mix the list and only the first nSingleCount are kept; drawing the same
                // index twice skips that swap.
                for (int it = 0; it < nBodyActualNum; it++)
                {
                    int nRand = BG_BattleRand.Instance.GetRand(0, nBodyActualNum - 1);
                    int nRand2 = BG_BattleRand.Instance.GetRand(0, nBodyActualNum - 1);
                    if (nRand2 == nRand)
                        continue;

                    BG_CharacterBody pTemp = pBodyGetArray[nRand];
                    pBodyGetArray[nRand] = pBodyGetArray[nRand2];
                    pBodyGetArray[nRand2] = pTemp;
                }

                nBodyActualNum = nSingleCount;
            }

            // Bodies still wanted overall. If the whole ring fits, it is copied in order, stopping
            // at column nMaxSelectedLayer; otherwise the remaining need is drawn at random from
            // the ring and the walk ends.
            int nNeedBodyNum = nAllSelectCount - nBodyAddup;
            if (nNeedBodyNum >= nBodyActualNum)
            {
                for (int i = 0; i < nBodyActualNum; i++)
                {
                    if (i >= nMaxSelectedLayer)
                    {
                        break;
                    }

                    pArraySelected[nBatch, i] = pBodyGetArray[i];
                }
            }
            else
            {
                // Draws without repeats: each picked slot is refilled with the last
                // still-available entry, and the draw range shrinks by one. Example: with 4 bodies
                // and a need of 2, pick from indices up to 3, move the last entry into that slot,
                // then pick from indices up to 2.
                int nRandValid = nBodyActualNum - 1;
                int nSelected = 0;
                for (int idx = 0; idx < nNeedBodyNum; idx++)
                {
                    int nRand = BG_BattleRand.Instance.GetRand(0, nRandValid);
                    pArraySelected[nBatch, nSelected++] = pBodyGetArray[nRand];
                    if (nSelected >= nMaxSelectedLayer)
                    {
                        break;
                    }

                    pBodyGetArray[nRand] = pBodyGetArray[nRandValid--];
                    if (nRandValid < 0)
                        break;
                }

                if (nSelected > 0)
                {
                    nBatch++;
                }

                // The quota is met inside this ring, so no farther ring is visited; nBatch was
                // advanced only if this row received a body.
                break;
            }

            // A ring with no living bodies still uses up a row index here, and that row keeps what
            // the caller supplied.
            nBodyAddup += nBodyActualNum;
            nBatch++;
        }

        // True once any ring has been processed, even if no body was written.
        if (nBatch > 0)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// 3*3方格战场，随机感染型逻辑
/// </summary>
public class BG_AreaEffectLogic002 : BG_AreaEffectLogic
{
    public BG_AreaEffectLogic002()
    {
    }

    public override AreaEffctDamageType GetLogicType()
    {
        return AreaEffctDamageType.AOE_RANDOM_INFECT;
    }

    /// <summary>
    /// Random infection pools the bodies on every ring from layer 1 up to nSelectMaxLayer − 1 and
    /// shuffles them once. It then fills rows of nSingleCount from that pool without repeating a
    /// body, until nAllSelectCount bodies are placed.
    /// </summary>
    public override bool SelectBody(BG_CharacterBody pAroundTarget, int nMaxGrid, BG_CharacterBody[,] pArraySelected, int nMaxSelectedLayer, int nAllSelectCount, int nSingleCount)
    {
        if (pAroundTarget == null || nMaxGrid <= 0 || pArraySelected == null || nMaxSelectedLayer <= 0)
        {
            Validatable.Assert(false);
        }

        BG_BodyTeam pTeam = pAroundTarget.GetTeam();
        if (pTeam == null)
        {
            Validatable.Assert(false);
        }

        if (nMaxGrid > 3 || nMaxSelectedLayer > 8)
        {
            Validatable.Assert(false);
        }

        int[,] posArray = new int[3, 3]{
                                         { 3, 1, 0},
                                        { 5, 7, 2},
                                        { 8, 6, 4 },
                                    };

        int nCurX = Int32.MaxValue;
        int nCurY = Int32.MaxValue;
        uint sbIndex = pAroundTarget.GetPos();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (posArray[i, j] == sbIndex)
                {
                    nCurX = i;
                    nCurY = j;
                    break;
                }
            }
        }

        if (nCurX == Int32.MaxValue || nCurY == Int32.MaxValue)
        {
            Validatable.Assert(false);
        }

        // Here the limit is nMaxGrid alone. With nMaxGrid 3 and nMaxSelectedLayer at least 3, the
        // pool covers layers 1 and 2, which reach every other cell of the grid from any starting
        // cell.
        int nSelectMaxLayer = nMaxSelectedLayer;
        if (nSelectMaxLayer > nMaxGrid)
        {
            nSelectMaxLayer = nMaxGrid;
        }

        int[,] selected = new int[3, 3];

        int nCurPos = nCurX * 3 + nCurY;
        // No marked cell means nothing to infect, and the call returns false before touching
        // pArraySelected.
        int nActualNum = GetSquareSelect(selected, nMaxGrid, 1, nSelectMaxLayer, nCurPos);
        if (nActualNum <= 0)
        {
            return false;
        }

        BG_CharacterBody[] pBodyGetArray = new BG_CharacterBody[9];
        System.Array.Clear(pBodyGetArray, 0, pBodyGetArray.Length);

        int nBodyActualNum = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (selected[i, j] == 0)
                    continue;

                int nPos = posArray[i, j];
                BG_CharacterBody pBody = pTeam.GetCharByPos((uint)nPos);
                if (pBody == null)
                {
                    continue;
                }

                if (!pBody.IsActive())
                    continue;

                if (!pBody.IsAlive())
                {
                    continue;
                }

                pBodyGetArray[nBodyActualNum++] = pBody;
            }
        }

        if (nBodyActualNum <= 0)
        {
            return false;
        }

        // Clamping to the pool size keeps nBodyShufflePos within the gathered bodies below,
        // because a full row is only written while the remaining need is at least nSingleCount.
        if (nAllSelectCount > nBodyActualNum)
        {
            nAllSelectCount = nBodyActualNum;
        }

        // 随机感染
        if (nSingleCount < nBodyActualNum)
        {
            // The shuffle runs only when the pool is larger than a row, so the rows taken in order
            // below are a random subset; a smaller pool keeps its gathered order.
            for (int i = 0; i < nBodyActualNum; i++)
            {
                int nRand = BG_BattleRand.Instance.GetRand(0, nBodyActualNum - 1);
                int nRand2 = BG_BattleRand.Instance.GetRand(0, nBodyActualNum - 1);
                if (nRand2 == nRand)
                    continue;

                BG_CharacterBody pTemp = pBodyGetArray[nRand];
                pBodyGetArray[nRand] = pBodyGetArray[nRand2];
                pBodyGetArray[nRand2] = pTemp;
            }
        }

        // nBodyShufflePos is the first pool entry not yet placed; every entry before it is already
        // in a row, which keeps bodies from repeating.
        int nSelectedAll = 0;
        int nBatch = 0;
        int nBodyShufflePos = 0;
        for (int idx = 0; idx < nSelectMaxLayer; idx++)
        {
            int nNeedBodyNum = nAllSelectCount - nSelectedAll;
            // Example: with 5 bodies, nAllSelectCount 4 and nSingleCount 3, row 0 takes pool
            // entries 0–2. The need is then 1, so row 1 gets one body drawn from entries 3–4, and
            // the loop ends with nBatch at 2.
            if (nNeedBodyNum >= nSingleCount)
            {
                for (int i = 0; i < nSingleCount; i++)
                {
                    pArraySelected[nBatch, i] = pBodyGetArray[nBodyShufflePos++];
                }
            }
            else
            {
                int nRandValid = nBodyActualNum - 1;
                int nSelected = 0;
                for (int i = 0; i < nNeedBodyNum; i++)
                {
                    if (nBodyShufflePos > nRandValid)
                    {
                        break;
                    }

                    // Draws only from unplaced entries. The picked slot is then refilled with the
                    // entry at nBodyShufflePos and that position advances, so a later draw cannot
                    // return the same body.
                    int nRand = BG_BattleRand.Instance.GetRand(nBodyShufflePos, nRandValid);
                    pArraySelected[nBatch, nSelected++] = pBodyGetArray[nRand];
                    if (nSelected >= nMaxSelectedLayer)
                    {
                        break;
                    }

                    pBodyGetArray[nRand] = pBodyGetArray[nBodyShufflePos];
                    if (nRandValid < 0)
                        break;

                    nBodyShufflePos++;
                }

                if (nSelected > 0)
                {
                    nBatch++;
                }

                break;
            }

            // A full row counts as nSingleCount bodies placed.
            nSelectedAll += nSingleCount;
            nBatch++;
        }

        if (nBatch > 0)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// 3*3方格战场
/// </summary>
public class BG_AreaEffectLogic003 : BG_AreaEffectLogic
{
    public BG_AreaEffectLogic003()
    {

    }

    public override AreaEffctDamageType GetLogicType()
    {
        return AreaEffctDamageType.AOE_RANDOM_INFECT_MUTI;
    }

    /// <summary>
    /// Multi-hit infection pools the bodies of layers 1 up to nSelectMaxLayer − 1 as the infection
    /// logic does. Each full row draws its nSingleCount bodies independently, so the same body can
    /// appear several times in a row and in more than one row.
    /// </summary>
    public override bool SelectBody(BG_CharacterBody pAroundTarget, int nMaxGrid, BG_CharacterBody[,] pArraySelected, int nMaxSelectedLayer, int nAllSelectCount, int nSingleCount)
    {
        if (pAroundTarget == null || nMaxGrid <= 0 || pArraySelected == null || nMaxSelectedLayer <= 0)
        {
            Validatable.Assert(false);
        }

        BG_BodyTeam pTeam = pAroundTarget.GetTeam();
        if (pTeam == null)
        {
            Validatable.Assert(false);
        }

        if (nMaxGrid > 3 || nMaxSelectedLayer > 8)
        {
            Validatable.Assert(false);
        }

        int[,] posArray = new int[3, 3]{
                                         { 3, 1, 0},
                                        { 5, 7, 2},
                                        { 8, 6, 4 },
                                    };

        int nCurX = Int32.MaxValue;
        int nCurY = Int32.MaxValue;
        uint sbIndex = pAroundTarget.GetPos();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (posArray[i, j] == sbIndex)
                {
                    nCurX = i;
                    nCurY = j;
                    break;
                }
            }
        }

        if (nCurX == Int32.MaxValue || nCurY == Int32.MaxValue)
        {
            Validatable.Assert(false);
        }

        int nSelectMaxLayer = nMaxSelectedLayer;
        if (nSelectMaxLayer > nMaxGrid)
        {
            nSelectMaxLayer = nMaxGrid;
        }

        int[,] selected = new int[3, 3];

        int nCurPos = nCurX * 3 + nCurY;
        int nActualNum = GetSquareSelect(selected, nMaxGrid, 1, nSelectMaxLayer, nCurPos);
        if (nActualNum <= 0)
        {
            return false;
        }

        BG_CharacterBody[] pBodyGetArray = new BG_CharacterBody[9];
        System.Array.Clear(pBodyGetArray, 0, pBodyGetArray.Length);

        int nBodyActualNum = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (selected[i, j] == 0)
                    continue;

                int nPos = posArray[i, j];
                BG_CharacterBody pBody = pTeam.GetCharByPos((uint)nPos);
                if (pBody == null)
                {
                    continue;
                }

                if (!pBody.IsActive())
                    continue;

                if (!pBody.IsAlive())
                {
                    continue;
                }

                pBodyGetArray[nBodyActualNum++] = pBody;
            }
        }

        if (nBodyActualNum <= 0)
        {
            return false;
        }

        // Caps the total at the pool size, so with 2 bodies and nAllSelectCount 5, at most 2 slots
        // are filled overall.
        if (nAllSelectCount > nBodyActualNum)
        {
            nAllSelectCount = nBodyActualNum;
        }

        int nSelectedAll = 0;
        int nBatch = 0;
        for (int idx = 0; idx < nSelectMaxLayer; idx++)
        {
            int nNeedBodyNum = nAllSelectCount - nSelectedAll;
            if (nNeedBodyNum >= nSingleCount)
            {
                for (int i = 0; i < nSingleCount; i++)
                {
                    // Each slot is an independent draw over the whole pool, and nothing is removed
                    // afterwards.
                    int nRand = BG_BattleRand.Instance.GetRand(0, nBodyActualNum - 1);
                    pArraySelected[nBatch, i] = pBodyGetArray[nRand];
                }
            }
            else
            {
                // For the last, partial row, draws are made without repeats by moving the last
                // available entry into the picked slot; the pool change has no later effect
                // because the loop ends.
                int nRandValid = nBodyActualNum - 1;
                int nSelected = 0;
                for (int i = 0; i < nNeedBodyNum; i++)
                {
                    int nRand = BG_BattleRand.Instance.GetRand(0, nRandValid);
                    pArraySelected[nBatch, nSelected++] = pBodyGetArray[nRand];
                    if (nSelected >= nMaxSelectedLayer)
                    {
                        break;
                    }

                    pBodyGetArray[nRand] = pBodyGetArray[nRandValid--];
                    if (nRandValid < 0)
                        break;
                }

                if (nSelected > 0)
                {
                    nBatch++;
                }

                // Example: with 2 bodies, nAllSelectCount 2, nSingleCount 1 and three layers
                // allowed, rows 0 and 1 each get one random body. On the third pass the need is 0,
                // nothing is drawn, and nBatch stays 2.
                break;
            }

            nSelectedAll += nSingleCount;
            nBatch++;
        }

        if (nBatch > 0)
        {
            return true;
        }

        return false;
    }
}
