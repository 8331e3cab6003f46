/*
 * Holds one notice row and its per-device new flag. Parse reads eight columns, turns literal
 * backslash-n sequences in the content into line breaks, then hands the finished row to
 * ActivityMgr.FillNoticeField. CheckNewFlag compares each loaded row's miVer against a version
 * stored in PlayerPrefs.
 */
using UnityEngine;
using System;

public class NoticeField : Field{

    public int ID;
    public int mTypeID;
    public string mStrSubject;
    public string mStrContent;
    public string mstrBtnImgSet;
    public string mstrSelImg;
    public string mstrNormalImg;
    public bool mbNew = false;
    public int miVer = 0;

    public override int GetKey()
    {
        return ID;
    }

    static uint count = 8;
    public override uint GetCount()
    {
        return count;
    }

    
    public override bool Parse(string[] fields)
    {
        try
        {
            ID = int.Parse(fields[0]);
            mTypeID = int.Parse(fields[1]);
            mStrSubject = fields[2];
            mStrContent = fields[3];
            mstrBtnImgSet = Game.LanguageText + '/' + fields[4];
            mstrSelImg = fields[5];
            mstrNormalImg = fields[6];
            // '\n' + string.Empty makes a one-character string so that the string overload of
            // Replace is used. The two-character text backslash-n becomes a real newline.
            mStrContent = mStrContent.Replace("\\n", '\n' + string.Empty);
            miVer = int.Parse(fields[7]);
            // Called last so that ActivityMgr sees every parsed field.
            ActivityMgr.FillNoticeField(this);

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    public static void  CheckNewFlag()
    {
        foreach (NoticeField value in Table<NoticeField>.GetElemAt())
        {
            string KeyName = "Notice" + value.ID.ToString();

            // A missing key counts as version 0, so a row with miVer 0 that was never stored is
            // not new. For example, key Notice5 holding 2 against miVer 3 marks row 5 as new.
            int oldser = 0;

            if (PlayerPrefs.HasKey(KeyName))
            {
                oldser = PlayerPrefs.GetInt(KeyName);

            }
            if (value.miVer != oldser)
            {
                value.mbNew = true;
            }
            else
            {
                value.mbNew = false;
            }

        }
    }
}
