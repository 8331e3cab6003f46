/*
 * Holds one ship-spell row keyed by mIndex, with the ship ID and the icon atlas and name. The
 * atlas path is prefixed with Game.LanguageText when parsed, so it does not follow a later
 * language change.
 */
using UnityEngine;
using System;

public class ShipSpellField : Field{
    public int mIndex;
    public int mShipID;
    public string mszIcon;
    public string mszIconName;

    public override int GetKey()
    {
        return mIndex;
    }

    static uint count = 4;
    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            mIndex = int.Parse(fields[0]);
            mShipID = int.Parse(fields[1]);
            mszIcon = Game.LanguageText + '/' + fields[2];
            mszIconName = fields[3];

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
