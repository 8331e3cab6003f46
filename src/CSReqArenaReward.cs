/// <summary>
/// Defines a request with an empty body, identified only by its message id.
/// </summary>
public class CSReqArenaReward : Message
{
    public CSReqArenaReward()
        : base((short)MsgDef.CSAskArenaReward)
	{}
	
	public override void ToBuffer (Session s)
	{
	}


}
