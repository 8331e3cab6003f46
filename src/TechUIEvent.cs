/*
 * Routes button clicks by name: each clickable carries a TechUIEvent, and its key with "_OnClk"
 * appended selects the handler that a TechUIEventDispatch subclass registered in RegisterUIEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class TechUIEvent : MonoBehaviour
{
    public string MsgKey;
    public string[] mArg;
    public TechUIEventDispatch TechUIEventDispatch;//末端UI控制更新

    void OnClick()
    {
        TechUIEventDispatch.DispatchMessage(MsgKey + "_OnClk", mArg);
    }
}

public abstract class TechUIEventDispatch : MonoBehaviour
{
    public delegate void Fun(params object[] varObj);

    protected abstract void RegisterUIEvent();//必须实现的消息映射

    public Dictionary<string, Fun> MsgDic = new Dictionary<string, Fun>();

    public void RegEvent(string varStr, Fun varFun)
    {
        // Dictionary.Add throws on a duplicate key, so each key can be registered only once per
        // dispatcher.
        MsgDic.Add(varStr, varFun);
    }

    public void DispatchMessage(string strType, object[] varObj)
    {
        if (!MsgDic.ContainsKey(strType))
        {
            Debug.LogError("TechCenterMain.DispatchMessage, key:" + strType);
            return;
        }

        MsgDic[strType](varObj);
    }
}
