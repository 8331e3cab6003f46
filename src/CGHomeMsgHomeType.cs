/// <summary>
/// Whose home a CGHomeMsg scene event happens in; HomeLogic sends 0 for the player's own home, 1 for
/// a friend's and 2 for an alliance member's.
/// </summary>
public enum CGHomeMsgHomeType
{
    CG_Hometype_Home = 0,
}
