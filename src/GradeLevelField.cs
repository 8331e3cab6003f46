/*
 * Parses a three-column row into an ID, an atlas path prefixed with the language folder, and an
 * image name used as given.
 */
using System;

public class GradeLevelField : Field
{
    public int ID;
    public string mAltas;       // 贴图图集
    public string mImageName;   // 贴图名称

    /// <summary>
    /// ID + atlas + image name.
    /// </summary>
    private static uint count = 1 + 2;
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
            unsafe
            {
                ID = int.Parse(fields[0]);
                mAltas = Game.LanguageText + "/" + fields[1];
                mImageName = fields[2];
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }

        return true;
    }
}
