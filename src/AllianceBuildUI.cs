/*
 * Shows the alliance donation panel and sends donations paid in items, tokens or money. Init must
 * run before the panel is useful: it fills the labels from config and alliance data, turns the
 * three donate buttons off when today's donation is already recorded, and then activates the
 * object. Start wires the buttons. The item path checks the inventory locally and sends a donation
 * message, while the token and money paths build an AllianceCmg cost command and leave spending to
 * CurrencyExProxy.
 */
using UnityEngine;

public class AllianceBuildUI : MonoBehaviour
{
    public GameObject mItemBtnObj;
    public GameObject mTokenBtnObj;
    public GameObject mMoneyBtnObj;

    public UISprite mItemBtnSprite;
    public UISprite mTokenBtnSprite;
    public UISprite mMoneyBtnSprite;

    public UILabel mNeedItemLabel;
    public UILabel mNeedTokenLabel;
    public UILabel mNeedMoneyLable;

    public UILabel mItemTips;
    public UILabel mTokenTips;
    public UILabel mMoneyTips;

    public UILabel mAllianceLvLabel;
    public UILabel mAlliancePointLa;

    public UILabel AllianceBuildLv;

    public UILabel SelfPoint;
    void Start()
    {
        UIEventListener.Get(mItemBtnObj).onClick = OnClickItem;
        UIEventListener.Get(mTokenBtnObj).onClick = OnClickToken;
        UIEventListener.Get(mMoneyBtnObj).onClick = OnClickMoney;
    }
    
    void OnClickItem(GameObject obj)
    {
        // Example: with a configured need of 5 and 3 of the item held, 5 > 3 pushes the item-lack
        // tip and nothing is sent; at exactly 5 the donation goes ahead.
        uint mNeedCount = GameConfigField.GetValue(GameConfigKeys.AlliancePointItem);
        uint itemId = GameConfigField.GetValue(GameConfigKeys.AlliancePointItemID);
        uint mItemCount = (uint)ItemOperate.GetItemNumByItemId(itemId);

        if (mNeedCount > mItemCount)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ItemLack).mStrContent);
            return;
        }

        AllianceMsg.AllianceDonation((int)AlliancePointSpendType.ITEM);
    }
    void OnClickToken(GameObject obj)
    {
        // There is no balance check here; the command carries the donation type and the configured
        // token cost into the shared currency path.
        AllianceCmg kAllianceCmg = new AllianceCmg();
        kAllianceCmg.nType = CurrencyLogicType.CULOGIC_DONTOKNE_ALLIANCE;

        kAllianceCmg.AddCostToken(GameConfigField.GetValue(GameConfigKeys.AlliancePointToken));
        CurrencyExProxy.UseCurrency(kAllianceCmg);
    }
    void OnClickMoney(GameObject obj)
    {
        AllianceCmg kAllianceCmg = new AllianceCmg();
        kAllianceCmg.nType = CurrencyLogicType.CULOGIC_DONMONEY_ALLIANCE;

        kAllianceCmg.AddCostMoney((GameConfigField.GetValue(GameConfigKeys.AlliancePointMoney)));
        CurrencyExProxy.UseCurrency(kAllianceCmg);

    }
    /// <summary>
    /// Turning off the colliders stops clicks, and graying the sprites makes that state visible;
    /// passing true restores both.
    /// </summary>
    void SetShowBtn(bool bShow)
    {
        mItemBtnObj.GetComponent<BoxCollider>().enabled = bShow;
        mTokenBtnObj.GetComponent<BoxCollider>().enabled = bShow;
        mMoneyBtnObj.GetComponent<BoxCollider>().enabled = bShow;
        GameTool.SetImgGray(mItemBtnSprite, !bShow);
        GameTool.SetImgGray(mTokenBtnSprite, !bShow);
        GameTool.SetImgGray(mMoneyBtnSprite, !bShow);
    }
    public void Init()
    {
        
       
        // Reads the day of the last donation out of a packed player parameter (index, start bit,
        // bit length) and compares it with today's day count from server time. A match means the
        // player already donated today, so the buttons are disabled.
        int nLogicDay = Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_DONATION_TIME.mIndex,
                                                   GameMD.MD_ALLIANCE_DONATION_TIME.mStart,
                                                   GameMD.MD_ALLIANCE_DONATION_TIME.mLen);
        int nCurDay = GameTool.GetDayCount(Player.GetCurServerTime());
        SetShowBtn((nLogicDay == nCurDay) ? false : true);
        
        
        string strNeedItem = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNeedItemTips).mStrContent;
        string strNeedToken = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNeedTokenTips).mStrContent;
        string strNeedMoney = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceNeedMoneyTips).mStrContent;

        mNeedItemLabel.text = strNeedItem + " x " + GameConfigField.GetValue(GameConfigKeys.AlliancePointItem);
        mNeedTokenLabel.text = strNeedToken + " x " + GameConfigField.GetValue(GameConfigKeys.AlliancePointToken);
        mNeedMoneyLable.text = strNeedMoney + " x "+ GameConfigField.GetValue(GameConfigKeys.AlliancePointMoney);

        mItemTips.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AlliancePointItem).mStrContent;
        mTokenTips.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AlliancePointToken).mStrContent;
        mMoneyTips.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AlliancePointMoney).mStrContent;

        mAllianceLvLabel.text = AllianceManager.GetAllianceData().m_AllianceBaseData.m_uAllianceLevel.ToString();
        // The level table row for the current alliance level supplies the point target, so the
        // label reads current/needed, for example 120/500.
        AllianceField Lvfield = Table<AllianceField>.GetField((int)AllianceManager.GetAllianceData().m_AllianceBaseData.m_uAllianceLevel);
        mAlliancePointLa.text = AllianceManager.GetAllianceData().m_AllianceBaseData.m_uAlliancePoint + "/" + Lvfield.mNeedPoint;

        
        AllianceBuildLv.gameObject.SetActive(true);
        AllianceBuildLv.text = HomeData.GetBuildHighestLvByType((byte)BuildType.BUILD_ALLIANCE).ToString();

        // The own-points label is activated and filled only when the player is found among the
        // members; otherwise it keeps its earlier state.
        AllianceMemberBaseData memberInfo = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
        if (memberInfo != null)
        {
            SelfPoint.gameObject.SetActive(true);
            SelfPoint.text = memberInfo.GetPoint().ToString();
        }

        this.gameObject.SetActive(true);
    }
}
