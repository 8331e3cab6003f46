/*
 * Fills one row of an alliance list, showing either a membership application or a logged alliance
 * event. A caller fills the row through one of the two Set overloads. Both write the entry's time
 * into mTimeLabel and build mTipsLabel from string-table templates, and the application overload
 * also loads a head image. Start wires the agree and refuse buttons only when mType is Apply, so
 * mType must be set before Start runs. The button handlers then send muGUID through AllianceMsg.
 */
using UnityEngine;
using System;

public class AllianceTrendsUI : MonoBehaviour
{
    public enum TrendsType
    {
        Apply = 0,           //申请条目
        Info,                //动态条目

    }
    public UISprite mHeadSprite;
    public UILabel mTipsLabel;
    public UILabel mTimeLabel;
    public GameObject mAgreeBtnObj;
    public GameObject mRefuseBtnObj;
    public GameObject mBackground1;

    /// <summary>
    /// Only Set(ApplyAlliance) assigns this; both button handlers read it.
    /// </summary>
    public uint muGUID; //申请条目--玩家Id
    public TrendsType mType;

    /// <summary>
    /// Rows of type Info get no click handlers here.
    /// </summary>
    void Start()
    {
        if (mType == TrendsType.Apply)
        {
            UIEventListener.Get(mAgreeBtnObj).onClick = OnClickAgree;
            UIEventListener.Get(mRefuseBtnObj).onClick = OnClickRefuse;
        }
    }


    private void OnClickAgree(GameObject obj)
    {
        // Agree only sends the message; unlike refuse, it leaves the local application list
        // untouched.
        AllianceMsg.AddAllianceMemBerMsg(muGUID);
    }

