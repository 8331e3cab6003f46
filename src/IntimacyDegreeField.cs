/*
 * Parses intimacy level rows (threshold, three stats, name, image) and maps a raw intimacy value
 * to its level ID or row.
 */
using System;

public class IntimacyDegreeField : Field
{
    public int ID;
    public int miIntimacy;
    public int miPhysical;
    public int miMagicValue;
    public string mstrName;
    public string mstrImgset;
    public string mstrImg;

    private static uint count = 1 + 3 + 1 + 2;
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
            miIntimacy = int.Parse(fields[1]);
            miPhysical = int.Parse(fields[2]);
            miMagicValue = int.Parse(fields[3]);
            mstrName = fields[4];
            mstrImgset = Game.LanguageText + "/" + fields[5];
            mstrImg = fields[6];
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Walks rows in the order Table.GetElemAt returns them. It keeps the ID of each row whose
    /// miIntimacy does not exceed the value and stops at the first row that does. With thresholds
    /// 0, 100, 300 for IDs 1, 2, 3 and a value of 150, the result is 2. If the first threshold is
    /// already higher, 0 is returned.
    /// </summary>
    public static Int32 GetIntimacyLv(Int32 liIntimacyValue)
    {

        Int32 liIntimacyLv = 0;
        foreach (IntimacyDegreeField BaseData in Table<IntimacyDegreeField>.GetElemAt())
        {
            if (BaseData.miIntimacy > liIntimacyValue)
                break;
            liIntimacyLv = BaseData.ID;
        }
        return liIntimacyLv;
    }

    public static IntimacyDegreeField GetTabByIntimacy(Int32 liIntimacyValue)
    {
        Int32 liIntimacyLv = GetIntimacyLv(liIntimacyValue);
        return Table<IntimacyDegreeField>.GetField(liIntimacyLv);
    }
}
