/*
 * Registry mapping each message type code to one prototype Message. RegisterMsg stores the
 * prototype, logging and ignoring a second registration for the same code. CreateMessage finds the
 * prototype and asks it for a new instance, returning null when the code is unknown or the
 * prototype does not override CreateMessage.
 */
using UnityEngine;
using System.Collections;

//消息构造
public class MessageFactory
{
    static Hashtable mMsgFactory = new Hashtable();
   
    //创建消息实例
    public static Message CreateMessage(short msgType)
    {
        // The Hashtable indexer yields null for a missing key, so an unregistered code lands here
        // rather than throwing.
        if (mMsgFactory[msgType] == null)
        {
            Debug.LogError("{MessageFactory.CreateMessage}接收消息创建失败,无此类型的消息注册:" + msgType);
            return null;
        }
        // The stored object is only a prototype; callers receive whatever its override builds.
        Message msg = ((Message)mMsgFactory[msgType]).CreateMessage();
        if (msg == null)
        {
            Debug.LogError("{MessageFactory.CreateMessage}接收消息创建失败,无消息创建子类接口实现");
            return null;
        }
        return msg;
    }

    //注册消息类型
    public static void RegisterMsg(Message msg)
    {
        // Checking first avoids the exception Hashtable.Add throws on a duplicate key.
        if (mMsgFactory[msg.GetMsgType()] != null)
        {
            Debug.LogError("{MessageFactory.RegisterMsg}重复注册消息:" + msg.GetMsgType());
            return;
        }
        mMsgFactory.Add(msg.GetMsgType(), msg);
    }
}
