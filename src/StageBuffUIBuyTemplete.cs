/*
 * The fixed-buff purchase entry of the stage buff UI. Show takes one static lotter entry of lotter
 * row 1 by index and displays its first cost, the buff icon and the buff tip. Purchase follows the
 * same confirm-then-currency-command chain as the random entry. On success it grants this entry's
 * buff and sends its index to the server. Show must run before Ensure, since the purchase reads
 * mBuffLotter.
 */
using UnityEngine;

public class StageBuffUIBuyTemplete : MonoBehaviour
{
    public UISprite uiBuffIcon;
    public UISprite uiBuffMoneyIcon;
    public UILabel uiBuffMoneyCount;
    public UILabel uiBuffTips;

    public StageBuffUIMain uiMainUI;

    private StaticBuffLotter mBuffLotter;
    /// <summary>
    /// The index into mStaticLotter, later sent in the buy request as a byte.
    /// </summary>
    private int mBuffIndex = 0;

    public void Show(int nBuffIndex)
    {
        mBuffIndex = nBuffIndex;

        BuffLotterField tab = Table<BuffLotterField>.GetField(1);  //默认1号灵池随机buff
        // nBuffIndex must be a valid index into mStaticLotter.
        mBuffLotter = tab.mStaticLotter[nBuffIndex];

        if (mBuffLotter.mCostList.Count > 0)
        {
            int nCurrencyID = mBuffLotter.mCostList[0].mType;
            CurrencyField currencyField = Table<CurrencyField>.GetField(nCurrencyID);
            uiBuffMoneyIcon.gameObject.AddComponent<SpriteLoader>();
            uiBuffMoneyIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = currencyField.mStrAtlas;
            uiBuffMoneyIcon.gameObject.GetComponent<SpriteLoader>().spriteName = currencyField.mStrSpriteName;

            uiBuffMoneyIcon.gameObject.SetActive(true);
            uiBuffMoneyCount.text = string.Empty + mBuffLotter.mCostList[0].mCount;
        }
        else
        {
            uiBuffMoneyIcon.gameObject.SetActive(false);
            uiBuffMoneyCount.text = string.Empty;
        }
        // The buff icon and tip are always shown, even when the entry has no cost.
        uint buffID = mBuffLotter.mBuffID;
        BuffField buffField = Table<BuffField>.GetField(buffID);
        uiBuffIcon.gameObject.AddComponent<SpriteLoader>();
        uiBuffIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = buffField.mAtlas;
        uiBuffIcon.gameObject.GetComponent<SpriteLoader>().spriteName = buffField.mSpriteName;

        uiBuffIcon.gameObject.SetActive(true);
        uiBuffTips.text = buffField.mShowTip;
    }

    public void Ensure()
    { 
        BuffBuyCheck();
    }

#region 购买buff-新
    // 点击购买按钮，直接扣的钱，客户端直接加buff
    private void OnExChangeOk(CommonCurrencyCmd cmd)
    {
        // Uses the entry stored by the last Show, so the buff granted is the one displayed.
        BuffField buffField = Table<BuffField>.GetField(mBuffLotter.mBuffID);
        CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetFubenBuf).mStrContent + buffField.mShowTip);
        SendByeMsg();
        uiMainUI.ByedBuff(mBuffLotter.mBuffID);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_FUBEN_BUFF);
    }

    private void BuffBuyCheck()
    {
        uint curUsingBuff = Player.PlayerBase.muFubenBuffID;
        // Both 0 and uint.MaxValue mean no buff is currently active, so the purchase goes ahead
        // without confirmation.
        if (curUsingBuff == uint.MaxValue || curUsingBuff == 0)
        {
            BuffBuy(); //没有buff，直接买 
        }
        else
        { 
            string strForceBuyTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.HaveFubenBuff).mStrContent;
            AgainToVerify.ShowVerifyInfo(strForceBuyTip, OnAgainEnsure, SettingMgr.PlayFlag.Play_None);
        }
    }

    private void OnAgainEnsure(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();
        BuffBuy();
    }

    private void BuffBuy()
    { 
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_FUBEN_BUFF_BUY);
        cmd.SetArgs(OnExChangeOk, null);
        // Only the first cost entry is charged; with no entries the command carries no cost.
        if (mBuffLotter.mCostList.Count > 0)
        {
            int nCurrencyId = mBuffLotter.mCostList[0].mType;
            uint nPrice = mBuffLotter.mCostList[0].mCount;
            cmd.AddCost((CurrencyType)nCurrencyId, nPrice);
        }
        CurrencyExProxy.UseCurrency(cmd);
    }
#endregion

    private void SendByeMsg()
    {
        CSFubenRqOperate msg = new CSFubenRqOperate();
        msg.OpType = (byte)CSFubenRqOperate.FubenOpType.eFubenBuff;
        // The byte cast wraps indexes above 255, for example 256 becomes 0.
        msg.BuffIndex = (byte)mBuffIndex;
        Player.SendMessage(msg, Player.GameSession);
    }
}
