/*
 * Keeps a per-player most-recently-used order of seven troop slot entries in PlayerPrefs. The
 * constructor sets the capacity and key prefix and then loads the list. SortID gives the rank used
 * for sorting, with unlisted types ranked 7, after every listed one. UpdateSortID moves a type to
 * the front, and SaveData writes the list back under the same keys Init reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class TroopBarSortID : Singleton<TroopBarSortID>{
    private List<int> mList;
    private int mMaxID;
    public TroopBarSortID()
    {
        this.mMaxID = 7;
        this.mStrKey= "TroopSlotID";
        if(null == this.mList)
        {
            Init();
        }
    }

    private string mStrKey;

    public int SortID(int nTroopType)
    {
        // A type found at position 2 sorts as 2.
        int index = Contains(nTroopType);
        if(index >= 0)
        {
            return index;
        }
        return this.mMaxID;
    }

    public int Contains( int troopType )
    {
        for( int i=0; i<this.mMaxID; ++i )
        {
            if(this.mList[i] == troopType)
            {
                return i;
            }
        }
        return -1;
    }

    public void UpdateSortID(int nTroopType)
    {
        int index = Contains(nTroopType);
        if(index >= 0)
        {
            int type = nTroopType;
            // Moves the type to the front by shifting the entries before it down one place. For
            // example, [3,5,9,…] with 9 becomes [9,3,5,…].
            for(int i=index-1;i>=0;--i)
            {
                this.mList[i+1] = this.mList[i];
            }
            this.mList[0] = type;
        }
        else
        {
            int type = nTroopType;
            // For a new type, entries 0–5 move down one place, the entry at position 6 is dropped,
            // and the new type goes first.
            index = mMaxID-1;
            for(int i=index-1;i>=0;--i)
            {
                this.mList[i+1] = this.mList[i];
            }
            this.mList[0] = type;
        }
    }

    private void Init()
    {
        this.mList = new List<int>();
        uint uGuid = Player.PlayerBase.muGUID;
        for(int i=0;i<mMaxID;++i)
        {
            // A missing key reads as 0.
            int nType = PlayerPrefs.GetInt(mStrKey+i+uGuid,0);
            mList.Add(nType);
        }
    }
    public void SaveData()
    {
        uint uGuid = Player.PlayerBase.muGUID;
        int index = 0;
        for(int i=0;i<mMaxID;++i)
        {
            // index++ is concatenated as text before the GUID, giving keys such as "TroopSlotID0"
            // followed by the GUID, which match the keys Init reads.
            PlayerPrefs.SetInt(this.mStrKey+index+++uGuid,this.mList[i]);
        }
    }
}
