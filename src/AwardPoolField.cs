/*
 * Reads an award pool row into a list of award IDs with integer weights, then lets callers pick an
 * ID by weight. GetAllRandom returns the total weight. GetAwardID maps a number from 1 to that
 * total onto an entry by running sum, so a draw in that range picks each ID in proportion to its
 * weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool entry: an award ID and its weight.
/// </summary>
public class AwardPoolRand
{
    public int mAwardID = 0;
    public int mRandom = 0;
};

public class AwardPoolField : Field
{
    public int ID;
    public AwardPoolType mAwardPoolType;
    public List<AwardPoolRand> mAwardIDs = new List<AwardPoolRand>();
    static uint count = 4u;

    public override int GetKey()
	{
		return ID;
	}
	public override uint GetCount()
	{
		return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
            mAwardPoolType = (AwardPoolType)(int.Parse(fields[1]));
            string[] awardIDs = fields[2].Split('|');
            string[] awardRand = fields[3].Split('|');

            // With zero or one weight entry, including a blank column, the weights are ignored and
            // each positive ID gets weight 1.
            if (awardRand.Length <= 1)
            {
                for( int i = 0; i < awardIDs.Length; i++ )
                {
                    int awardID = int.Parse(awardIDs[i]);
                    if ( awardID <= 0 )
                    {
                        continue;
                    }
                    AwardPoolRand awardPoolRand = new AwardPoolRand();
                    awardPoolRand.mAwardID = awardID;
                    awardPoolRand.mRandom = 1;
                    mAwardIDs.Add(awardPoolRand);
                }
            }
            else
            {
                // Only AwardStatic pools require equal list lengths. For other types, a shorter
                // weight list throws when indexed and fails the row.
                if (mAwardPoolType == AwardPoolType.AwardStatic && awardIDs.Length != awardRand.Length)
                {
                    Debug.LogError("Read AwardPoolField Error, with Length No Equal.");
                        return false;
                }
                for (int i = 0; i < awardIDs.Length; i++)
                {
                    int awardID = int.Parse(awardIDs[i]);
                    // Non-positive IDs are skipped together with their weight.
                    if (awardID <= 0)
                    {
                        continue;
                    }
                    AwardPoolRand awardPoolRand = new AwardPoolRand();
                    awardPoolRand.mAwardID = awardID;
                    awardPoolRand.mRandom = int.Parse(awardRand[i]);
                    mAwardIDs.Add(awardPoolRand);
                }
            }
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}

    public int GetAllRandom()
    {
        int nRandom = 0;
        foreach (var pair in mAwardIDs)
        {
            nRandom += pair.mRandom;
        }
        return nRandom;
    }

    public int GetAwardID(int nRand)
    {
        int nAwardID = 0;
        int nRandSum = 0;
        foreach (var pair in mAwardIDs)
        {
            nRandSum += pair.mRandom;
            // With weights 3, 5 and 2, nRand 1 to 3 picks the first ID, 4 to 8 the second and 9 to
            // 10 the third. A value above the total returns 0, and a value of 0 or below picks the
            // first ID.
            if (nRandSum >= nRand)
            {
                nAwardID = pair.mAwardID;
                break;
            }
        }
        return nAwardID;
    }
}
