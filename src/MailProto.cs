using System.Collections.Generic;

public class MailStateDesc
{
    public eMailUpdateType mMailUpdateType;
    public eMailType mMailType;
    public uint mMailIndex;
}

public class MailMoney
{
    public CurrencyType mCurrencyType;
    public uint mCurrencyNum;

    /// <summary>
    /// A shallow field copy into an existing target. Both fields are value types.
    /// </summary>
    public void CopyTo(MailMoney money)
    {
        money.mCurrencyType = mCurrencyType;
        money.mCurrencyNum = mCurrencyNum;
    }
}

public class MailBase
{
    public string mTitle;
    public string mContent;

    public uint mMailTime;

    eMailState mMailState;

    public void SetMailState(eMailState state)
    {
        mMailState = state;
    }

    /// <summary>
    /// The byte is cast without a range check, so values outside the enum are stored as they are.
    /// </summary>
    public void SetMailState(byte state)
    {
        mMailState = (eMailState)state;
    }

    public eMailState GetMailState()
    {
        return mMailState;
    }

    public virtual eMailType GetMailType()
    {
        return eMailType.SysCommon;
    }

    /// <summary>
    /// Copies only the base fields. Subclass overloads call this first and then add their own
    /// fields.
    /// </summary>
    public void CopyTo(MailBase mail)
    {
        mail.mTitle = mTitle;
        mail.mContent = mContent;
        mail.mMailTime = mMailTime;

        mail.SetMailState(GetMailState());
    }

    public virtual bool HaveAttach()
    {
        return false;
    }
}

/// <summary>
/// Keyed by a ushort index in MailArchive, unlike the other mail kinds, which use uint.
/// </summary>
public class SystemCommonMail : MailBase
{
    public List<ItemArchive> mItems = new List<ItemArchive>();

    public List<ItemArchive> mEquips = new List<ItemArchive>();

    public List<MailMoney> mMoney = new List<MailMoney>();

    public uint mLapseTime;

    public ushort mMailMark;

    public override eMailType GetMailType()
    {
        return eMailType.SysCommon;
    }

    /// <summary>
    /// This is a deep copy. New lists and new elements are made, so the copy does not share
    /// attachments with the source.
    /// </summary>
    public void CopyTo(SystemCommonMail mail)
    {
        base.CopyTo(mail);
        
        mail.mItems = new List<ItemArchive>();
        foreach (ItemArchive item in mItems)
        {
            ItemArchive tempItem = new ItemArchive();
            item.CopyTo(tempItem);
            mail.mItems.Add(tempItem);
        }

        mail.mEquips = new List<ItemArchive>();
        foreach (ItemArchive equip in mEquips)
        {
            ItemArchive tempEquip = new ItemArchive();
            equip.CopyTo(tempEquip);
            mail.mEquips.Add(tempEquip);
        }

        mail.mMoney = new List<MailMoney>();
        foreach (var money in mMoney)
        {
            var tempMoney = new MailMoney();
            money.CopyTo(tempMoney);
            mail.mMoney.Add(tempMoney);
        }

        mail.mLapseTime = mLapseTime;
        mail.mMailMark = mMailMark;
    }

    public override bool HaveAttach()
    {
        if (mItems.Count > 0 || mEquips.Count > 0 || mMoney.Count > 0)
            return true;

        return false;
    }
}

public class PlayerSystemMail : MailBase
{
    public uint mMailIndex;

    public List<ItemArchive> mItems = new List<ItemArchive>();

    public List<ItemArchive> mEquips = new List<ItemArchive>();

    public List<MailMoney> mMoney = new List<MailMoney>();

    public override eMailType GetMailType()
    {
        return eMailType.SysPlayer;
    }

    /// <summary>
    /// This is also a deep copy, but it has no lapse time or mark. Those fields exist only on
    /// SystemCommonMail.
    /// </summary>
    public void CopyTo(PlayerSystemMail mail)
    {
        base.CopyTo(mail);
        mail.mMailIndex = mMailIndex;
        mail.mItems = new List<ItemArchive>();
        foreach (ItemArchive item in mItems)
        {
            ItemArchive tempItem = new ItemArchive();
            item.CopyTo(tempItem);
            mail.mItems.Add(tempItem);
        }

        mail.mEquips = new List<ItemArchive>();
        foreach (ItemArchive equip in mEquips)
        {
            ItemArchive tempEquip = new ItemArchive();
            equip.CopyTo(tempEquip);
            mail.mEquips.Add(tempEquip);
        }

        mail.mMoney = new List<MailMoney>();
        foreach (var money in mMoney)
        {
            var tempMoney = new MailMoney();
            money.CopyTo(tempMoney);
            mail.mMoney.Add(tempMoney);
        }
    }

    public override bool HaveAttach()
    {
        if (mItems.Count > 0 || mEquips.Count > 0 || mMoney.Count > 0)
            return true;

        return false;
    }
}

public class PlayerMail : MailBase
{
    public uint mMailIndex;
	
	public uint mSenderGUID;

	public string mSenderName = string.Empty;

    public override eMailType GetMailType()
    {
        return eMailType.Player;
    }

    public void CopyTo(PlayerMail mail)
    {
        base.CopyTo(mail);
        mail.mMailIndex = mMailIndex;
        mail.mSenderGUID = mSenderGUID;
        mail.mSenderName = mSenderName;
    }

    public override bool HaveAttach()
    {
        return false;
    }

