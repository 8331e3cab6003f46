/// <summary>
/// Columns of one gift pack item: type, id and count.
/// </summary>
public enum eGiftItemTable
{
    eEnd = 3,
}
