using System;

/// <summary>
/// 传送
/// </summary>
[PreClassInit]
public class TransmitCurrencyCmd : CurrencyCommand
{
    /// <summary>
    /// 梦境大师ID
    /// </summary>
    public Int64 mGUID;

    /// <summary>
    /// 返回关卡的逻辑类型
    /// </summary>
    /// <returns></returns>
    public override CurrencyLogicType GetLogicType()
    {
        return CurrencyLogicType.CULOGIC_TRANSMIT;
    }

    /// <summary>
    /// 购买后的执行动作
    /// </summary>
    /// <param name="nExedToken"></param>
    public override void OnExOk(UInt32 nExedToken)
    {
        // The true argument marks this transmit as paid, as opposed to a free jump.
        EventArgEx args = new EventArgEx();
        args.Add(true);
        EventMgr.FireEvent(EventEnum.OnTransmitStart, args);
        // 结束之后清0
        SpaceFlight.ClickedID = 0;
    }

    /// <summary>
    /// Clearing the clicked ID on cancel stops a later click on the space map from reusing it and
    /// jumping without paying.
    /// </summary>
    public override void OnCancel()
    {
        // 如果钱不够该标记会出现下面问题
        //1. 附着上钱不够 
        //2. 点着空间地图的太阳系免费跳转
        //3. 可以跳转
        SpaceFlight.ClickedID = 0;
    }
}
