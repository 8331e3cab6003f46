//副本 = 战役 跟PVE大同小异

//空间副本玩家简单数据（用来显示排名）
public class SpacePVPSimpleData
{
    public uint uPlayerGUID;			//对手玩家id
    public uint m_MainShipTabID;			//对手玩家主舰船
    public uint m_DeployID;			//对手玩家布阵
    public byte m_Level;			//玩家等级
    public uint m_BattleForce;			//玩家战力
    public string m_szName;			//玩家名

    public SpacePVPSimpleData()
    {
        Clear();
    }

    public void Clear()
    {
        uPlayerGUID = 0;
        m_MainShipTabID = 0;
        m_DeployID = 0;
        m_Level = 0;
        m_BattleForce = 0;
        m_szName = string.Empty;
    }

    /// <summary>
    /// Reads ID, main ship, deploy ID, one-byte level, battle force and name, in that order.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out uPlayerGUID);
        s.PopRecvBuffer(out m_MainShipTabID);
        s.PopRecvBuffer(out m_DeployID);
        s.PopRecvBuffer(out m_Level);
        s.PopRecvBuffer(out m_BattleForce);
        s.PopRecvBuffer(out m_szName);
    }
}

//发送消息包体
public class CGSpacePVPMsgBody
{
    public byte muType;
    public byte muPlayerIndex;         //所需要的玩家简单数据Index

    public CGSpacePVPMsgBody()
    {
        Clear();
    }

    public void Clear()
    {
        muType = 0;
        muPlayerIndex = 0;
    }

    /// <summary>
    /// The type byte always goes out. The player index follows only for a detail request; any other
    /// type sends the byte alone.
    /// </summary>
    public void Write(Session s)
    {
        s.PushSendBuffer(muType); //消息类型
        switch ((SpacePVPMsgType)muType)
        {
            case SpacePVPMsgType.CG_REQ_ALL_SIMPLE_DATA: //请求排行版数据
                break;
            case SpacePVPMsgType.CG_REQ_DETAIL_DATA:  //请求指定玩家详细数据
                s.PushSendBuffer(muPlayerIndex);
                break;
            default:
                break;
        }
    }
}

//接受消息包体
public class GCSpacePVPMsgBody
{
    public byte muType;
    public byte muCount;				//排行版人数

    /// <summary>
    /// Fixed at 32 slots. A count above 32 makes Read throw on the first extra index, and Read
    /// never touches entries at muCount and above.
    /// </summary>
    public SpacePVPSimpleData[] m_SimpleData;//最大值就是32

    public ArenaStruct m_ArenaDetailData;            //玩家详细数据
    public GCSpacePVPMsgBody()
    {
        Clear();
    }

    public void Clear()
    {
        muType = 0;
        muCount = 0;
        m_SimpleData = new SpacePVPSimpleData[32];
        m_ArenaDetailData = new ArenaStruct();
    }

    /// <summary>
    /// Read does not call Clear, so entries and arena data from an earlier read remain unless this
    /// message overwrites them.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out muType); //服务器返回类型（RET_ALL_SIMPLE_DATA/RET_DETAIL_DATA/PLAYER_NOT_EXIST/DEPLOY_NO_PLAYER）
        switch ((SpacePVPMsgType)muType) //根据消息类型此消息体解析为不同内容
        {
            case SpacePVPMsgType.GC_RET_ALL_SIMPLE_DATA: //返回全部排行版数据
                s.PopRecvBuffer(out muCount);
                // Each listed player gets a new SpacePVPSimpleData before its fields are read, so
                // a count of 3 fills slots 0 to 2.
                for (int i = 0; i < muCount; ++i)
                {
                    m_SimpleData[i] = new SpacePVPSimpleData();
                    m_SimpleData[i].Read(s);
                }
                break;
            case SpacePVPMsgType.GC_RET_DETAIL_DATA: //返回指定玩家详细数据（竞技场阵容）
                m_ArenaDetailData.ReadData(s);
                break;
            // These results carry no payload beyond the type byte.
            case SpacePVPMsgType.GC_PLAYER_NOT_EXIST: //不存在的玩家
                break;
            case SpacePVPMsgType.GC_DEPLOY_NO_PLAYER: //不存在的排名
                break;
            default:
                break;
        }
    }
}
