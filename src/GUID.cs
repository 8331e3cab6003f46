/// <summary>
/// Wraps a single 64-bit integer, zero by default, read and written through Value.
/// </summary>
public class GUID
{
    private System.Int64 mValue;

    public GUID(System.Int64 v)
    {
        mValue = v;
    }

    public GUID()
    {
        mValue = 0;
    }

    public System.Int64 Value
    {
        get { return mValue; }
        set { mValue = value; }
    }
}
