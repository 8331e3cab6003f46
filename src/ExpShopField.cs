/*
 * Parses a fourteen-column experience shop row keyed by ID. Scalars are read in column order
 * through a running index, while the required item and count columns are kept as text and split on
 * '|' into two lists only after every other column is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class ExpShopField : Field
{
    const uint count = 14;

    public int ID;
    public int NeedExp;
    /// <summary>
    /// NeedItem and NeedCount are filled from columns 2 and 3 respectively; Parse does not compare
    /// their lengths.
    /// </summary>
    public List<int> NeedItem = new List<int>( );
    public List<int> NeedCount = new List<int>( );
    public int AddPropType;
    public int AddPropValue;
    public int AddCommander;
    public int ExchangeType;
    public int ExchangeNum;
    public string mStrAtlas;
    public string mStrSpriteName;
    public string mPropName;
    public string mPropDesc;
    public string mNextDesc;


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
            int i = 0;
            ID = int.Parse(fields[i++]);
            NeedExp = int.Parse(fields[i++]);
            string sNeedItem = fields[i++];
            string sNeedCount = fields[i++];
            AddPropType = int.Parse(fields[i++]);
            AddPropValue = int.Parse(fields[i++]);
            AddCommander = int.Parse(fields[i++]);
            ExchangeType = int.Parse(fields[i++]);
            ExchangeNum = int.Parse(fields[i++]);
            // The char '/' concatenates like a string, giving Game.LanguageText followed by "/"
            // and the column value.
            mStrAtlas = Game.LanguageText + '/' + fields[i++];
            mStrSpriteName = fields[i++];
            mPropName = fields[i++];
            mPropDesc = fields[i++];
            mNextDesc = fields[i++];

            // "101|102" adds 101 and 102 to NeedItem; an empty column splits to one empty string,
            // which int.Parse rejects, so Parse returns false.
            string[] strNeedNames = sNeedItem.Split( '|' );
            foreach ( string sName in strNeedNames )
            {
                NeedItem.Add(int.Parse(sName));
            }
            strNeedNames = sNeedCount.Split('|');
            foreach (string sName in strNeedNames)
            {
                NeedCount.Add(int.Parse(sName));
            }

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

}
