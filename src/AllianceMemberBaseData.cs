/*
 * Holds one alliance member's record: identity, level, points, role, timing and battle fields.
 * Read fills it from a network Session in a fixed field order. Set copies another instance, and
 * GetCRC with GetNameCRC reduces the record to an additive checksum. IsHaveNull tells whether the
 * alliance ID or GUID is still unset.
 */
using UnityEngine;

    public class AllianceMemberBaseData
    {
        public uint m_AllianceID;
        public uint m_uGUID;
        public string m_szName;
        public byte m_uLevel;
        public byte m_uType;
        public uint m_uPoint;
        public uint m_uAllPoint;
        public uint m_uAddTime;
        public byte m_uHeadID;
        public byte m_uDonType;
        public uint m_uCommanderTabID;
        public uint m_uLastUpdateTime;
        public byte m_uCRCFlag;
        public byte m_uBatFlag;
        /// <summary>
        /// Six battle result bytes; Clear, Read, Set and GetCRC all loop over exactly six entries.
        /// </summary>
        public byte[] m_uBatRet = new byte[6]{ 0, 0, 0, 0,0,0 };
        public byte m_uBatCount;
        public byte m_uAward;
        public byte m_uBatPlayerLv;

        public AllianceMemberBaseData()
        {
            Clear();
        }

        public void Clear()
        {
            m_AllianceID = 0;
            m_uGUID = 0;
            m_szName = string.Empty;
            m_uLevel = 0;
            m_uCommanderTabID = 0;
            m_uPoint = 0;
            // Member type resets to 255 rather than 0.
            m_uType = byte.MaxValue;
            m_uAddTime = 0;
            m_uDonType = 0;
            m_uAllPoint = 0;
            m_uCRCFlag = 0;
            m_uBatFlag = 0;
            for (int i = 0; i < 6; ++i )
            {
                m_uBatRet[i] = 0;
            }
            m_uBatCount = 0;
            m_uAward = 0;
            m_uBatPlayerLv = 0;
        }
        /// <summary>
        /// True when the alliance ID or GUID is 0, the values Clear leaves them at.
        /// </summary>
        public bool IsHaveNull()
        {

            if (m_AllianceID == 0 || m_uGUID == 0)
                return true;

            return false;

        }
        public void SetGUID(uint uID)
        {
            m_uGUID = uID;
        }

        public uint GetGUID()
        {
            return m_uGUID;
        }

        public void SetName(string szName)
        {
            m_szName = szName;
        }

        public string GetName()
        {
            return m_szName;
        }

        public void SetLevel(byte uLevel)
        {
            m_uLevel = uLevel;
        }

        public byte GetLevel()
        {
            return m_uLevel;
        }

        public void SetCommanderTabID(uint uTabID)
        {
            m_uCommanderTabID = uTabID;
        }

        public uint GetCommanderTabID()
        {
            return m_uCommanderTabID;
        }

        public void SetPoint(uint uPoint)
        {
            m_uPoint = uPoint;
        }

        public uint GetPoint()
        {
            return m_uPoint;
        }

        public void SetMemberType(byte uType)
        {
            m_uType = uType;
        }

        public byte GetMemberType()
        {
            return m_uType;
        }

        public void SetAllianceID(uint uID)
        {
            m_AllianceID = uID;
        }

        public uint GetAllianceID()
        {
            return m_AllianceID;
        }

        public void SetAddTime(uint uTime)
        {
            m_uAddTime = uTime;
        }

        public uint GetAddTime()
        {
            return m_uAddTime;
        }

        public void SetDonType(byte uType)
        {
            m_uDonType = uType;
        }

        public byte GetDonType()
        {
            return m_uDonType;
        }

        public void SetLastUpdateTime(uint uTime)
        {
            m_uLastUpdateTime = uTime;
        }

        public uint GetLastUpdateTime()
        {
            return m_uLastUpdateTime;
        }

        /// <summary>
        /// Sums the UTF-16 code units of the name, for example "AB" gives 65 + 66 = 131; reordered
        /// names give the same value.
        /// </summary>
        public uint GetNameCRC()
        {
            uint uNameCRC = 0;
            char[] tmp = m_szName.ToCharArray();
            for (int i = 0; i < tmp.Length; ++i)
            {
                uNameCRC += (uint)tmp[i];
            }

            return uNameCRC;
        }
        /// <summary>
        /// Adds to both the current and the total points; uint addition wraps past 4294967295.
        /// </summary>
        public void AddPoint(uint uValue)
        {
            m_uPoint += uValue;
            m_uAllPoint += uValue;
        }

        /// <summary>
        /// Pops fields in exactly this order, with the six battle bytes after the battle flag and
        /// the name last; any change must match the sender's layout.
        /// </summary>
        public void Read(Session s)
        {
            s.PopRecvBuffer(out m_uGUID);
            s.PopRecvBuffer(out m_uLevel);
            s.PopRecvBuffer(out m_uCommanderTabID);
            s.PopRecvBuffer(out m_uPoint);
            s.PopRecvBuffer(out m_uAllPoint);
            s.PopRecvBuffer(out m_uType);
            s.PopRecvBuffer(out m_AllianceID);
            s.PopRecvBuffer(out m_uAddTime);
            s.PopRecvBuffer(out m_uHeadID);
            s.PopRecvBuffer(out m_uDonType);
            s.PopRecvBuffer(out m_uLastUpdateTime);
            s.PopRecvBuffer(out m_uCRCFlag);
            s.PopRecvBuffer(out m_uBatFlag);
	        for ( int i = 0; i < 6; ++i)
	        {
		        s.PopRecvBuffer(out m_uBatRet[i]);
	        }
            s.PopRecvBuffer(out m_uBatCount);
            s.PopRecvBuffer(out m_uAward);
            s.PopRecvBuffer(out m_uBatPlayerLv);
            s.PopRecvBuffer(out m_szName);
        }

        public void Set(AllianceMemberBaseData rAllianceMemberBaseData)
        {
            this.SetGUID(rAllianceMemberBaseData.GetGUID());
            this.SetName(rAllianceMemberBaseData.GetName());
            this.SetLevel(rAllianceMemberBaseData.GetLevel());
            this.SetCommanderTabID(rAllianceMemberBaseData.GetCommanderTabID());
            this.SetPoint(rAllianceMemberBaseData.GetPoint());
            this.SetAllianceID(rAllianceMemberBaseData.GetAllianceID());
            this.SetMemberType(rAllianceMemberBaseData.GetMemberType());
            this.SetAddTime(rAllianceMemberBaseData.GetAddTime());
            this.SetDonType(rAllianceMemberBaseData.GetDonType());
            this.SetLastUpdateTime(rAllianceMemberBaseData.GetLastUpdateTime());
            m_uAllPoint = rAllianceMemberBaseData.m_uAllPoint;
            m_uCRCFlag = rAllianceMemberBaseData.m_uCRCFlag;
            m_uBatFlag = rAllianceMemberBaseData.m_uBatFlag;
            for (int i = 0; i < 6; ++i)
            {
                m_uBatRet[i] = rAllianceMemberBaseData.m_uBatRet[i];
            }
            m_uBatCount = rAllianceMemberBaseData.m_uBatCount;
            m_uAward = rAllianceMemberBaseData.m_uAward;
            m_uBatPlayerLv = rAllianceMemberBaseData.m_uBatPlayerLv;
        }

        /// <summary>
        /// Unsigned sum that wraps on overflow; m_uAllPoint, m_uAddTime and m_uHeadID are not
        /// included, so a change to them alone leaves the value the same.
        /// </summary>
        public uint GetCRC()
        {
            uint crc = m_AllianceID + m_uGUID + (uint)m_uLevel + (uint)m_uType + m_uPoint + (uint)m_uDonType + m_uCommanderTabID + m_uLastUpdateTime + (uint)m_uCRCFlag + GetNameCRC();
            crc += (uint)m_uBatFlag;
            crc += (uint)m_uBatCount;
            crc += (uint)m_uAward;
            crc += (uint)m_uBatPlayerLv;
            for (int i = 0; i < 6; ++i)
            {
                crc += (uint)m_uBatRet[i];
            }
            return crc;
        }
    }
