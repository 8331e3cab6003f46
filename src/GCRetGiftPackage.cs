/*
 * Reports the outcome of redeeming a gift code. FromBuffer reads a result byte and, only on
 * success, the ID of the granted item. ProcessMessage shows the matching tip and adds one of that
 * item on success. Then, for every result, it fires OnGiftRet with the result value and closes the
 * wait indicator.
 */
using UnityEngine;

public class GCRetGiftPackage : Message
{
    /// <summary>
    /// Values are explicit because they are the raw result bytes; a byte outside 0 to 5 shows no
    /// tip but still fires the event.
    /// </summary>
    public enum RetType
    {
        eRPR_RECV_FIALED = 0,       // 领取失败
        eRPR_RECV_SUCCESS = 1,      // 领取成功
        eRPR_RECV_NOT_TIME = 2,     // 不在领取时间段内
        eRPR_RECV_TIMEOUT = 3,      // 过期的礼包码
        eRPR_RECV_INVALID_CDKEY = 4,   // 非法的礼包码
        eRPR_RECV_GET_ALREADY = 5,  // 已经领取
    };

    byte mType;
    uint mItemID;

    public GCRetGiftPackage() : base((ushort)MsgDef.GCRetGiftPackage) { }
    
    public override Message CreateMessage()
    {
        return new GCRetGiftPackage();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out mType);
        if (mType == (byte)RetType.eRPR_RECV_SUCCESS)
        {
            s.PopRecvBuffer(out mItemID);
        }
    }

    public override void ProcessMessage(Session s)
    {
        switch ((RetType)mType)
        {
            case RetType.eRPR_RECV_FIALED:
                {
                    CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CDK_RET_FAIL));
                }
                break;
            case RetType.eRPR_RECV_INVALID_CDKEY:
                {
                    CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CDK_RET_INVALID));
                }
                break;
            case RetType.eRPR_RECV_NOT_TIME:
                {
                    CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CDK_RET_NOTIME));
                }
                break;
            case RetType.eRPR_RECV_SUCCESS:
                {
                    ItemOperate.AddNewItem(mItemID, 1);
                    // The success tip is a format string whose placeholder receives the item's
                    // name from the item table.
                    ItemField kItem = Table<ItemField>.GetField(mItemID);
                    CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.CDK_RET_OK), kItem.mItemName));
                }
                break;
            case RetType.eRPR_RECV_TIMEOUT:
                {
                    CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CDK_RET_OVERTIME));
                }
                break;
            case RetType.eRPR_RECV_GET_ALREADY:
                {
                    CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CDK_GET_ALREADY));
                }
                break;
        }
        EventMgr.FireEvent(EventEnum.OnGiftRet, (int)mType);
        WaitUpdate.CloseWaitUpdate();
    }
}
