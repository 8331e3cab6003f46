/*
 * Renders one alliance row in a join list and sends apply or cancel-apply requests for the
 * alliance id stored by Set. Awake subscribes to the apply-button event and OnDestroy removes it.
 * The handler ignores events whose id differs from this row's, so many rows can listen at once.
 */
using UnityEngine;

public class AllianceChildUI : MonoBehaviour
{
    public UILabel mAllianceNameLa;
    public UILabel mAllianceLvLa;
    public UILabel mAlliancePointLa;
    public UILabel mAllianceCount;
    public UILabel mAllianceTipsLa;

    public UILabel mLeaderNameLa;
    public UILabel mLeaderLvLa;

    public GameObject mApplyBtnObj;
    public GameObject mCancelBtnObj;

    public uint mAllianceID = 0;
    

    void Start()
    {
        UIEventListener.Get(mApplyBtnObj).onClick = OnClickApply;
        UIEventListener.Get(mCancelBtnObj).onClick = OnClickCancelApply;
    }
    
	void Awake() 
	{
        EventMgr.RegisterEvent(EventEnum.OnShowAllianceApplyBtn, OnShowAllianceApplyBtn);	
	}
	
	void OnDestroy() 
	{
       EventMgr.UnRegisterEvent(EventEnum.OnShowAllianceApplyBtn, OnShowAllianceApplyBtn);
	}
	void OnClickApply(GameObject obj)
	{
        AllianceMsg.ApplyAllianceMsg(this.mAllianceID);
	}
	void OnClickCancelApply(GameObject obj)
	{
        AllianceMsg.CancelApplyAllianceMsg(this.mAllianceID);
	}
    public void Set(AllianceBaseData rBaseData, AllianceMemberBaseData rMemberData)
    {
        mAllianceNameLa.text = rBaseData.m_szAllianceName;
        mAllianceLvLa.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLv).mStrContent, rBaseData.m_uAllianceLevel);
        mAlliancePointLa.text = rBaseData.m_uAlliancePoint.ToString();
        mAllianceCount.text = rBaseData.m_uAllianceCount.ToString();
        mAllianceID = rBaseData.m_AllianceID;
        mAllianceTipsLa.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceTipsLabel).mStrContent, rBaseData.m_szAllianceTips);


        mLeaderNameLa.text = rMemberData.m_szName;
        mLeaderLvLa.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceLeaderLv).mStrContent, rMemberData.m_uLevel);

        // A pending application to this alliance shows the cancel button; otherwise the apply
        // button is shown.
        if (AllianceManager.IsHaveApplyList(mAllianceID))
        {
            SetApplyBtnState(false);
        }
        else
        {
            SetApplyBtnState(true);
        }

        //玩家已有联盟
        if(Player.PlayerBase.muAllianceID != 0){
            mApplyBtnObj.SetActive(true);
            UIImageButton[] btns =  mApplyBtnObj.GetComponentsInChildren<UIImageButton>();
            foreach (UIImageButton btn in btns)
            {
                btn.Enable(false);
                GameTool.SetImgGray(btn.target, true);
            }
            mCancelBtnObj.SetActive(false);
        }
    }

    /// <summary>
    /// Apply and cancel are always shown mutually exclusively.
    /// </summary>
    private void SetApplyBtnState(bool bApplyShow)
    {
        mApplyBtnObj.SetActive(bApplyShow);
        mCancelBtnObj.SetActive(!bApplyShow);
    }

    /// <summary>
    /// Argument 1 carries the alliance id, and argument 0 carries the bool passed to
    /// SetApplyBtnState: true shows apply and false shows cancel.
    /// </summary>
    private void OnShowAllianceApplyBtn(EventArgEx arg)
    {
        if ((uint)arg.Get(1) != mAllianceID)
        {
            return;
        }
        SetApplyBtnState((bool)arg.Get(0));
    }
}
