/*
 * Defines the messages exchanged with the server for the alliance battle feature. Each type fills
 * its fields from the Session's receive buffer with PopRecvBuffer, and a few types also write to
 * the send buffer with PushSendBuffer; nested types are read in sequence, so the order of Read
 * calls must match the byte layout on the wire exactly. List messages read a byte count and then
 * parse every entry so the stream stays aligned, but they keep only as many entries as their fixed
 * array holds. The checksum helpers add field values into a uint. CGAllianceBattleMsg is the
 * outgoing request: it writes a type byte and then the payload chosen for that type.
 */
using System.Collections.Generic;

//军团联赛数据，名字，GUID，等级
public class ALNTeamBaseData
{
    /// <summary>
    /// Every constructor here calls Clear, which allocates the nested objects that Read later fills
    /// in place, so Read needs a constructed instance.
    /// </summary>
    public ALNTeamBaseData()
    {
        Clear();
    }
    public void Clear()
    {
        m_szName = string.Empty;
        m_uGUID = 0;
        m_uLevel = 0;
    }
    /// <summary>
    /// Adds the UTF-16 code of each character into an unsigned sum, so "AB" gives 65 + 66 = 131,
    /// and an empty name gives 0. Reordering the characters does not change the result.
    /// </summary>
    public uint GetNameCRC()
    {
        uint crc = 0;
        char[] nameBuffer = m_szName.ToCharArray();
        for (int i = 0; i < nameBuffer.Length; i++)
        {
            crc += nameBuffer[i];
        }
        return crc;
    }
    /// <summary>
    /// Adds the GUID, the level and the name sum. For example, GUID 1000, level 5 and name "AB"
    /// give 1000 + 5 + 131 = 1136. In C#'s default unchecked context, an overflowing sum wraps
    /// modulo 2^32 instead of throwing.
    /// </summary>
    public uint GetCRC()
    {
        return m_uGUID + m_uLevel + GetNameCRC();
    }
    /// <summary>
    /// The wire order is GUID, then level, then name, which differs from the order of the field
    /// declarations.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uGUID);
        s.PopRecvBuffer(out m_uLevel);
        s.PopRecvBuffer(out m_szName);
    }
    public string m_szName;
    public uint m_uGUID;
    /// <summary>
    /// Stored as a byte, so its share of GetCRC is at most 255.
    /// </summary>
    public byte m_uLevel;
}
public class ALNEnemyData        //军团ID
{
    public ALNEnemyData()
    {
        Clear();
    }
    public void Clear()
    {
        m_uAllianceID = 0;
        m_uCaptainGUID = 0;
        m_uWin = 0;
    }
    /// <summary>
    /// Reads three values in sequence: the alliance ID, the captain GUID, and then a one-byte win
    /// value.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uAllianceID);
        s.PopRecvBuffer(out m_uCaptainGUID);
        s.PopRecvBuffer(out m_uWin);
    }
    public uint m_uAllianceID;
    public uint m_uCaptainGUID;
    public byte m_uWin;
}
public class ALNTeamMateData
{
    public ALNTeamMateData()
    {
        Clear();
    }
    public void Clear()
    {
        // Builds fresh nested objects, so Clear also discards any data an earlier Read placed in
        // them.
        m_ALNTeamBaseData = new ALNTeamBaseData();
        m_ShipMemory = new AlnShipMemory();
        // 255 is the starting position until Read supplies one. In ALNAllTeamData.GetTeamCRC this
        // value multiplies the GUID, so an unread position still adds to the sum.
        m_uPos = 255;
        m_uIsAttReward = 0;
        m_uIsDefReward = 0;
        m_uAttCount = 0;
        m_uPoint = 0;
    }
    /// <summary>
    /// The order is base data, ship memory, position, attack count and then point. The two reward
    /// flags are not on the wire, so they keep the values set by Clear or by the caller.
    /// </summary>
    public void Read(Session s)
    {
        m_ALNTeamBaseData.Read(s);
        m_ShipMemory.Read(s);
        s.PopRecvBuffer(out m_uPos);
        s.PopRecvBuffer(out m_uAttCount);
        s.PopRecvBuffer(out m_uPoint);
    }
    public ALNTeamBaseData m_ALNTeamBaseData;
    public AlnShipMemory m_ShipMemory;
    public byte m_uPos;
    public byte m_uIsAttReward;
    public byte m_uIsDefReward;
    public byte m_uAttCount;
    public byte m_uPoint;
}
//军团队伍数据,类型，队伍数量，指挥官基础数据
public class ALNTeamData
{
    public ALNTeamData()
    {
        Clear();
    }
    public void Clear()
    {
        m_ALNTeamBaseData = new ALNTeamBaseData();
        m_uType = 0;
        m_uTeamCount = 0;
    }
    /// <summary>
    /// The layout is type, team count and then the commander's base data, which is the reverse of
    /// how the fields are declared.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uType);
        s.PopRecvBuffer(out m_uTeamCount);
        m_ALNTeamBaseData.Read(s);
    }
    public ALNTeamBaseData m_ALNTeamBaseData;
    public byte m_uType;    //0代表敌方指挥官, 1代表我方指挥官
    public byte m_uTeamCount;   //队伍数量
}
//大战数据, 生存星编号，生存队数
public class ALNBattleData
{
    public ALNBattleData()
    {
        Clear();
    }
    public void Clear()
    {
        // -1 is the value before Read, unlike the zero used for the count.
        m_nStarID = -1;
        m_uCount = 0;
    }
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_nStarID);
        s.PopRecvBuffer(out m_uCount);
    }
    public int m_nStarID;
    public byte m_uCount;
}
//军团所有队伍
public class ALNAllTeamData
{
    public ALNAllTeamData()
    {
        Clear();
    }
    public void Clear()
    {
        // The five slots start as null, and Read fills only the first count of them; the code that
        // reads this array, such as GetTeamCRC, checks each slot for null.
        m_ALNTeamMateData = new ALNTeamMateData[5];
        m_CommanderArchive = new CommanderArchive();
        m_uCaptainGUID = 0;
        m_uInAllType = 255;
        m_uVipLv   = 0;
        m_uBattleEff = 0;
    }
    /// <summary>
    /// The layout is captain GUID, a count byte, the team-mate entries, the commander archive, the
    /// alliance role, the battle efficiency (uint) and then the VIP level.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uCaptainGUID);
        byte count = 0;
        s.PopRecvBuffer(out count);
        // Each entry is parsed even when it will not be stored, because skipping it would leave
        // the rest of the message misaligned. With count 7, all seven are read, indexes 0 to 4 are
        // kept, and 5 and 6 are dropped. Slots at index count and above are not reset here, so an
        // instance read a second time can keep older entries in those slots.
        for (int i = 0; i < count; ++i)
        {
            ALNTeamMateData data = new ALNTeamMateData();
            data.Read(s);
            if (i < m_ALNTeamMateData.Length)
            {
                m_ALNTeamMateData[i] = data;
            }
        }
        m_CommanderArchive.Read(s);
        s.PopRecvBuffer(out m_uInAllType);
        s.PopRecvBuffer(out m_uBattleEff);
        s.PopRecvBuffer(out m_uVipLv);
    }
    /// <summary>
    /// For each slot that is not null, adds GUID times position plus every element of the
    /// ship-memory skill array. Then it adds the captain GUID, battle efficiency and VIP level. For
    /// example, one mate with GUID 10, position 2 and skills {3, 4} gives 20 + 7 = 27; adding
    /// captain 100, efficiency 50 and VIP 3 gives 180. Empty slots add nothing.
    /// </summary>
    public uint GetTeamCRC()
    {
        uint crc = 0;
        for (int i = 0; i < m_ALNTeamMateData.Length; ++i )
        {
            if (null == m_ALNTeamMateData[i]) continue;
            crc += m_ALNTeamMateData[i].m_ALNTeamBaseData.m_uGUID * m_ALNTeamMateData[i].m_uPos;
            for (int j = 0; j < m_ALNTeamMateData[i].m_ShipMemory.m_ShipMemory.m_Skill.Length; ++j)
            {
                crc += m_ALNTeamMateData[i].m_ShipMemory.m_ShipMemory.m_Skill[j];
            }
        }
        crc += m_uCaptainGUID;
        crc += m_uBattleEff;
        crc += m_uVipLv;
        return crc;
    }
    public ALNTeamMateData[] m_ALNTeamMateData;
    public CommanderArchive m_CommanderArchive;
    public uint m_uCaptainGUID;
    public byte m_uVipLv;
    public byte m_uInAllType;  //军团身份
    public uint m_uBattleEff;
}
public class AllianceBatTeamData
{
    public AllianceBatTeamData()
    {
        Clear();
    }
    public void Clear()
    {
        // There are eighteen slots for team groups, and they start as null.
        m_ALNAllTeamData = new ALNAllTeamData[18];
        m_uAllianceID = 0;
        m_uFlag = 0;
        m_nStarID = -1;
        m_uOccupy = 0;
        m_uNPC = 0;
        m_uBatType = 0;
        m_uBatSucc = 0;
        m_uOccupyAllID = 0;
        m_uCalFlag = 0;
    }
    /// <summary>
    /// Only the alliance ID, the team-group list and the star ID come from the wire. The flag,
    /// occupy, NPC, battle-type, success and calculation fields keep their Clear values unless the
    /// caller sets them.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uAllianceID);
        byte count = 0;
        s.PopRecvBuffer(out count);
        // Every group is parsed to keep the stream aligned, and only the first 18 are stored.
        // Unlike AllianceAllCaptainMsg, no count field is kept or clamped here.
        for (int i = 0; i < count; ++i)
        {
            ALNAllTeamData data = new ALNAllTeamData();
            data.Read(s);
            if (i < m_ALNAllTeamData.Length)
            {
                m_ALNAllTeamData[i] = data;
            }
        }
        s.PopRecvBuffer(out m_nStarID);
    }
    public ALNAllTeamData[] m_ALNAllTeamData;
    public uint m_uAllianceID; //军团ID
    public int m_nStarID;
    public byte m_uFlag;    //1代表驻兵队伍
    public byte m_uCalFlag;//大战计算标识
    public byte m_uOccupy;//驻兵标识，1可以驻兵，0不可以
    public byte m_uNPC;//发送NPC标识
    public byte m_uBatType;//发送类型
    public byte m_uBatSucc; //大战胜负标识
    public uint m_uOccupyAllID; //驻兵军团ID
   
}
public class AlnBatVideoBaseData
{
    public AlnBatVideoBaseData()
    {
        Clear();
    }
    public void Clear()
    {
        m_szAttAllName = string.Empty;
        m_szDefAllName = string.Empty;
        m_szAttCapName = string.Empty;
        m_szDefCapName = string.Empty;
        m_uGUID = 0;
        m_uWin = 0;
        m_nStarID = 0;
        m_uSelfAtt = 0;
    }

