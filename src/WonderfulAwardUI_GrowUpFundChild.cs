/*
 * One growth-fund tier row that shows the token reward and the required level, and lets the player
 * claim the tier once the fund is bought and the level is reached. The parent page calls Init
 * right after instantiation, before Start wires the clicks. SetBtnEnabled recomputes the button
 * and the claimed flag at Init and again after a purchase or claim.
 */
using System;
using UnityEngine;

public class WonderfulAwardUI_GrowUpFundChild : MonoBehaviour {
    public UISprite mTokenSprite;
    public UILabel mTokenLabel;
    public UILabel mTips1;
    public UILabel mTips2;
    public GameObject mFlagObj;
    public GameObject mGetBtn;
    public UISprite mBtnSprite;

    int mTabID;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(mGetBtn).onClick = OnClickGet;
        UIEventListener.Get(mTokenSprite.gameObject).onClick = OnIconClick;
    }

    void OnClickGet(GameObject obj)
    {
        // Non-zero means this tier is already claimed.
        if (Player.GetGrowUpFundMD(mTabID) != 0)
        {
            return;
        }

        GrowUpFundField field = Table<GrowUpFundField>.GetField(mTabID);
        if (field.muNeedLv > Player.PlayerBase.muLevel)
        {
            return;
        }

        // The claim is applied on the client first: tokens are added, the reward popup is shown
        // and the tier is marked claimed, and only then does the server get CGGrowUpFund type 2
        // with the tab id.
        Player.PlayerBase.AddCurrency(CurrencyType.TOKEN, (uint)field.mnToken);
        CostAndGetTipDataList tipList = new CostAndGetTipDataList();
        tipList.Clear();
        tipList.AddMoney(CurrencyType.TOKEN, (uint)field.mnToken);
        PublicReward.AddBegin();
        PublicReward.AddItem(TopUpAwardType.eMoney, 0, field.mnToken);
        PublicReward.Show();

        // This must come before SetBtnEnabled, which shows the flag and hides the button only when
        // this tier reads as claimed.
        Player.SetGrowUpFundMD(mTabID);
        mFlagObj.SetActive(true);
        SetBtnEnabled();
        Player.SendMessage(new CGGrowUpFund() { Type = 2, TabID = (byte)mTabID });

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_GROWUPFUND);
        EventMgr.FireEvent(EventEnum.OnUpdateRecharge);
    }

    public void Init(GrowUpFundField tab)
    {
        mTabID = tab.mIndex;

        mTokenSprite.gameObject.AddComponent<SpriteLoader>();
        mTokenSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = CurrencyField.GetMoneyIconAssetPath(false, (int)CurrencyType.TOKEN);
        mTokenSprite.gameObject.GetComponent<SpriteLoader>().spriteName = CurrencyField.GetMoneyIconImgName(false, (int)CurrencyType.TOKEN);
        mTokenSprite.gameObject.GetComponent<SpriteLoader>().makePixel = true;
        mTokenSprite.gameObject.SetActive(true);

        mTips1.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.GrowUpFundLv).mStrContent, tab.muNeedLv);
        mTips2.text = tab.mszTips;
        mTokenLabel.text = tab.mnToken.ToString();

        SetBtnEnabled();
    }

    public void SetBtnEnabled()
    {
        // The flag starts hidden and is shown again below only for a claimed tier.
        mFlagObj.SetActive(false);

        GrowUpFundField field = Table<GrowUpFundField>.GetField(mTabID);
        // The button stays locked and gray while the level is short or the fund is not bought.
        if (field.muNeedLv > Player.PlayerBase.muLevel || 
            Player.PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 0)
        {
            mGetBtn.GetComponent<BoxCollider>().enabled = false;
            GameTool.SetImgGray(mBtnSprite, true);
        }
        else
        {
            mGetBtn.GetComponent<BoxCollider>().enabled = true;
            GameTool.SetImgGray(mBtnSprite, false);
        }

        if (Player.PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 1)
        {
            // Claimed tiers hide the button entirely, which the parent's UpdateBar treats as not
            // claimable.
            if (Player.GetGrowUpFundMD(mTabID) == 1)
            {
                mFlagObj.SetActive(true);
                mGetBtn.SetActive(false);
            }
        }
    }

    private void OnIconClick(GameObject go)
    {
        GrowUpFundField field = Table<GrowUpFundField>.GetField(mTabID);
        ItemToolTip.ShowCurrencyTip(0, field.mnToken);
    }
}
