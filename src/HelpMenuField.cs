/*
 * Defines help menu rows. HelpMenuField reads an ID, a title, a description and up to eight detail
 * entries of four columns each (title, description, atlas, sprite) into DetailInfos.
 * HelpMenuPageOneField reads one such entry plus a required level. G_HelpMenuField and
 * G_HelpMenuPageOneField are empty Table subclasses typed to each row.
 */
using System;
using System.Collections.Generic;

public class HelpMenuInfo
{
    /// <summary>
    /// Empty-string defaults, so entries that are never filled hold no null text.
    /// </summary>
    public string mTitle = String.Empty;
    public string mDesc = String.Empty;
    public string mAtlas = String.Empty;
    public string mSprite = String.Empty;
};

public class G_HelpMenuField : Table<HelpMenuField>
{
}

public class HelpMenuField : Field
{
    public int ID;
    public string MenuTitle;
    public string MenuDesc;
    public List<HelpMenuInfo> DetailInfos = new List<HelpMenuInfo>();

    /// <summary>
    /// ID, title and description, then eight details of four columns each.
    /// </summary>
    private static uint count = 3 + 4 * 8;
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
            int idx = 0;
            ID = int.Parse(fields[idx++]);
            MenuTitle = fields[idx++];
            MenuDesc = fields[idx++];

            // (35 - 2) / 4 with integer division gives 8, one pass per detail group.
            int detailMaxCount = (int)(count - 2) / 4;
            for (int i = 0; i < detailMaxCount; ++i)
            {
                string detailTitle = fields[idx++];
                string DetailDesc = fields[idx++];
                
                // The first detail with both title and description empty ends the list; its atlas
                // and sprite columns and all later groups are skipped. A detail with only one of
                // the two set is still kept.
                if (String.IsNullOrEmpty(detailTitle) && String.IsNullOrEmpty(DetailDesc))
                {
                    break;
                }

                HelpMenuInfo infoItem = new HelpMenuInfo();
                infoItem.mTitle = detailTitle;
                infoItem.mDesc = DetailDesc;
                infoItem.mAtlas = Game.LanguageText + "/" + fields[idx++];
                infoItem.mSprite = fields[idx++];             
                DetailInfos.Add(infoItem);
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


public class G_HelpMenuPageOneField : Table<HelpMenuPageOneField>
{
}

public class HelpMenuPageOneField : Field
{
    public int ID;
    public int RequireLevel;
    public HelpMenuInfo MenuInfo = new HelpMenuInfo();

    private static uint count = 6;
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
            int idx = 0;
            ID = int.Parse(fields[idx++]);
            MenuInfo.mTitle = fields[idx++];
            MenuInfo.mDesc = fields[idx++];
            MenuInfo.mAtlas = Game.LanguageText + "/" + fields[idx++];
            MenuInfo.mSprite = fields[idx++];

            // TryParse leaves RequireLevel at 0 when the column is blank or not a number, instead
            // of failing the row.
            int.TryParse(fields[idx++], out RequireLevel);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);

            return false;
        }

        return true;
    }
}
