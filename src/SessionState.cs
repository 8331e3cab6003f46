/// <summary>
/// Session states: Idle, Processing, Complete, and six distinct failure outcomes.
/// </summary>
public enum SessionState
{
    Idle,
    Processing,
    ConnectFail,
    Disconnect,
    MsgError,
    ProcessFail,
    ProcessTimeOut,
    NetError,
    Complete
}
