/// <summary>
/// Bits of ItemField.mOpType: bit 0 marks an item that can be used.
/// </summary>
public enum ItemOperate_Type
{
    Enum_IOT_CanUse = 0x01,
}
