/*
 * Decodes a batch of mails of one kind and merges them into the player's mailbox. FromBuffer reads
 * a kind byte and a count, then that many records whose layout depends on the kind. System common
 * mail is keyed by mMailMark and system player mail by mMailIndex; both carry an attachment list.
 * Player mail is keyed by mMailIndex and carries sender fields. Records go into a private
 * MailArchive, where a repeated key keeps the first record. ProcessMessage filters player mail
 * text, attaches the batch to Player.Mail, raises the mail-count event and may play the receive
 * sound.
 */
using UnityEngine;
public class GCMail : Message 
{
    /// <summary>
    /// Kind byte at the head of the body. WriteOk and WriteError fall to the default case in
    /// FromBuffer and read nothing after the count.
    /// </summary>
    public enum MailType
    {
        SysCommon = 0,
        SysPlayer = 1,

        Player = 2,

        WriteOk = 3,
        WriteError = 4,
    }

    /// <summary>
    /// Staging archive for this message only. Each instance starts empty, so ProcessMessage sees
    /// only the mail read from this message.
    /// </summary>
    private MailArchive mMail = new MailArchive();

    public GCMail() : base((byte)MsgDef.GCMail)
    {

    }

    public override Message CreateMessage()
    {
        return new GCMail();
    }

    public override void FromBuffer(Session s)
    {
        byte bType = 0;
        s.PopRecvBuffer(out bType);

        // Number of records that follow. Zero leaves the archive empty, and ProcessMessage then
        // does nothing.
        ushort wCount = 0;
        s.PopRecvBuffer(out wCount);

        switch ((MailType)bType)
        {
            case MailType.SysCommon:
                {
                    for (ushort i = 0; i < wCount; i++)
                    {
                        SystemCommonMail m = new SystemCommonMail();
                        s.PopRecvBufferUTF8_Len(out m.mTitle);
                        s.PopRecvBufferUTF8_Len(out m.mContent);
                        s.PopRecvBuffer(out m.mMailTime);

                        // The state byte is handed to SetMailState rather than stored raw.
                        byte b = 0;
                        s.PopRecvBuffer(out b);
                        m.SetMailState(b);

                        // Attachment count. Each attachment is a type byte followed by a payload
                        // that depends on the type.
                        ushort aCount = 0;
                        s.PopRecvBuffer(out aCount);

                        for (ushort j = 0; j < aCount; j++)
                        {
                            byte type = 0;
                            s.PopRecvBuffer(out type);

                            switch ((eSysMailAttachType)type)
                            {
                                // Equipment and items share the same payload, id then count, but
                                // land in separate lists.
                                case eSysMailAttachType.SysAttachEquip:
                                    {
                                        ItemArchive e = new ItemArchive();
                                        s.PopRecvBuffer(out e.mItemId);
                                        s.PopRecvBuffer(out e.mItemNum);
                                        m.mEquips.Add(e);

                                        break;
                                    }
                                case eSysMailAttachType.SysAttachItem:
                                    {
                                        ItemArchive e = new ItemArchive();
                                        s.PopRecvBuffer(out e.mItemId);
                                        s.PopRecvBuffer(out e.mItemNum);
                                        m.mItems.Add(e);

                                        break;
                                    }
                                case eSysMailAttachType.SysAttachMoney:
                                    {
                                        // Money attachments carry a currency type byte before the
                                        // amount.
                                        byte mt = 0;
                                        s.PopRecvBuffer(out mt);

                                        MailMoney mail = new MailMoney();
                                        mail.mCurrencyType = (CurrencyType)mt;
                                        s.PopRecvBuffer(out mail.mCurrencyNum);
                                        m.mMoney.Add(mail);

                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        // Lapse time and mark come after the attachments, so they can only be read
                        // once the attachment loop has consumed its bytes.
                        s.PopRecvBuffer(out m.mLapseTime);
                        s.PopRecvBuffer(out m.mMailMark);

                        // A mark already present in this batch is skipped. The whole record has
                        // still been read, so the stream stays aligned for the next one.
                        if (!mMail.mSysCommonMail.ContainsKey(m.mMailMark))
                        {
                            mMail.mSysCommonMail.Add(m.mMailMark, m);
                        }
                    }
                    break;
                }
            case MailType.SysPlayer:
                {
                    // System player mail uses the same head and attachment layout as system common
                    // mail, but ends with mMailIndex instead of lapse time and mark.
                    for (ushort i = 0; i < wCount; i++)
                    {
                        PlayerSystemMail m = new PlayerSystemMail();
                        s.PopRecvBufferUTF8_Len(out m.mTitle);
                        s.PopRecvBufferUTF8_Len(out m.mContent);
                        s.PopRecvBuffer(out m.mMailTime);
                        byte b = 0;
                        s.PopRecvBuffer(out b);
                        m.SetMailState(b);

                        ushort aCount = 0;
                        s.PopRecvBuffer(out aCount);

                        for (ushort j = 0; j < aCount; j++)
                        {
                            byte type = 0;
                            s.PopRecvBuffer(out type);

                            switch ((eSysMailAttachType)type)
                            {
                                case eSysMailAttachType.SysAttachEquip:
                                    {
                                        ItemArchive e = new ItemArchive();
                                        s.PopRecvBuffer(out e.mItemId);
                                        s.PopRecvBuffer(out e.mItemNum);
                                        m.mEquips.Add(e);

                                        break;
                                    }
                                case eSysMailAttachType.SysAttachItem:
                                    {
                                        ItemArchive e = new ItemArchive();
                                        s.PopRecvBuffer(out e.mItemId);
                                        s.PopRecvBuffer(out e.mItemNum);
                                        m.mItems.Add(e);

                                        break;
                                    }
                                case eSysMailAttachType.SysAttachMoney:
                                    {
                                        byte mt = 0;
                                        s.PopRecvBuffer(out mt);

                                        MailMoney mail = new MailMoney();
                                        mail.mCurrencyType = (CurrencyType)mt;
                                        s.PopRecvBuffer(out mail.mCurrencyNum);
                                        m.mMoney.Add(mail);

                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        s.PopRecvBuffer(out m.mMailIndex);

                        if (!mMail.mSysPlayerMail.ContainsKey(m.mMailIndex))
                        {
                            mMail.mSysPlayerMail.Add(m.mMailIndex, m);
                        }
                    }
                    break;
                }
            case MailType.Player:
                {
                    for (ushort i = 0; i < wCount; i++)
                    {
                        // Player mail has no attachments. After the state byte come the index, the
                        // sender GUID and the sender name.
                        PlayerMail m = new PlayerMail();
                        s.PopRecvBufferUTF8_Len(out m.mTitle);
                        s.PopRecvBufferUTF8_Len(out m.mContent);
                        s.PopRecvBuffer(out m.mMailTime);
                        byte b = 0;
                        s.PopRecvBuffer(out b);
                        m.SetMailState(b);

                        s.PopRecvBuffer(out m.mMailIndex);
                        s.PopRecvBuffer(out m.mSenderGUID);
                        // The sender name is read with PopRecvBuffer, not with the UTF-8
                        // length-prefixed reader used for title and content.
                        s.PopRecvBuffer(out m.mSenderName);

                        if (!mMail.mPlayerMail.ContainsKey(m.mMailIndex))
                        {
                            mMail.mPlayerMail.Add(m.mMailIndex, m);
                        }
                    }
                    break;
                }
            default:
                break;
        }
    }

    public override void ProcessMessage(Session s)
    {
        // An empty batch does nothing, so neither the event nor the sound follows.
        if (mMail.mPlayerMail.Count > 0 || mMail.mSysCommonMail.Count > 0 || mMail.mSysPlayerMail.Count > 0)
        {
            foreach (var m in mMail.mPlayerMail)
            {
                // Only player-written content passes through the sensitive-word filter; system
                // mail text is kept as received.
                m.Value.mContent = SensitiveStrHelp.ReplaceSensitiveStr(m.Value.mContent);
            }

            // Attaching before firing OnMailNumChange lets listeners read the updated mailbox.
            mMail.AttachTo(Player.Mail);
            EventMgr.FireEvent(EventEnum.OnMailNumChange);

            // Already-read system common mail does not count as new; one unread entry is enough to
            // set the flag.
            bool bNewSysFlag = false;
            foreach (var m in mMail.mSysCommonMail)
            {
                if (m.Value.GetMailState() == eMailState.UnRead)
                {
                    bNewSysFlag = true;
                    break;
                }
            }

            // Sound plays only above level 1, and only for player mail, system player mail or
            // unread system common mail. For example, a batch holding only one read system common
            // mail at level 5 is attached silently.
            if (Player.PlayerBase.muLevel > 1)
            {
                if (mMail.mPlayerMail.Count > 0 || mMail.mSysPlayerMail.Count > 0 || bNewSysFlag)
                {
                    PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smail_Recv;
                    PlayNormalSound.sui_AudioSource.GetComponent<AudioSource>().Play();
                }
            }
        }
    }
}