    /// <summary>
    /// Reads the four name strings first, then the GUID, the win byte, the star ID (int) and the
    /// self-attack byte.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_szAttAllName);
        s.PopRecvBuffer(out m_szDefAllName);
        s.PopRecvBuffer(out m_szAttCapName);
        s.PopRecvBuffer(out m_szDefCapName);
        s.PopRecvBuffer(out m_uGUID);
        s.PopRecvBuffer(out m_uWin);
        s.PopRecvBuffer(out m_nStarID);
        s.PopRecvBuffer(out m_uSelfAtt);
    }
    /// <summary>
    /// Assigns all eight fields onto an existing target instead of creating a new object. The
    /// string fields end up referring to the same string instances.
    /// </summary>
    public void CopyTo(AlnBatVideoBaseData target)
    {
        target.m_szAttAllName = m_szAttAllName;
        target.m_szDefAllName = m_szDefAllName;
        target.m_szAttCapName = m_szAttCapName;
        target.m_szDefCapName = m_szDefCapName;
        target.m_uGUID = m_uGUID;
        target.m_uWin = m_uWin;
        target.m_nStarID = m_nStarID;
        target.m_uSelfAtt = m_uSelfAtt;
    }
    public string m_szAttAllName;
    public string m_szDefAllName;
    public string m_szAttCapName;
    public string m_szDefCapName;
    public uint m_uGUID;
    public byte m_uWin;
    public int m_nStarID;
    public byte m_uSelfAtt;
}
public class AlnBatVideo
{
    public AlnBatVideo()
    {
        Clear();
    }
    public void Clear()
    {
        m_BaseData = new AlnBatVideoBaseData();
        m_AttTeamData = new ALNTeamMateData[5];
        m_DefTeamData = new ALNTeamMateData[5];
        m_uRandSeed = 0;
    }
    /// <summary>
    /// The random seed comes first, then the base data, then two lists each preceded by its own
    /// count byte: attackers, then defenders.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uRandSeed);
        m_BaseData.Read(s);
        byte count = 0;
        s.PopRecvBuffer(out count);
        // Each side holds at most five team mates, but every entry is parsed so that the defender
        // count that follows is read from the right place.
        for (int i = 0; i < count; ++i)
        {
            ALNTeamMateData data = new ALNTeamMateData();
            data.Read(s);
            if (i < m_AttTeamData.Length)
            {
                m_AttTeamData[i] = data;
            }
        }
        // The count variable is reused and overwritten with the defender list's count.
        s.PopRecvBuffer(out count);
        for (int i = 0; i < count; ++i)
        {
            ALNTeamMateData data = new ALNTeamMateData();
            data.Read(s);
            if (i < m_DefTeamData.Length)
            {
                m_DefTeamData[i] = data;
            }
        }
    }
    public AlnBatVideoBaseData m_BaseData;
    public ALNTeamMateData[]   m_AttTeamData;
    public ALNTeamMateData[]   m_DefTeamData;
    public uint m_uRandSeed;
}
public class AllianceBatCRCMsg
{
    public AllianceBatCRCMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_uCRC = 0;
    }

    /// <summary>
    /// Read and Write each handle the same single uint, so a value written and read back keeps its
    /// layout.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uCRC);
    }
    public void Write(Session s)
    {
        s.PushSendBuffer(m_uCRC);
    }
    public uint m_uCRC;
}
public class AllCaptainBaseDataMsg
{
    public AllCaptainBaseDataMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_uMemCount = 0;
        m_CommHeadID = 0;
        m_uBattleEff = 0;
        m_BaseData = new ALNTeamBaseData();
    }
    /// <summary>
    /// Reads the member count, the commander head ID, the battle efficiency and then the base data.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uMemCount);
        s.PopRecvBuffer(out m_CommHeadID);
        s.PopRecvBuffer(out m_uBattleEff);
        m_BaseData.Read(s);
    }
    /// <summary>
    /// Hands off to ALNTeamBaseData.GetCRC, so only the GUID, the level and the name affect the
    /// result; the member count and efficiency do not.
    /// </summary>
    public uint GetCaptainCRC()
    {
        return m_BaseData.GetCRC();
    }
    public uint GetTeamCount()
    {
        return m_uMemCount;
    }
    /// <summary>
    /// Returns the commander head ID read from the wire.
    /// </summary>
    public uint GetCommanderTabID()
    {
        return m_CommHeadID;
    }
    public byte m_uMemCount;
    public uint m_CommHeadID;
    public uint m_uBattleEff;
    public ALNTeamBaseData m_BaseData;
}
public class AllianceAllCaptainMsg
{
    public AllianceAllCaptainMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_AllCaptainBaseDataMsg = new AllCaptainBaseDataMsg[18];
        m_uCount = 0;
        m_nAttStarID = -1;
        // -1 is the starting value, and the field is a signed byte so that it can hold -1.
        m_nInIndex = -1;
        m_uBatType = 0;
        m_uCanReward = 0;
    }
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uCount);
        // The loop runs to the full received count so that every entry is consumed.
        for (int i = 0; i < m_uCount; ++i )
        {
            AllCaptainBaseDataMsg data = new AllCaptainBaseDataMsg();
            data.Read(s);
            if (i < m_AllCaptainBaseDataMsg.Length)
            {
                m_AllCaptainBaseDataMsg[i] = data;
            }
        }
        // Clamping happens only after the loop, because the loop needs the real count to consume
        // the bytes. Code that later loops up to m_uCount stays within the 18 slots. For example,
        // a count of 20 parses 20 entries, stores 18 and leaves m_uCount at 18.
        if (m_uCount > m_AllCaptainBaseDataMsg.Length)
        {
            m_uCount = (byte)m_AllCaptainBaseDataMsg.Length;
        }
        s.PopRecvBuffer(out m_nAttStarID);
        s.PopRecvBuffer(out m_nInIndex);
        s.PopRecvBuffer(out m_uBatType);
        s.PopRecvBuffer(out m_uCanReward);
    }
    public AllCaptainBaseDataMsg[] m_AllCaptainBaseDataMsg;
    public byte m_uCount;
    public int m_nAttStarID;
    public sbyte m_nInIndex;
    public byte m_uBatType;
    public byte m_uCanReward;
}
public class AlnBatTeamMsg
{
    public AlnBatTeamMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_uTeamGUID = 0;
        m_AllianceBatCRCMsg = new AllianceBatCRCMsg();
    }
    /// <summary>
    /// Write sends the team GUID and then the CRC, in the same order that Read expects.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uTeamGUID);
        m_AllianceBatCRCMsg.Read(s);
    }
    public void Write(Session s)
    {
        s.PushSendBuffer(m_uTeamGUID);
        m_AllianceBatCRCMsg.Write(s);
    }
    public uint m_uTeamGUID;
    public AllianceBatCRCMsg m_AllianceBatCRCMsg;
}
/// <summary>
/// Always carries exactly five GUIDs with no count prefix, so both sides must agree on that length.
/// </summary>
public class AlnBatShipPosMsg
{
    public AlnBatShipPosMsg()
    {
        Clear();
    }
    public void Clear()
    {
        // Read fills this array in place, so it has to be allocated before Read is called.
        m_uGUID = new uint[5];
    }

