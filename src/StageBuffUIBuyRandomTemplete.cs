/*
 * The random-buff purchase entry of the stage buff UI. Show reads the random lotter of lotter row
 * 1 and displays its first cost. Ensure asks for confirmation when a buff is already active;
 * BuffBuy then sends a currency command. Its success callback rolls a buff locally, shows it in a
 * tip, sends the buy request, reports the buff to uiMainUI and sends a logic message. Show must
 * run before Ensure, because BuffBuy reads mRandomLotter.
 */
using UnityEngine;

public class StageBuffUIBuyRandomTemplete : MonoBehaviour
{
    public UISprite uiBuffMoneyIcon;
    public UILabel uiBuffMoneyCount;

    public StageBuffUIMain uiMainUI;

    /// <summary>
    /// Set by Show and read by the purchase and roll methods.
    /// </summary>
    private RandomBuffLotter mRandomLotter;

    public void Show()
    {
        // Without cost entries the icon is hidden and BuffBuy adds no cost.
        BuffLotterField tab = Table<BuffLotterField>.GetField(1);  //默认1号灵池随机buff
        mRandomLotter = tab.mRandomLotter;
        if (tab.mRandomLotter.mCostList.Count > 0)
        {
            int nCurrencyID = mRandomLotter.mCostList[0].mType;
            CurrencyField currencyField = Table<CurrencyField>.GetField(nCurrencyID);
            // The currency icon is loaded through a SpriteLoader given the currency's atlas and
            // sprite names.
            uiBuffMoneyIcon.gameObject.AddComponent<SpriteLoader>();
            uiBuffMoneyIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = currencyField.mStrAtlas;
            uiBuffMoneyIcon.gameObject.GetComponent<SpriteLoader>().spriteName = currencyField.mStrSpriteName;

            uiBuffMoneyIcon.gameObject.SetActive(true);
            uiBuffMoneyCount.text = string.Empty + mRandomLotter.mCostList[0].mCount;
        }
        else
        {
            uiBuffMoneyIcon.gameObject.SetActive(false);
            uiBuffMoneyCount.text = string.Empty;
        }
    }

    public void Ensure()
    {
        BuffBuyCheck();
    }

#region 购买buff-新
    // 点击购买按钮，直接扣的钱，客户端直接加buff
  
    private void OnExChangeOk(CommonCurrencyCmd cmd)
    {
        uint byedBuff = GetRandomBuff();
        // 0 or uint.MaxValue means no buff was rolled, so the pending currency use is cancelled
        // and no request is sent.
        if (byedBuff == uint.MaxValue || byedBuff==0)
        {
            CurrencyExProxy.CancelUseCurrency();
            return;
        }
        BuffField buffField = Table<BuffField>.GetField(byedBuff);
        CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.GetFubenBuf).mStrContent + buffField.mShowTip);
        SendByeRandomMsg();
        uiMainUI.ByedBuff(byedBuff);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_FUBEN_BUFF);
    }

    private void BuffBuyCheck()
    {
        uint curUsingBuff = Player.PlayerBase.muFubenBuffID;
        // Both 0 and uint.MaxValue mean no buff is currently active.
        if (curUsingBuff == uint.MaxValue || curUsingBuff == 0)
        {
            BuffBuy(); //没有buff，直接买 
        }
        else
        {
            string strForceBuyTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.HaveFubenBuff).mStrContent;
            // Buying over an active buff needs confirmation; OnAgainEnsure closes the dialog and
            // continues the purchase.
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
        // Only the first cost entry is charged.
        if (mRandomLotter.mCostList.Count > 0)
        {
            int nCurrencyId = mRandomLotter.mCostList[0].mType;
            uint nPrice = mRandomLotter.mCostList[0].mCount;
            cmd.AddCost((CurrencyType)nCurrencyId, nPrice);
        }
        CurrencyExProxy.UseCurrency(cmd);
    }
#endregion

    private void SendByeRandomMsg()
    {
        // Sends the fixed index that marks the random buff; the server rolls the buff itself.
        int nBuffIndex = BuffLotterField.GetRandomBuffIndex();
        // 购买buff 
        CSFubenRqOperate msg = new CSFubenRqOperate();
        msg.OpType = (byte)CSFubenRqOperate.FubenOpType.eFubenBuff;
        // The index is cast to byte, so values above 255 wrap.
        msg.BuffIndex = (byte)nBuffIndex;
        Player.SendMessage(msg, Player.GameSession);
    }

    private uint GetRandomBuff()
    {
        // The roll lies between 1 and GetAllRandom().
        int randRate = RandomPro.GetRand((uint)RandomSeedType.eRST_COMMEN,1,mRandomLotter.GetAllRandom());

        int rRate = 0;
        uint randBuff = uint.MaxValue;//最大为异常
        // Walks cumulative weights; with weights 20, 30 and 50 a roll of 35 passes 20 and stops at
        // 50, picking the second buff. If the sum never reaches the roll, uint.MaxValue is
        // returned.
        for( int i=0; i<mRandomLotter.mBuffRandom.Count; ++i)
        {
            rRate += mRandomLotter.mBuffRandom[i].mRandomNum;
            if (rRate >= randRate)
            {
                randBuff = mRandomLotter.mBuffRandom[i].mBuff;
                break;
            }
        }

        return randBuff;
    }
}
