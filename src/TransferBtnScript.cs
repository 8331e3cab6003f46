/*
 * A transfer button that shows either the remaining free transmit count or the token price of one
 * exchange. On click it spends a free count locally or buys one through CurrencyExProxy.
 * UpdateTransmitInfo runs at Start and, while no free count remains, reschedules itself with
 * Invoke.
 */
using UnityEngine;

public class TransferBtnScript : MonoBehaviour {
    private const uint TransmitExchangeType = 6;

    public UISprite tokenIcon;
    public UILabel tokenNum;
    public UILabel giveLabel;

    void Start() 
    {
        UpdateTransmitInfo();
    }

    void OnClick()
    {
        Transmit();
    }

    void UpdateTransmitInfo()
    {
        Player.CheckTransformCount();

        uint allowTransmitCount = Player.PlayerBase.GetCurrencyCount(CurrencyType.TRANSMITCOUNT);
        if(allowTransmitCount > 0)
        {
            tokenNum.text = "(" + allowTransmitCount + ")";
            tokenIcon.gameObject.SetActive(false);
            giveLabel.gameObject.SetActive(true);
        }
        else
        {
            int needToken = CurrencyExProxy.GetCurrencyExCount(TransmitExchangeType, 1);
            tokenNum.text = needToken.ToString();
            tokenIcon.gameObject.SetActive(true);
            giveLabel.gameObject.SetActive(false);

            // Runs again after mTransmitTime minus the current server time, in seconds, so the
            // display is rechecked at that moment.
            Invoke("UpdateTransmitInfo", (float)(Player.PlayerBase.mTransmitTime - Player.GetCurServerTime()));
        }
    }

    void Transmit()
    {
        uint allowTransmitCount = Player.PlayerBase.GetCurrencyCount(CurrencyType.TRANSMITCOUNT);
        if (allowTransmitCount > 0)
        {
            // The free count is deducted on the client before OnTransmitStart fires.
            Player.PlayerBase.ReduceCurrency(CurrencyType.TRANSMITCOUNT, 1);
            EventMgr.FireEvent(EventEnum.OnTransmitStart);
        }
        else
        {
            int needToken = CurrencyExProxy.GetCurrencyExCount(TransmitExchangeType, 1);
            uint token = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
            // With fewer tokens than one exchange costs, only a tip is shown and no command is
            // sent.
            if (token < needToken)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TokenEmptyRefuseTransmit).mStrContent);
                return;
            }
            TransmitCurrencyCmd cmd = new TransmitCurrencyCmd();
            cmd.AddCost(CurrencyType.TRANSMITCOUNT, 1);
            CurrencyExProxy.UseCurrency(cmd);
        }
    }
}
