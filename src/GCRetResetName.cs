/*
 * Applies the result of a rename request, read as one byte. A 0 means failure and shows the
 * name-exists tip, while any other value counts as success and moves into the story state for the
 * current game state.
 */
using UnityEngine;

public class GCRetResetName : Message
{
    public byte m_nOpearRet;

    public GCRetResetName()
        : base((ushort)MsgDef.GCRetResetName)
    {
    }

    public override Message CreateMessage()
    {
        return new GCRetResetName();
    }

    public override void FromBuffer(Session s)
    {
        s.PopRecvBuffer(out m_nOpearRet);
    }

    public override void ProcessMessage(Session s)
    {
        if (m_nOpearRet == 0)
        {
            RoleNameUI.ResetNameFaile();

            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.RoleNameExist).mStrContent);
        }
        else
        {
            RoleNameUI.ResetNameSucc();

            //到剧情状态
            StoryManager.ChangeStateStory(GameState.Current.GetName());

            
        }
    }
}
