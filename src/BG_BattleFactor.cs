/// <summary>
/// Has no members; BG_BtEnvironment holds one instance and returns it from GetFactor.
/// </summary>
public class BG_BattleFactor 
{
    


}
