/// <summary>
/// Decodes one alliance battle server message. Read pops a type byte and, based on it, fills at
/// most one payload object or scalar, and nothing for acknowledgements and error codes. The
/// constructor calls Clear, so every payload object exists before Read, and on a fresh instance the
/// fields for other types keep their cleared values.
/// </summary>
public class GCAllianceBattleMsg
{
	public byte m_Type;
	public ALNAllTeamData m_ALNAllTeamData;
	public AlnBatVideoDataMsg m_AlnBatVideoDataMsg;
	public AlnBatEnemyTeamDataMsg m_AlnBatEnemyTeamDataMsg;
    public AllianceAllCaptainMsg m_AllianceAllCaptainMsg;
	public AlnBatStarMsg m_AlnBatStarMsg;
    public uint m_uGUID;//踢出的
	public AlnBatBaseVideoMsg m_AlnBatBaseVideoMsg;
	public AlnBatAllBaseMsg m_AlnBatAllBaseMsg;
    public AlnBatBaseResMsg m_AlnBatBaseResMsg;
    public AlnBatBaseRankMsg m_AlnBatBaseRankMsg;
    public AlnBatPointRankMsg m_AlnBatPointRankMsg;
    public ushort m_uPoint;
    public AlnBatPveDataAll m_AlnBatPveDataAll;
    public AllianceMemberBaseData m_Member;

