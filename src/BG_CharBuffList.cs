/// <summary>
/// 角色的buff集合
/// </summary>
public class BG_CharBuffList : BG_BuffInstanceList
{
    /// <summary>
    /// This adds nothing to BG_BuffInstanceList; it only names the buff set held by one character.
    /// </summary>
    public BG_CharBuffList()
    {
    }
}