    private void OnClickRefuse(GameObject obj)
    {
        AllianceMsg.RejectAdd(muGUID);

        //从申请列表中删除这一条
        AllianceData data = AllianceManager.GetAllianceData();
        data.DelPlayerApply(muGUID);
    }
    public void Set(ApplyAlliance rData)
    {
        GetTimeString(rData.m_uTime);
        mTipsLabel.text =rData.m_szName;
        muGUID = rData.m_GUID;

        // Template arguments are, in order, the applicant's name, GetLevel() and GetBatEff().
        mTipsLabel.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.ApplyAllianceTips).mStrContent, rData.m_szName, rData.GetLevel(), rData.GetBatEff());
        // Turns the literal two-character sequence backslash-n from the table text into a real
        // newline (char 10), so the label breaks lines.
        mTipsLabel.text = mTipsLabel.text.Replace("\\n", "" + (char)10);
        
        mAgreeBtnObj.SetActive(true);
        mRefuseBtnObj.SetActive(true);
        // A commander table id of 0 or less means the head icon table is used, with makePixel
        // true. Any other id uses the commander atlas, with makePixel false.
        if (rData.m_uCommanderTabID <= 0)
        {
            HeadIconField mHeadIconField = Table<HeadIconField>.GetField((int)rData.m_uHeadID);

            LoadSprite(mHeadSprite, mHeadIconField.mstrSmallImgSet, mHeadIconField.mstrSmallImg, true);
        }
        else
        {
            CommanderField mCommanderField = Table<CommanderField>.GetField((int)rData.m_uCommanderTabID);

            LoadSprite(mHeadSprite, mCommanderField.mAltas, mCommanderField.mImageName, false);
        }
    }

    /// <summary>
    /// Donation types format and return at once. The other types first pick a template and then
    /// fill it below, in an argument order that depends on the type.
    /// </summary>
    public void Set(AllianceTrends rData,int nIndex)
    {
        GetTimeString(rData.m_uTime);
        string szFormat = string.Empty;
        if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_INTEGRAL)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceDonItemSucc).mStrContent;
            // Argument 1 is a fixed game-config value for this donation kind, not a number taken
            // from the event.
            mTipsLabel.text = string.Format(szFormat, rData.m_szName, GameConfigField.GetValue(GameConfigKeys.AlliancePointItem));
            return;
        }
        if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_DIAMOND)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceDonTokenSucc).mStrContent;
            mTipsLabel.text = string.Format(szFormat, rData.m_szName, GameConfigField.GetValue(GameConfigKeys.AlliancePointToken));
            return;
        }
        else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_MONEY)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceDonMoneySucc).mStrContent;
            mTipsLabel.text = string.Format(szFormat, rData.m_szName, GameConfigField.GetValue(GameConfigKeys.AlliancePointMoney));
            return;
        }

        if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_KICK)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceAdd).mStrContent;
        }
        else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_QUIT)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceExit).mStrContent;
        }
        else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_CHANGELEADER)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceDel).mStrContent;
        }
        else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_OFFICIAL)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceRecall).mStrContent;
        }
        else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_DISOFFICIAL)
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceAppoint).mStrContent;
        }
        else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_ADD_SCORE)
        {
            // These two score types format here already, and the result is used as the label
            // text as it is.
            szFormat = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LeaderAbdicateTips).mStrContent, rData.m_szName, rData.m_szDisName);
        }
        else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_MAP_SCORE)
        {
            szFormat = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AutoAbdicate).mStrContent, rData.m_szName, rData.m_szDisName);
        }

        // For a type that matched no branch above, szFormat is still empty, so the label becomes
        // an empty string.
        if (rData.m_uType != (uint)ALLIANCE_TRENDS_TYPE.TYPE_BUILDING_BROKEN)
        {
            //如果是授衔
            if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_OFFICIAL)
            {
                // This type puts m_szDisName first and m_szName second.
                mTipsLabel.text = string.Format(szFormat, rData.m_szDisName, rData.m_szName);
            }
            else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_CHANGELEADER)
            {
                mTipsLabel.text = string.Format(szFormat, rData.m_szName, rData.m_szDisName);
            }
            else if (rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_MAP_SCORE || rData.m_uType == (uint)ALLIANCE_TRENDS_TYPE.TYPE_ADD_SCORE)
            {
                // The text was already fully formatted when the template was chosen.
                mTipsLabel.text = szFormat;
            }
            else
            {
                mTipsLabel.text = string.Format(szFormat, rData.m_szName);
            }
        }
        else
        {
            szFormat = Table<StrDicField>.GetField((int)STRDIC_TYPE.AlnBatAtt).mStrContent;
            // Here m_nCount serves as the MapDeployField row id, and that row's DeployName fills
            // argument 1.
            MapDeployField mMapDeployField = Table<MapDeployField>.GetField(rData.m_nCount);
            mTipsLabel.text = string.Format(szFormat, rData.m_szName, mMapDeployField.DeployName);
        }
    }


    /// <summary>
    /// Writes the formatted time into mTimeLabel instead of returning it. Month, day, hour and
    /// minute are zero-padded to two digits, so month 3 and minute 5 become "03" and "05"; the year
    /// is not padded.
    /// </summary>
    void GetTimeString(uint uTime)
    {
        // The raw time value is converted to a DateTime in the player's current server time zone.
        DateTime dt = GameTool.ConvertTime(uTime, Player.GetCurServerTimeZone());
        string szMonth = dt.Month.ToString();
        if (dt.Month < 10)
        {
            szMonth = "0" + dt.Month;
        }

        string szDay = dt.Day.ToString();
        if (dt.Day < 10)
        {
            szDay = "0" + dt.Day;
        }
        string szHour = dt.Hour.ToString();
        if (dt.Hour < 10)
        {
            szHour = "0" + dt.Hour;
        }
        string szMinute = dt.Minute.ToString();
        if (dt.Minute < 10)
        {
            szMinute = "0" + dt.Minute;
        }

        mTimeLabel.text = dt.Year + "-" + szMonth + "-" + szDay + " " + szHour + ":" + szMinute;
    }

    void LoadSprite(UISprite sp, string atlas, string name, bool bMake)
    {
        // The loader's atlas, sprite name and pixel flag are set before the sprite object is
        // activated.
        sp.gameObject.AddComponent<SpriteLoader>();
        sp.gameObject.GetComponent<SpriteLoader>().atlasPath = atlas;
        sp.gameObject.GetComponent<SpriteLoader>().spriteName = name;
        sp.gameObject.GetComponent<SpriteLoader>().makePixel = bMake;
        sp.gameObject.SetActive(true);
    }
}