    public void Read(Session s)
    {
        for (int i = 0;i < 5;++i)
        {
            s.PopRecvBuffer(out m_uGUID[i]);
        }
    }
    public void Write(Session s)
    {
        for (int i = 0; i < 5; ++i)
        {
            s.PushSendBuffer(m_uGUID[i]);
        }
    }
    public uint [] m_uGUID;
}
public class AlnBatStarMsg
{
    public AlnBatStarMsg()
    {
        Clear();
    }
    public void Clear()
    {
        // A one-element array; Read fills element 0 in place.
        m_nStarID = new int[1];   
    }
    public void Read(Session s)
    {
        for (int i = 0; i < 1; ++i)
        {
            s.PopRecvBuffer(out m_nStarID[i]);
        }
    }
    public int[] m_nStarID;
}
public class AlnBatAskBaseVideoMsg
{
    public AlnBatAskBaseVideoMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_uAttOrDef = 0;
        m_uIndex = 0;
    }

    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uAttOrDef);
        s.PopRecvBuffer(out m_uIndex);
    }
    /// <summary>
    /// Writes the fields in the same order Read reads them: the attack/defence selector and then
    /// the index.
    /// </summary>
    public void Write(Session s)
    {
        s.PushSendBuffer(m_uAttOrDef);
        s.PushSendBuffer(m_uIndex);
    }
   
    public byte m_uAttOrDef;
    public byte m_uIndex;
}
public class AlnBatAskVideoData
{
    public AlnBatAskVideoData()
    {
        Clear();
    }
    public void Clear()
    {
        m_uAttOrDef = 0;
        m_uCount = 0;
    }
    /// <summary>
    /// Write and Read use the same order, selector byte first and then the count.
    /// </summary>
    public void Write(Session s)
    {
        s.PushSendBuffer(m_uAttOrDef);
        s.PushSendBuffer(m_uCount);
    }
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uAttOrDef);
        s.PopRecvBuffer(out m_uCount);
    }
    public byte m_uAttOrDef;
    public byte m_uCount;
}
public class AlnBatBaseVideoMsg
{
    public AlnBatBaseVideoMsg()
    {
        Clear();
    }
    public void  Clear()
    {
        m_uCount = 0;
        m_uVideoCount = 0;
        m_AlnBatAskBaseVideoMsg = new AlnBatAskBaseVideoMsg();
        m_AlnBatVideoBaseData = new AlnBatVideoBaseData[10];
    }