    /// <summary>
    /// Two mails count as the same when their indexes match. No other field is compared.
    /// </summary>
    public bool IsHave(PlayerMail mail)
    {
        if (mail.mMailIndex == mMailIndex)
            return true;

        return false;
    }
}

public class MailArchive
{
    public Dictionary<ushort, SystemCommonMail> mSysCommonMail = new Dictionary<ushort, SystemCommonMail>();

    public Dictionary<uint, PlayerSystemMail> mSysPlayerMail = new Dictionary<uint, PlayerSystemMail>();

    public Dictionary<uint, PlayerMail> mPlayerMail = new Dictionary<uint, PlayerMail>();

    public int mNewPlayerMailCount;
    public int mNewSysMailCount;

    /// <summary>
    /// Resets the unread counters with the maps so that the counts cannot outlive the mail they
    /// count.
    /// </summary>
    public void Clear()
    {
        mSysCommonMail.Clear();
        mSysPlayerMail.Clear();
        mPlayerMail.Clear();
        mNewPlayerMailCount = 0;
        mNewSysMailCount = 0;
    }
    /// <summary>
    /// Merges copies into ar and overwrites entries that have the same key. Unread counters are
    /// only incremented, so re-attaching a mail that is already unread counts it twice.
    /// </summary>
    public void AttachTo(MailArchive ar)
    {
        if (ar.mSysCommonMail == null)
        {
            ar.mSysCommonMail = new Dictionary<ushort, SystemCommonMail>();
        }
        foreach (var sysCommonMail in mSysCommonMail)
        {
            var mail = new SystemCommonMail();
            sysCommonMail.Value.CopyTo(mail);
            if (ar.mSysCommonMail.ContainsKey(sysCommonMail.Key))
            {
                ar.mSysCommonMail[sysCommonMail.Key] = mail;
            }
            else
            {
                ar.mSysCommonMail.Add(sysCommonMail.Key, mail);
            }
            if (sysCommonMail.Value.GetMailState() == eMailState.UnRead)
            {
                // Both system mail kinds add to the same system unread counter.
                ar.mNewSysMailCount++;
            }
        }

        if (ar.mSysPlayerMail == null)
        {
            ar.mSysPlayerMail = new Dictionary<uint, PlayerSystemMail>();
        }
        foreach (var sysPlayerMail in mSysPlayerMail)
        {
            var mail = new PlayerSystemMail();
            sysPlayerMail.Value.CopyTo(mail);
            if (ar.mSysPlayerMail.ContainsKey(sysPlayerMail.Key))
            {
                ar.mSysPlayerMail[sysPlayerMail.Key] = mail;
            }
            else
            {
                ar.mSysPlayerMail.Add(sysPlayerMail.Key, mail);
            }
            if (sysPlayerMail.Value.GetMailState() == eMailState.UnRead)
            {
                ar.mNewSysMailCount++;
            }
        }

        if (ar.mPlayerMail == null)
        {
            ar.mPlayerMail = new Dictionary<uint, PlayerMail>();
        }
        foreach (var playerMail in mPlayerMail)
        {
            PlayerMail mail = new PlayerMail();
            playerMail.Value.CopyTo(mail);
            if (ar.mPlayerMail.ContainsKey(playerMail.Key))
            {
                ar.mPlayerMail[playerMail.Key] = mail;
            }
            else
            {
                ar.mPlayerMail.Add(playerMail.Key, mail);
            }
            if (playerMail.Value.GetMailState() == eMailState.UnRead)
            {
                ar.mNewPlayerMailCount++;
            }
        }

        // Fires once after all three maps are merged.
        EventMgr.FireEvent(EventEnum.OnMailNumChange);
       
    }

    /// <summary>
    /// Works on Player.Mail rather than on this instance. The index must exist in the matching map,
    /// or the indexer throws KeyNotFoundException.
    /// </summary>
    public void DeleteMail(eMailType type, uint nIndex)
    {
        switch (type)
        {
            case eMailType.Player:
                {

                    if (Player.Mail.mPlayerMail[nIndex].GetMailState() == eMailState.UnRead)
                    {
                        Player.Mail.mNewPlayerMailCount--;
                        EventMgr.FireEvent(EventEnum.OnMailNumChange);
                    }


                    Player.Mail.mPlayerMail.Remove(nIndex);

                    
                }
                break;
            case eMailType.SysPlayer:
                {

                    if (Player.Mail.mSysPlayerMail[nIndex].GetMailState() == eMailState.UnRead)
                    {
                        Player.Mail.mNewSysMailCount--;
                        EventMgr.FireEvent(EventEnum.OnMailNumChange);
                    }


                    Player.Mail.mSysPlayerMail.Remove(nIndex);
                }
                break;
            case eMailType.SysCommon:
                {
                    // System common mail keys are ushort. The index is truncated to 16 bits, so
                    // 65536 maps to 0.
                    ushort nMailIndex = (ushort)nIndex;
                    if (Player.Mail.mSysCommonMail[nMailIndex].GetMailState() == eMailState.UnRead)
                    {
                        Player.Mail.mNewSysMailCount--;
                        EventMgr.FireEvent(EventEnum.OnMailNumChange);
                    }


                    Player.Mail.mSysCommonMail.Remove(nMailIndex);

                    
                }
                break;
        }

        // Fires on every deletion, so an unread deletion raises the event twice.
        EventMgr.FireEvent(EventEnum.OnMailNumChange);
    }
}
