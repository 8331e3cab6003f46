/*
 * Picks up to the requested number of living, active, selectable characters from one team, keeping
 * those with the highest attack values, and writes them into the caller's array. Each team member
 * runs through the filters in the loop; a survivor either fills a free slot or replaces the kept
 * entry with the lowest attack.
 */
using System.Collections.Generic;
using UnityEngine;


public class BG_TargetSelector006 : BG_TargetSelector
{
    public BG_TargetSelector006()
    {
    }

    public override SkillTargetMode GetSelectMode()
    {
        return SkillTargetMode.SP_TARGET_SELECT_HIGH_ATTACK;
    }

    public override uint SelectTarget(SelectParam rParam, BG_CharacterBody pSelfBody,
                                      BG_BodyTeam pSelfTeam, BG_BodyTeam pEnemyTeam,
                                      BG_CharacterBody[] arraySelected, uint nArrayNum)
    {
        Validatable.Assert(pSelfBody != null && pSelfTeam != null && null != pEnemyTeam && null != arraySelected);
        // Clears every output slot so that entries past the returned count are null.
        for (uint i = 0; i < nArrayNum; ++i)
        {
            arraySelected[i] = null;
        }

        BG_BodyTeam pTeam = null;
        int camp = GetParamCamp(rParam);
        // A camp of 0 picks from the caller's own team; any other value picks from the enemy team.
        if (camp == 0)
        {
            pTeam = pSelfTeam;
        }
        else
        {
            pTeam = pEnemyTeam;
        }

        uint selectNum = GetParamSelectNum(rParam);


        BG_CharacterBody[] arrayPrepare = new BG_CharacterBody[8];
        uint[] propAry = new uint[8];
        // Only the first nCnt entries are ever read, so the uint.MaxValue fill just marks slots
        // that are still empty.
        for (int i = 0; i < propAry.Length; ++i)
        {
            propAry[i] = uint.MaxValue;
        }
        uint nCnt = 0;
        uint[] arrayModeHave = new uint[1];
        uint[] arrayModeRevert = new uint[1];
        // Room for one "have" state and one "revert" state; the counts returned here tell
        // IsStateFilter how many entries to check.
        uint nHaveNum = GetHaveState(rParam, arrayModeHave, 1);
        uint nRevertNum = GetRevertState(rParam, arrayModeRevert, 1);

        foreach (System.Collections.Generic.KeyValuePair<uint, BG_CharacterBody> item in pTeam)
        {
            BG_CharacterBody target = item.Value;
            if (target == null)
            {
                continue;
            }

            if (target.IsActive() == false)
            {
                continue;
            }
            if (target.IsAlive() == false)
            {
                continue;
            }

            // When IsStateFilter returns true, the target is excluded.
            if (IsStateFilter(target, arrayModeHave, nHaveNum, arrayModeRevert, nRevertNum) == true)
            {
                continue;
            }

            if (!target.CanSkillSelect())
            {
                continue;
            }

            uint charInfo = (uint)(target.GetPropertyAttack());

            //add to prepare.
            if (nCnt < selectNum)
            {
                // The first selectNum candidates are kept in the order the team yields them.
                arrayPrepare[nCnt] = target;
                propAry[nCnt] = charInfo;
                nCnt++;
            }
            else
            {
                uint max = 9999999;
                uint removeIdx = uint.MaxValue;
                // Finds the smallest stored attack; strict < keeps the first of any ties. Example:
                // kept 300,120,120 and a newcomer with 200 replaces index 1, while a newcomer with
                // 100 is dropped.
                for (uint i = 0; i < nCnt; ++i)
                {
                    if (propAry[i] < max)
                    {
                        removeIdx = i;
                        max = propAry[i];
                    }
                }

                if (charInfo > max && removeIdx != uint.MaxValue)
                {
                    arrayPrepare[removeIdx] = target;
                    propAry[removeIdx] = charInfo;
                }
            }
        }


        uint nHitIndex = 0;
        // Copies the kept targets, capped at nArrayNum. They stay in fill and replace order, not
        // sorted by attack, and the return value is how many were written.
        for (uint i = 0; i < nCnt; ++i)
        {
            arraySelected[nHitIndex++] = arrayPrepare[i];
            if (nHitIndex >= nArrayNum)
            {
                break;
            }
        }
        return nHitIndex;
    }
}
