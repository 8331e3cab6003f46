/*
 * One row of the alliance member list built by AllianceMemberMainUI. Init fills the labels, shows
 * points as current/total, picks a donation figure from config and marks the viewer's own row with
 * a different background. It also stores and hides the shared manage popup, which a click on any
 * other member's row opens for this GUID. Rank-change events update only the rank label of the
 * matching row.
 */
using UnityEngine;

public class AllianceMemberUIEx : MonoBehaviour
{
    public UILabel mNameLabel;
    public UILabel mLvLabel;
    public UILabel mPointLabel;
    public UILabel mPostLabel;
    public UILabel mStateLabel;
    public UILabel mDonateLabel;
    public GameObject mBackground1;
    public GameObject mBackground2;
    /// <summary>
    /// AllianceMemberMainUI matches rows to members by this value.
    /// </summary>
    public uint muGUID;
    GameObject mManagerBtnObj;

    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnChengAllMemberType, OnChengAllMemberType);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnChengAllMemberType, OnChengAllMemberType);
    }

    void OnClick()
    {
        // Clicking the viewer's own row does nothing.
        if (Player.PlayerBase.muGUID == muGUID)
            return;

        mManagerBtnObj.SetActive(true);
        mManagerBtnObj.GetComponent<AllianceMemberGLUI>().Set(muGUID, mNameLabel.text);
    }

    void OnChengAllMemberType(EventArgEx arg)
    {
        uint nGuid = (uint)arg.Get(0);
        byte nByte = (byte)arg.Get(1);
        if (nGuid != muGUID)
            return;

        SetMember(nByte);
    }

    public void Init(AllianceMemberBaseData rData, GameObject obj)
    {
        mManagerBtnObj = obj;
        // Every Init hides the shared popup, so rebuilding or refreshing rows closes it.
        mManagerBtnObj.SetActive(false);

        muGUID = rData.m_uGUID;
        mNameLabel.text = rData.m_szName;
        mLvLabel.text = rData.m_uLevel.ToString();
        // E.g. point 120 and total 3400 give "120/3400".
        mPointLabel.text = rData.m_uPoint.ToString() + "/" + rData.m_uAllPoint.ToString();
        mStateLabel.text = GameTool.GetOnLineTipsByTime(rData.GetLastUpdateTime(), true);
        SetMember(rData.m_uType);

        int nSelfDonType = Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TYPE);
        nSelfDonType = rData.m_uDonType;
        uint nTotileNum = 0;
        // The donation type picks a config value for the label. Unknown types leave it at 0.
        if (nSelfDonType == (int)AllianceDonType.PERSON)
        {
            nTotileNum = Table<GameConfigField>.GetField((int)GameConfigKeys.AlliancePointItemGet).mValue;
        }
        else if (nSelfDonType == (int)AllianceDonType.SENIOR)
        {
            nTotileNum = Table<GameConfigField>.GetField((int)GameConfigKeys.AlliancePointTokenGet).mValue;
        }
        else if (nSelfDonType == (int)AllianceDonType.BAGPAY)
        {
            nTotileNum = Table<GameConfigField>.GetField((int)GameConfigKeys.AlliancePointMoneyGet).mValue;
        }
        mDonateLabel.text = nTotileNum.ToString();
        mBackground1.SetActive(false);
        mBackground2.SetActive(false);
        // Background 2 marks the viewer's own row and background 1 marks everyone else.
        if (muGUID == Player.PlayerBase.muGUID)
        {
            mBackground2.SetActive(true);
        }
        else
        {
            mBackground1.SetActive(true);
        }
    }

    void SetMember(byte nType)
    {
        // 0 is leader, 1 vice leader, 2 member. Any other value clears the rank label.
        string szMember = string.Empty;
        if (nType == 0)
        {
            szMember = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeader).mStrContent;
        }
        else if (nType == 1)
        {
            szMember = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderF).mStrContent;
        }
        else if (nType == 2)
        {
            szMember = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceMember).mStrContent;
        }
        mPostLabel.text = szMember;
    }
}