    public GCAllianceBattleMsg()
	{
		Clear();
	}
	/// <summary>
	/// Allocates new payload objects instead of resetting the old ones, so references taken before
	/// a Clear are not changed by later Reads.
	/// </summary>
	public void Clear()
	{
		m_Type = 0;
		m_uGUID = 0;
		m_ALNAllTeamData = new ALNAllTeamData();
		m_AlnBatVideoDataMsg = new AlnBatVideoDataMsg();
		m_AlnBatEnemyTeamDataMsg = new AlnBatEnemyTeamDataMsg();
        m_AllianceAllCaptainMsg = new AllianceAllCaptainMsg();
        m_AlnBatStarMsg = new AlnBatStarMsg();
		m_AlnBatBaseVideoMsg = new AlnBatBaseVideoMsg();
		m_AlnBatAllBaseMsg = new AlnBatAllBaseMsg();
        m_AlnBatBaseResMsg = new AlnBatBaseResMsg();
        m_AlnBatBaseRankMsg = new AlnBatBaseRankMsg();
        m_AlnBatPointRankMsg = new AlnBatPointRankMsg();
        m_uPoint = 0;
        m_Member = new AllianceMemberBaseData();
        m_AlnBatPveDataAll = new AlnBatPveDataAll();
    }
	public void Read(Session s)
	{
		// The type byte comes first, and everything read after it depends on its value.
		s.PopRecvBuffer(out m_Type);
		switch ((AllianceBattleMsgType)m_Type)
		{
		case AllianceBattleMsgType.GC_ALLCAPTAINCRC_DATA://切换联盟团长界面会收到
			m_AllianceAllCaptainMsg.Read(s);
			break;
		// These three types, and GC_ALLTEAMATTNPC_SUCC below, all fill the same team data object,
		// so a caller must check m_Type to know which event arrived.
		case AllianceBattleMsgType.GC_ALLTEAM_DATA:// 联盟团
		case AllianceBattleMsgType.GC_ALLTEAMADD_SUCC:// 联盟团
		case AllianceBattleMsgType.GC_ALLTEMCHANGEPOS_FAIL:// 已经占领
			m_ALNAllTeamData.Read(s);
			break;
		case AllianceBattleMsgType.GC_ALLTEAMATT_SUCC:// 攻击
			m_AlnBatEnemyTeamDataMsg.Read(s);
			break;
		case AllianceBattleMsgType.GC_ALLTEAMSTAR_SUCC://派兵
			m_AlnBatStarMsg.Read(s);
			break;
		case AllianceBattleMsgType.GC_ALLTEAMKICK_SUCC://踢出
			// The only payload for this type is a single GUID.
			s.PopRecvBuffer(out m_uGUID);
			break;
		case AllianceBattleMsgType.GC_ALLBASEVIDEO_SUCC:
			m_AlnBatBaseVideoMsg.Read(s);
			break;
		case AllianceBattleMsgType.GC_ALLVIDEODATA_SUCC:
			m_AlnBatVideoDataMsg.Read(s);
			break;
		case AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCC:
		case AllianceBattleMsgType.GC_ALLALNBASEDATA_SUCCEX:
			m_AlnBatAllBaseMsg.Read(s);
			break;
		case AllianceBattleMsgType.GC_ALLTEAMATTNPC_SUCC://攻击
			m_ALNAllTeamData.Read(s);
			break;
        case AllianceBattleMsgType.GC_ALLBATBASERES_SUCC:
            m_AlnBatBaseResMsg.Read(s);
            break;
        case AllianceBattleMsgType.GC_ALLRANKING_SUCC:
            m_AlnBatBaseRankMsg.Read(s);
            break;
        case AllianceBattleMsgType.GC_ALLPOINTRANK_SUCC:
            m_AlnBatPointRankMsg.Read(s);
            break;
        case AllianceBattleMsgType.GC_ALLBATPOINT_SUCC:
            s.PopRecvBuffer(out m_uPoint);
            break;
        case AllianceBattleMsgType.GC_ALL_PVEDATA_SUCC:
            // This type reads a single member record, while the PVE sort type below fills the
            // whole PVE data object.
            m_Member.Read(s);
            break;
        case AllianceBattleMsgType.GC_ALL_PVESORT_SUCC:
            m_AlnBatPveDataAll.Read(s);
            break;
        // These success types carry no body; only m_Type changes.
        case AllianceBattleMsgType.GC_ALL_PVEDATA_CRCSUCC:
            break;
        case AllianceBattleMsgType.GC_ALLCAPTAINCRC_SUCC:
		case AllianceBattleMsgType.GC_ALLTEAMCRC_SUCC:// 创建团
		case AllianceBattleMsgType.GC_ALLTEAMEXIT_SUCC:// 退团
		case AllianceBattleMsgType.GC_ALLTEMCHANGEPOS_SUCC:
		case AllianceBattleMsgType.GC_ALLSELECTSTAR_SUCC:
		case AllianceBattleMsgType.GC_ALLUPDATESHIP_SUCC:
			break;
		// Error replies carry no body either, so callers react to m_Type alone.
		case AllianceBattleMsgType.GC_BAT_ERROR:// 战斗错误
		case AllianceBattleMsgType.GC_BAT_TEAMING://已有参战团
		case AllianceBattleMsgType.GC_BAT_NOTALLIANCE://未加入联盟
		case AllianceBattleMsgType.GC_BAT_NOTALLTEAM://不是联盟团
		case AllianceBattleMsgType.GC_BAT_DATAERROR://团数据错误
		case AllianceBattleMsgType.GC_BAT_THISNOTTEAM://对方不是团
		case AllianceBattleMsgType.GC_BAT_TEAMBATCOUNT://团战斗次数已满
		case AllianceBattleMsgType.GC_BAT_SELFTEAMING://自己已经战斗
		case AllianceBattleMsgType.GC_BAT_NOTENEMYTEAM://不是敌方
		case AllianceBattleMsgType.GC_BAT_ENEMYDIE://对方已全灭
		case AllianceBattleMsgType.GC_BAT_NOTTEAM://没有团
		case AllianceBattleMsgType.GC_BAT_TEAMFULL://团满了
		case AllianceBattleMsgType.GC_BAT_ADDTEAFAIL://加入失败
		case AllianceBattleMsgType.GC_BAT_ADDTYPEERROR://加入类型错误
		case AllianceBattleMsgType.GC_BAT_CAPCANTEXIT://副团长不能自己退
		case AllianceBattleMsgType.GC_BAT_KICKMEM://踢出失败
		case AllianceBattleMsgType.GC_BAT_MEMNOTTEAM://自己已加入
		case AllianceBattleMsgType.GC_BAT_NOTCAP://不是指挥官
		case AllianceBattleMsgType.GC_BAT_NOTOPER://不是操作员
		case AllianceBattleMsgType.GC_BAT_INTEAM://在团中
		case AllianceBattleMsgType.GC_BAT_NOTTARGET://不是可调换的目标
		case AllianceBattleMsgType.GC_BAT_TARGETNOTTEAM://目标不是团
		case AllianceBattleMsgType.GC_BAT_STARNOTALL://整个团未全使用
		case AllianceBattleMsgType.GC_BAT_SELECTSTARFULL://星级已经用完
		case AllianceBattleMsgType.GC_BAT_NOTOPEN:
		case AllianceBattleMsgType.GC_BAT_CAPOPRE://团报名截止
		case AllianceBattleMsgType.GC_BAT_STARINATT://战斗中不能分配星
		case AllianceBattleMsgType.GC_BAT_CANTSELFSTAR://不能自己分配星
		case AllianceBattleMsgType.GC_BAT_OCCUPY://对方已经占领
		case AllianceBattleMsgType.GC_BAT_NOTATTTEAM://不是攻击方
		case AllianceBattleMsgType.GC_BAT_NOTVIDEO://录像保存已过期
		case AllianceBattleMsgType.GC_ALLUPDATESHIP_FAIL://更新星级数据错误
        case AllianceBattleMsgType.GC_ALLBATBASERES_FAIL://对方基地战斗结果未刷新
			break;
		// Unknown types read nothing after the type byte, leaving the rest of the buffer unread.
		default:
			break;
		}
	}
}
