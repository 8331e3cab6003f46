/*
 * Finds an experience shop row by the key type × 100000 + level, so type 3 at level 12 looks up
 * 300012, and returns null when no such row exists.
 */
using UnityEngine;

public class ExpShopTable : Table<ExpShopField>
{
    public static ExpShopField GetInfo( ExpPropTypeEnum propType, int iLv )
    {
        int iID = (int)propType * 100000 + iLv;
        if ( IsHaveField(iID) )
        {
            return GetField(iID);
        }
        return null;
    }
}
