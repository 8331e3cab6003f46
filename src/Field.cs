/// <summary>
/// Base table-row type; by default the key is 0, the count is 0 and parsing fails.
/// </summary>
public class Field
{
    public virtual int GetKey()
    {
        return 0;
    }

    public virtual uint GetCount()
    {
        return 0;
    }

    public virtual bool Parse(string[] fields)
    {
        return false;
    }
}
