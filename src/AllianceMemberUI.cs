/*
 * One member row of a list variant. It shows name, level, rank, points, donation tier, online
 * state and head icon, plus a manage button. Set fills everything from AllianceMemberBaseData, and
 * a rank-change event updates the rank for the matching GUID. The manage button opens the shared
 * AllianceMemberGLUI popup for this member.
 */
using UnityEngine;

public class AllianceMemberUI : MonoBehaviour
{
    public UISprite mHeadSprite;
    public UISprite mMemberSprite;
    public UILabel mNameLabel;
    public UILabel mLvLabel;
    public UILabel mMemberLabel;
    public UILabel mPointLabel;
    public UILabel mAllPointLabel;
    public UILabel mDonateLabel;
    public UILabel mOnLineTimeLabel;
    public GameObject mBtnObj;
    public UISprite mBtnSprite;
    public GameObject mManagerBtnObj;
    public uint muGUID;

    void Start()
    {
        // The manage popup is given this row's GUID and the name shown on the label.
        UIEventListener.Get(mBtnObj).onClick = OnClickMamager;
    }

    void Awake()
    {
        // Registered in Awake and removed in OnDestroy, so rank updates arrive even while the row
        // is inactive.
        EventMgr.RegisterEvent(EventEnum.OnChengAllMemberType, OnChengAllMemberType);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnChengAllMemberType, OnChengAllMemberType);
    }

    void OnClickMamager(GameObject obj)
    {
        mManagerBtnObj.SetActive(true);
        mManagerBtnObj.GetComponent<AllianceMemberGLUI>().Set(muGUID, mNameLabel.text);
    }

    public void Set(AllianceMemberBaseData rData, bool bLoadSpirte)
    {
        mNameLabel.text = rData.m_szName;
        mLvLabel.text = rData.m_uLevel.ToString();
        // Raw rank number; SetMember below replaces it with the table text.
        mMemberLabel.text = rData.m_uType.ToString();
        mPointLabel.text = rData.m_uPoint.ToString();
        mAllPointLabel.text = rData.m_uAllPoint.ToString();
        muGUID = rData.m_uGUID;

        if (bLoadSpirte)
        {
            // A commander id of zero uses the head icon table with makePixel true. Any other id
            // uses that commander's portrait.
            if (rData.m_uCommanderTabID <= 0)
            {
                HeadIconField rHeadField = Table<HeadIconField>.GetField((int)rData.m_uHeadID);
                LoadSprite(mHeadSprite, rHeadField.mstrSmallImgSet, rHeadField.mstrSmallImg, true);
            }
            else
            {
                CommanderField rCommanderField = Table<CommanderField>.GetField((int)rData.m_uCommanderTabID);
                LoadSprite(mHeadSprite, rCommanderField.mAltas, rCommanderField.mImageName, false);
            }
        }

        mOnLineTimeLabel.text = GameTool.GetOnLineTipsByTime(rData.GetLastUpdateTime(), true);

        SetMember(rData.m_uType);

        string strDonType = string.Empty;
        int nSelfDonType= Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TYPE);
        nSelfDonType = rData.m_uDonType;
        // The donation type picks a table string. Unknown types leave the text empty, and the
        // label is then hidden.
        if (nSelfDonType == (int)AllianceDonType.PERSON)
        {
            strDonType = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllDonItem).mStrContent;
        }
        else if(nSelfDonType == (int)AllianceDonType.SENIOR)
        {
            strDonType = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllDonToken).mStrContent;
        }
        else if (nSelfDonType == (int)AllianceDonType.BAGPAY)
        {
            strDonType = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllDonMoney).mStrContent;
        }
        mDonateLabel.gameObject.SetActive(strDonType == string.Empty ? false : true);
        mDonateLabel.text = strDonType;

        // The viewer must exist in the local alliance data, because its rank is read below.
        AllianceMemberBaseData rSelfData = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
        bool bBtnEnable = true;
        // The viewer's own row starts disabled. Its rank equals the viewer's rank, so the check
        // below never enables it again. Every other row stays enabled.
        if (rData.m_uGUID == Player.PlayerBase.muGUID)
        {
            bBtnEnable = false;
        }
        if (rData.m_uType < rSelfData.m_uType)
        {
            bBtnEnable = true;
        }
        mBtnObj.SetActive(true);
        mBtnObj.GetComponent<BoxCollider>().enabled = bBtnEnable;

        // A disabled button is also shown grey.
        GameTool.SetImgGray(mBtnSprite, !bBtnEnable);

    }

    public void SetMember(byte nType)
    {
        string szMember = string.Empty;
        // 0 is leader, 1 vice leader, 2 member; other values give empty text. The sprite is shown
        // for 1, hidden for 2 and left as it was for 0.
        if (nType == 0)
        {
            szMember = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeader).mStrContent;
        }
        else if (nType ==1)
        {
            szMember = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderF).mStrContent;
            // Sets the red channel to zero and keeps green, blue and alpha.
            mMemberSprite.color = new Color(0.0f, mMemberSprite.color.g, mMemberSprite.color.b, mMemberSprite.color.a);
            mMemberSprite.gameObject.SetActive(true);
        }
        else if (nType == 2)
        {
            szMember = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceMember).mStrContent;
            mMemberSprite.gameObject.SetActive(false);
        }
        mMemberLabel.text = szMember;
    }

    void OnChengAllMemberType(EventArgEx arg)
    {
        uint nGuid = (uint)arg.Get(0);
        byte nByte = (byte)arg.Get(1);
        if (nGuid != muGUID)
            return;

        SetMember(nByte);
    }

    void LoadSprite(UISprite sp, string atlas, string name, bool bMake)
    {
        // Adds a SpriteLoader to the sprite's object, sets its atlas, sprite name and pixel flag,
        // then activates the object.
        sp.gameObject.AddComponent<SpriteLoader>();
        sp.gameObject.GetComponent<SpriteLoader>().atlasPath = atlas;
        sp.gameObject.GetComponent<SpriteLoader>().spriteName = name;
        sp.gameObject.GetComponent<SpriteLoader>().makePixel = bMake;
        sp.gameObject.SetActive(true);
    }
}
