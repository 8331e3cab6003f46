/*
 * Shows one ranking row (rank, name, level and value) from a CommonTopListItem. SetItemData stores
 * the entry and ranking type and renders it; Clear blanks the labels and marks the row empty,
 * which the ranking screen checks before filling its self row.
 */
using UnityEngine;
using System;

public class CommonTopListUI_Item : MonoBehaviour
{

    public UILabel labelRank;
    public UILabel labelName;
    public UILabel labelLv;
    public UILabel labelValue;

    CommonTopListItem mItem = null;
    int miType = 0;
    bool mbEmpty = true;
    public void SetItemData(int aiType, CommonTopListItem aData)
    {
        miType = aiType;
        mItem = aData;
        RefreshUI();
    }
    public void Clear()
    {
        miType = 0;
        mItem = null;
        ClearUI();
    }
    public bool IsEmpty()
    {
        return mbEmpty;
    }
    void RefreshUI()
    {
        labelLv.text = mItem.mLevel.ToString();

        // The local player's own entry shows the locally held name, or the default player name
        // string when the m_bResetName flag is not 1, instead of the name carried in the entry.
        if (mItem.mGUID == Player.PlayerBase.muGUID)
        {
            if (Player.PlayerBase.m_bResetName == (byte)1)
            {
                labelName.text = Player.PlayerBase.mszName;
            }
            else
            {
                labelName.text = StrDicField.GetStr(STRDIC_TYPE.PlayerdefaultName);
            }
        }
        
        else
        {
            labelName.text = mItem.mszName;
        }
        labelRank.text = GetRankString(miType, mItem.mRank);
        labelValue.text = GetValueString(miType, mItem.mValue);
        mbEmpty = false;
    }
    void ClearUI()
    {
        labelRank.text = string.Empty;
        labelName.text = string.Empty;
        labelLv.text = string.Empty;
        labelValue.text = string.Empty;

        mbEmpty = true;
    }
    string GetRankString(int aiType,int liRank)
    {
        string tmpRetStr = string.Empty;
        // A negative rank means the entry is outside the ranked pool; it shows the over-rank text
        // formatted with the table's pool size.
        if (mItem.mRank < 0)
        {
            TopListField tmpField = Table<TopListField>.GetField(miType);
            tmpRetStr = string.Format(StrDicField.GetStr(STRDIC_TYPE.TopList_OverRank), tmpField.miPoolNum);   
        }
        else
        {
            // Ranks are stored zero-based, so rank 0 displays as "1".
            tmpRetStr = (mItem.mRank + 1).ToString();
        }

        return tmpRetStr;
    }
    string GetValueString(int aiType,UInt32 auValue)
    {
        // The ranking type number doubles as the TopListType value; every type other than the
        // highest battle value prints the raw number.
        TopListField.TopListType tmpType = (TopListField.TopListType)aiType;
        string tmpRetValue = string.Empty;

        switch (tmpType)
        {
            case TopListField.TopListType.eHightestBattleValue:
                tmpRetValue = this.GetHightestBattleStringValue(auValue);
                break;
            case TopListField.TopListType.PlayerLv:
            default:
                {
                    tmpRetValue = auValue.ToString();
                }				
                break;
        }

        return tmpRetValue;
    }


    string GetHightestBattleStringValue(UInt32 auBattle)
    {
        string tmpRetString = string.Empty;
        if (auBattle < 100)
        {
            tmpRetString = "0.1K";
        }
        else
        {
            // Shows thousands with one decimal, truncated: 12345 / 100 gives 123, and 123 / 10
            // gives 12.3, so "12.3K"; values under 100 show as "0.1K".
            UInt32 liBattle = auBattle / 100;
            tmpRetString = ((float)liBattle * 1.0f / 10.0f).ToString() + "K";
        }

        return tmpRetString;
    }


}
