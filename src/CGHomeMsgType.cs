/// <summary>
/// Type byte of CGHomeMsg, which selects the fields sent after the GUID. The senders set the type
/// from CGHomeType, so each kind takes the CGHomeType value whose request carries those fields.
/// </summary>
public enum CGHomeMsgType
{
    UnLock = (int)CGHomeType.CG_Build,                      //建造: 表ID, 时间, 位置
    ResChg = (int)CGHomeType.CG_Speed,                      //加速: 时间
    Upgrade = (int)CGHomeType.CG_LevelUp,                   //升级: 时间
    mine = (int)CGHomeType.CG_Destroy,                      //拆除: 时间
    Move = (int)CGHomeType.CG_Move,                         //移动
    Gather = (int)CGHomeType.CG_AskBuild,                   //请求建筑状态
    Buildings_QueueFlag = (int)CGHomeType.CG_AddQueueCount, //队列数
    JuJu = (int)CGHomeType.CG_CancelLevelUp,                //取消升级: 时间
    mSceneEvent = (int)CGHomeType.CG_ClickEvent,            //点击事件
    Troops_Rob = (int)CGHomeType.CG_DismissTroops,          //遣散兵
}
