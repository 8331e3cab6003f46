/*
 * Fills one ranking row with a player's name, rank, level, battle value and points, and switches
 * to the alternate background when the row's GUID matches the local player's.
 */
using UnityEngine;

public class EveryDayLottery_RankItemUI : MonoBehaviour
{
    public GameObject   mbackground1 = null;
    public GameObject   mbackground2 = null;
    public UILabel   mNameLable  = null;
    public UILabel   mRankLable  = null;
    public UILabel   mLvLable    = null;
    public UILabel   mBattLable  = null;
    public UILabel   mPointLable = null;

    /// <summary>
    /// nIndex is the 0-based position in the rank data and is shown plus one.
    /// </summary>
    public void Init(EDLRankData rData, int nIndex)
    {
        mbackground1.SetActive(true);
        mbackground2.SetActive(false);
        if(rData.GetGUID() == Player.PlayerBase.muGUID)
        {
            mbackground1.SetActive(false);
            mbackground2.SetActive(true);
        }
        mNameLable.text  = rData.GetName();
        mRankLable.text  = (nIndex+1)+"";
        mLvLable.text    = rData.GetLevel()+"";
        mBattLable.text  = rData.GetBattle()+"";
        mPointLable.text = rData.GetPoint()+"";
    }
}