    /// <summary>
    /// The request fields are echoed first, then the count and its entries, then the total video
    /// count as a separate byte.
    /// </summary>
    public void Read(Session s)
    {
        m_AlnBatAskBaseVideoMsg.Read(s);
        s.PopRecvBuffer(out m_uCount);
        for (int i = 0; i < m_uCount; ++i )
        {
            AlnBatVideoBaseData data = new AlnBatVideoBaseData();
            data.Read(s);
            if (i < m_AlnBatVideoBaseData.Length)
            {
                m_AlnBatVideoBaseData[i] = data;
            }
        }
        // After parsing all entries, the count is clamped to the 10 slots, so the count 12 keeps
        // 10 entries and m_uCount becomes 10.
        if (m_uCount > m_AlnBatVideoBaseData.Length)
        {
            m_uCount = (byte)m_AlnBatVideoBaseData.Length;
        }
        s.PopRecvBuffer(out m_uVideoCount);
    }
    public AlnBatVideoBaseData[] m_AlnBatVideoBaseData;
    public AlnBatAskBaseVideoMsg m_AlnBatAskBaseVideoMsg;
    public byte m_uCount;
    public byte m_uVideoCount;
}
public class AlnBatVideoDataMsg
{
    public AlnBatVideoDataMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_AlnBatVideo = new AlnBatVideo();
        m_AlnBatAskVideoData = new AlnBatAskVideoData();
    }
    /// <summary>
    /// The video payload comes first and the echoed request after it, so changing this order would
    /// misread both parts.
    /// </summary>
    public void Read(Session s)
    {
        m_AlnBatVideo.Read(s);
        m_AlnBatAskVideoData.Read(s);
    }
    public AlnBatVideo m_AlnBatVideo;
    public AlnBatAskVideoData m_AlnBatAskVideoData;
}
public class AlnBatAllBaseMsg
{
    public AlnBatAllBaseMsg( )
    {
        Clear( );
    }
    public void Clear()
    {
        m_szDefAllName            = string.Empty;
        m_uIsAtt                  = 0;
        m_LeaderName              = new GameNameMsg();
        m_uDefAllLevel            = 0;
        m_uDefBatEff               = 0;
        m_uIsCaptain              = 0;
        m_uIsHaveTeam             = 0;
        m_uTeamCount              = 0;
        m_uAllLv                  = 0;
        m_uAttStarID              = -1;
    }

