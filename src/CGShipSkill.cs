/*
 * Builds a request to add or remove a ship skill, writing the operation byte, the skill id and the
 * ship GUID in that order.
 */
using System;
/// <summary>
/// 移除学习技能请求.
/// </summary>
public class CGShipSkill:Message
{
    public enum CGShipSkillnType
    {
        ADD_SKILL = 0,			//增加技能
        DEL_SKILL = 1,			//删除技能
    };
    /// <summary>
    /// Holds a CGShipSkillnType value as a byte: 0 to add, 1 to delete.
    /// </summary>
    private byte mType;
    /// <summary>
    /// The skill id and ship GUID both default to -1 and are sent as -1 if never set.
    /// </summary>
    private int mSkillID = -1;
    private long mShipGUID  = -1;

    public CGShipSkill():base((short)MsgDef.CGShipSkill)
	{
        
	}

    public byte Type
    {
        set
        {
            mType = value;
        }
    }

    public int SkillID
    {
        set
        {
            mSkillID = value;
        }
    }

    public long ShipGUID
    {
        set
        {
            mShipGUID = value;
        }
    }

    public override void ToBuffer(Session s)
    {
        s.PushSendBuffer(mType);
        s.PushSendBuffer(mSkillID);
        s.PushSendBuffer(mShipGUID);
    }
}
