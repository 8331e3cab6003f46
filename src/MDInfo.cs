/// <summary>
/// Plain record of an index, start and length set at construction.
/// </summary>
public class MDInfo
{
	public MDInfo(int nIndex, int nStart, int nLen)
	{
		mIndex = nIndex;
		mStart = nStart;
		mLen = nLen;
	}
	
	public int mIndex;
	public int mStart;
	public int mLen;
}