    /// <summary>
    /// Reads the defending alliance name, the attack flag, the leader name through GameNameMsg, the
    /// defending level and efficiency, the captain and has-team flags, the team count, the alliance
    /// level and the attack star ID, in that order.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_szDefAllName);
        s.PopRecvBuffer(out m_uIsAtt);
        m_LeaderName.Read(s);
        s.PopRecvBuffer(out m_uDefAllLevel);
        s.PopRecvBuffer(out m_uDefBatEff);
        s.PopRecvBuffer(out m_uIsCaptain);
        s.PopRecvBuffer(out m_uIsHaveTeam);
        s.PopRecvBuffer(out m_uTeamCount);
        s.PopRecvBuffer(out m_uAllLv);
        s.PopRecvBuffer(out m_uAttStarID);
    }
    public string m_szDefAllName;
    public byte   m_uIsAtt;
    public GameNameMsg m_LeaderName;
    public byte   m_uDefAllLevel;
    public uint   m_uDefBatEff;
    public byte   m_uIsCaptain;
    public byte   m_uIsHaveTeam;
    public byte   m_uTeamCount;
    public byte   m_uAllLv;
    public int    m_uAttStarID;

}
public class AlnBatBaseResMsg
{
    public AlnBatBaseResMsg()
    {
        Clear();
    }
    public void Clear()
    {
        // Holds a single star ID that starts at -1.
        m_nStarID = new int[1];
        for (int i = 0; i < 1; ++i )
        {
            m_nStarID[i] = -1;
        }
        m_nRes = 0;
        m_uCanReward     = 0;
        m_AlnBatNaemMsg  = new GameNameMsg();
    }
    /// <summary>
    /// The layout is star ID, result byte, name and then the reward flag.
    /// </summary>
    public void Read(Session s)
    {
        for (int i = 0; i < 1; ++i )
        {
            s.PopRecvBuffer(out m_nStarID[i]);
        }
        s.PopRecvBuffer(out m_nRes);
        m_AlnBatNaemMsg.Read(s);
        s.PopRecvBuffer(out m_uCanReward);
    }
    public int[] m_nStarID;
    public byte m_nRes;
    public byte m_uCanReward;
    public GameNameMsg m_AlnBatNaemMsg;
};
public class AlnBatBaseRank
{
    public AlnBatBaseRank()
    {
        Clear();
    }
    public void Clear()
    {
        m_uPoint = 0;
        m_CaptainName = new GameNameMsg();
    }
    /// <summary>
    /// The name comes before the point on the wire, even though the fields are declared in the
    /// opposite order.
    /// </summary>
    public void Read(Session s)
    {
        m_CaptainName.Read(s);
        s.PopRecvBuffer(out m_uPoint);
    }
    public GameNameMsg m_CaptainName;
    public byte m_uPoint;
}
public class AlnBatBaseRankMsg
{
    public AlnBatBaseRankMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_uCount = 0;
        // 255 is the starting value of the player's index until Read overwrites it.
        m_uInIndex = 255;
        m_AlnBatBaseRank = new AlnBatBaseRank[18];
        m_nRes = 0;
    }
    /// <summary>
    /// The result byte comes before the count, and the player's own index comes after the list.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_nRes);
        s.PopRecvBuffer(out m_uCount);
        for (int i = 0; i < m_uCount; ++i)
        {
            AlnBatBaseRank data = new AlnBatBaseRank();
            data.Read(s);
            if (i < m_AlnBatBaseRank.Length)
            {
                m_AlnBatBaseRank[i] = data;
            }
        }
        // The count is clamped to the 18 slots only after every entry has been consumed, so the
        // index read after the list comes from the right place.
        if (m_uCount > m_AlnBatBaseRank.Length)
        {
            m_uCount = (byte)m_AlnBatBaseRank.Length;
        }
        s.PopRecvBuffer(out m_uInIndex);
    }
    public byte m_uCount;
    public byte m_uInIndex;
    public AlnBatBaseRank[] m_AlnBatBaseRank;
    public byte m_nRes;
}
public class AlnBatEnemy
{
    public AlnBatEnemy()
    {
        Clear();
    }
    public void Clear()
    {
        m_ALNAllTeamData = new ALNAllTeamData();
        m_EnemyAllName = new GameNameMsg();
        m_uDie = 0;
    }
    /// <summary>
    /// Reads the die flag first, then the whole team set through ALNAllTeamData.Read, then the
    /// enemy alliance name.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uDie);
        m_ALNAllTeamData.Read(s);
        m_EnemyAllName.Read(s);
    }
    public ALNAllTeamData m_ALNAllTeamData;
    public GameNameMsg m_EnemyAllName;
    public byte m_uDie;
}
public class AlnBatEnemyTeamDataMsg
{
    public AlnBatEnemyTeamDataMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_uCount = 0;
        // There are six enemy slots, and entries beyond the sixth are parsed but dropped.
        m_AlnBatEnemy = new AlnBatEnemy[6];
    }
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uCount);
        for (int i = 0; i < m_uCount; ++i )
        {
            AlnBatEnemy data = new AlnBatEnemy();
            data.Read(s);
            if (i < m_AlnBatEnemy.Length)
            {
                m_AlnBatEnemy[i] = data;
            }
        }
        // After the loop, m_uCount reflects only the entries stored: 8 received gives 6.
        if (m_uCount > m_AlnBatEnemy.Length)
        {
            m_uCount = (byte)m_AlnBatEnemy.Length;
        }
    }
    public byte m_uCount;
    public AlnBatEnemy[] m_AlnBatEnemy;
}
public class AlnBatEnemyTeamCRCMsg
{
    public AlnBatEnemyTeamCRCMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_nAttStarID = -1;
        m_uCRC = 0;
    }
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_nAttStarID);
        s.PopRecvBuffer(out m_uCRC);
    }
    /// <summary>
    /// Write uses the same order as Read: the star ID and then the CRC.
    /// </summary>
    public void Write(Session s)
    {
        s.PushSendBuffer(m_nAttStarID);
        s.PushSendBuffer(m_uCRC);
    }
    public int m_nAttStarID;
    public uint m_uCRC;
}
public class AlnBatPoint
{
    public AlnBatPoint()
    {
        Clear();
    }
    public void Clear()
    {
        m_Naem = new GameNameMsg();
        m_LeaderNaem = new GameNameMsg();
        m_uPoint = 0;
        m_uAllianceID = 0;
        m_uBatEff = 0;
    }
    /// <summary>
    /// Only the point (ushort) and the two names come from the wire. The alliance ID and efficiency
    /// stay at their Clear values unless they are set elsewhere.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_uPoint);
        m_Naem.Read(s);
        m_LeaderNaem.Read(s);
    }
    public GameNameMsg m_Naem;
    public GameNameMsg m_LeaderNaem;
    public ushort  m_uPoint;
    public uint    m_uAllianceID;
    public uint    m_uBatEff;
}
public class AlnBatPointRankMsg
{
    public AlnBatPointRankMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_uCount = 0;
        m_AlnBatPoint = new AlnBatPoint[10];
        // Stays null until the first Read, so code that reads it before a message arrives has to
        // expect null.
        m_SelfAlnBatPoint = null;
        m_nStarID = -1;
    }
    public void Read(Session s)
    {
        // The ranked list comes first with at most 10 stored, then the player's own entry, and
        // then the star ID.
        s.PopRecvBuffer(out m_uCount);
        for (int i = 0; i < m_uCount; ++i)
        {
            AlnBatPoint data = new AlnBatPoint();
            data.Read(s);
            if (i < m_AlnBatPoint.Length)
            {
                m_AlnBatPoint[i] = data;
            }
        }
        if (m_uCount > m_AlnBatPoint.Length)
        {
            m_uCount = (byte)m_AlnBatPoint.Length;
        }
        // A new object is created on every Read instead of being reused, so references to the
        // previous self entry are not changed.
        m_SelfAlnBatPoint = new AlnBatPoint();
        m_SelfAlnBatPoint.Read(s);
        s.PopRecvBuffer(out m_nStarID);
    }
    public byte m_uCount;
    public AlnBatPoint[] m_AlnBatPoint;
    public AlnBatPoint m_SelfAlnBatPoint;
    public int m_nStarID;
    
}
public class GameNameMsg
{
    public GameNameMsg()
    {
        Clear();
    }
    public void Clear()
    {
        m_szName = string.Empty;
    }
    /// <summary>
    /// Wraps one string read straight from the receive buffer.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_szName);
    }
    public string m_szName;
}
public class AlnBatPveData
{
    public AlnBatPveData()
    {
        m_Name = new GameNameMsg();
        m_Point = 0;
    }
    /// <summary>
    /// The point byte is read before the name.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_Point);
        m_Name.Read(s);
    }
    public GameNameMsg m_Name;
    public byte m_Point;
}
public class AlnBatPveDataAll
{
    public AlnBatPveDataAll()
    {
        m_AlnBatPveData = new List<AlnBatPveData>();
        m_Count = 0;
        m_IsData = 0;
    }
    /// <summary>
    /// The count and the has-data flag both come before the entries. This list has no fixed
    /// capacity: every entry received is kept.
    /// </summary>
    public void Read(Session s)
    {
        s.PopRecvBuffer(out m_Count);
        s.PopRecvBuffer(out m_IsData);
        // Clearing first means a repeated Read replaces the earlier entries instead of adding to
        // them.
        m_AlnBatPveData.Clear();
        // The byte loop variable cannot overflow, because it stops when it reaches m_Count, which
        // is at most 255.
        for (byte i = 0; i < m_Count; ++i)
        {
            AlnBatPveData data = new AlnBatPveData();
            data.Read(s);
            m_AlnBatPveData.Add(data);
        }
    }
    public List<AlnBatPveData> m_AlnBatPveData;
    public byte m_Count;
    public byte m_IsData;
}
public class CGAllianceBattleMsg
{
    public CGAllianceBattleMsg()
    {
        Clear();
    }
    public void Clear( )
    {
        m_Type  = 0;
        m_AllianceBatCRCMsg = new AllianceBatCRCMsg();
        m_AlnBatTeamMsg       = new AlnBatTeamMsg();
        m_AlnBatShipPosMsg  = new AlnBatShipPosMsg();
        m_uGUID             = 0;
        m_uAttStarID        = -1;
        m_AlnBatAskBaseVideoMsg = new AlnBatAskBaseVideoMsg();
        m_AlnBatAskVideoData = new AlnBatAskVideoData();
        m_AlnBatEnemyTeamCRCMsg = new AlnBatEnemyTeamCRCMsg();
    }

