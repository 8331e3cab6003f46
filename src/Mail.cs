/// <summary>
/// Mail enumerations for sender type, read and take state, update actions, and system-mail
/// attachment kinds.
/// </summary>
public enum eMailType
{
    SysCommon,
    SysPlayer,
    Player,
}

public enum eMailState
{
    Deleted,
    UnRead,
    Readed,
    Takeed,
    New,
}

public enum eMailUpdateType
{
    Read,
    Take,
    Del,
}

public enum eSysMailAttachType
{
    SysAttachNone,
    SysAttachEquip,
    SysAttachItem,
    SysAttachMoney,
}
