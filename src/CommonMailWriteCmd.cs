/// <summary>
/// Mail-write command whose Send and Cancel overrides are empty, so opening, sending and cancelling
/// add nothing beyond the write window's own behaviour.
/// </summary>
public class CommonMailWriteCmd : MailWriteCmd
{
    public override void Send()
    {
    }

    /// <summary>
    /// 取消按钮的回调
    /// </summary>
    public override void Cancel()
    {
       
    }
}