    /// <summary>
    /// The caller sets m_Type and fills the matching field before calling Write. The type byte is
    /// always sent first, followed only by the payload for that type. For example, CG_ALLTEAM_KICK
    /// sends the type byte and then m_uGUID.
    /// </summary>
    public void Write(Session s)
    {
        s.PushSendBuffer(m_Type);
        switch (m_Type)
        {
            // The captain-list request and the PVE request send the same single-uint CRC payload.
            case (byte)AllianceBattleMsgType.CG_ALLCAPTAINC_CRC:        //联赛队长列表
            case (byte)AllianceBattleMsgType.CG_ALL_PVEDATA:            //PVE
                {
                    m_AllianceBatCRCMsg.Write(s);
                }break;
            case (byte)AllianceBattleMsgType.CG_ALLTEAM_CRC:            //联赛队长CRC验证
                {
                    m_AlnBatTeamMsg.Write(s);
                }break;
            case (byte)AllianceBattleMsgType.CG_ALLTEAM_ADD:          //加入队伍
            case (byte)AllianceBattleMsgType.CG_ALLTEAM_KICK:         //把目标踢出队伍
                {
                    s.PushSendBuffer(m_uGUID);
                }break;
            case (byte)AllianceBattleMsgType.CG_ALLTEM_CHANGEPOS:     //换位置
                {
                    m_AlnBatShipPosMsg.Write(s);
                }break;
            case (byte)AllianceBattleMsgType.CG_ALLTEAM_ATTTEAM:           //获取攻打队伍
                {
                    m_AlnBatEnemyTeamCRCMsg.Write(s);
                }break;
            case (byte)AllianceBattleMsgType.CG_ALLSELECT_STAR:
            case (byte)AllianceBattleMsgType.CG_ALL_ALNBASEDATA: //根据星球获取军团主要信息
            case (byte)AllianceBattleMsgType.CG_ALL_ALNBASEDATAEX://根据星球获取军团主要信息 EX
                {
                    s.PushSendBuffer(m_uAttStarID);
                }break;
            // Exit, rank reward, update-ship, self-team and attack-point requests carry no
            // payload; the type byte alone is the request. Unknown types reach default and also
            // send only the type byte.
            case (byte)AllianceBattleMsgType.CG_ALLTEAM_EXIT:           //队长离开战场
                break;
            case (byte)AllianceBattleMsgType.CG_ALL_BASEVIDEO:          //获取历史战报基础数据
                {
                    m_AlnBatAskBaseVideoMsg.Write(s);
                }break;
            case (byte)AllianceBattleMsgType.CG_ALL_VIDEODATA:            //获取历史战报战报数据
                {
                    m_AlnBatAskVideoData.Write(s);
                }break;
            case (byte)AllianceBattleMsgType.CG_ALL_RANKREWARD:            //领取联赛排名奖励
                break;
            case (byte)AllianceBattleMsgType.CG_ALL_UPDATESHIP:            //点击相应星球更新视窗的卡牌信息
            case (byte)AllianceBattleMsgType.CG_ALL_SELFTEAM:              //获取己方城池的所有队伍数据
                break;
            case (byte)AllianceBattleMsgType.CG_ALL_BATPOINT:              //请求联赛攻击点
                break;
            // Only this request type sends m_PveSortIndex.
            case (byte)AllianceBattleMsgType.CG_ALL_PVESORT:               //PVE排名
                {
                    s.PushSendBuffer(m_PveSortIndex);
                }break;
            default:
                break;
        }
        return;
    }

    public byte m_Type;
    public AllianceBatCRCMsg m_AllianceBatCRCMsg;
    public AlnBatTeamMsg m_AlnBatTeamMsg;
    public AlnBatShipPosMsg m_AlnBatShipPosMsg;
    public uint m_uGUID;
    /// <summary>
    /// Despite the prefix, this is a signed int that starts at -1. It is sent for the
    /// star-selection and alliance-base-data requests.
    /// </summary>
    public int m_uAttStarID;
    public AlnBatAskBaseVideoMsg m_AlnBatAskBaseVideoMsg;
    public AlnBatAskVideoData m_AlnBatAskVideoData;
    public AlnBatEnemyTeamCRCMsg m_AlnBatEnemyTeamCRCMsg;
    
    public byte m_PveSortIndex;
}
