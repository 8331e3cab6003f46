/// <summary>
/// Base for per-caller hooks the write window runs on open, send and cancel. It carries the
/// recipient id and the default title.
/// </summary>
public abstract class MailWriteCmd
{
    public uint mTargetGUID;
    public string mDefalutTitle;

    public virtual void OpenMail() { } 
    public virtual void Send() { }

    public virtual void Cancel() { }
}
