/*
 * Moves a collectable along a straight line from a start point to an end point at a speed taken
 * from FlyBuildField, and destroys itself when it arrives. Clicking it once in the player's own
 * home sends the collect event and plays the pickup sound.
 */
using UnityEngine;

public class FlyModel : MonoBehaviour
{
	bool bUpdate = false;
	public int mFlyTabID = -1;
	public int mFlyIndex = -1;
	public int mNumber = -1;
	public byte mByte  = 0xFF;
	/// <summary>
	/// A one-shot flag: the first click clears it even when the home check then ignores the click.
	/// </summary>
	private bool mbClick = true;
	
	Vector3 PosBeing = Vector3.zero;
	Vector3 PosEnd = Vector3.zero;
	
	long mFinishTime = 0;
	float DisPos;
	float fTime;
	
	/// <summary>
	/// Removes this entry from FlyModelData by mNumber and destroys the object.
	/// </summary>
	void Clear()
	{
		FlyModelData.Remove(mNumber);
		mFinishTime = 0;
		bUpdate = false;

		mFlyTabID = -1;
		mFlyIndex = -1;
		mNumber	  = -1;
		PosBeing  = Vector3.zero;
		PosEnd    = Vector3.zero;
		Destroy(gameObject);
	}
	
	void OnClick()
	{
		if (Home.CreateMove == true)	return ;
		
		if (mbClick == true)
		{
			mbClick = false;
			
			if ((HomeDataSource.IsInSelfHome() == false) && (HomeData.mFriendRef.muGUID != OtherPlayer.PlayerGuid)) { 
				//不是自已家园忽略资源收集
				return ;
			}
			
			HomeLogic.ClickEventMsg(mFlyIndex, mFlyTabID,mByte,-1);
			Home.mHomeScirpt.UpDateBuildAnim(gameObject, 0, 0);
			PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sres_pickup;
			PlayNormalSound.sui_AudioSource.audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (bUpdate == true)
		{			
			if (TimeUtil.TickCount >= mFinishTime)
			{
				Clear();
			}
			else
			{
				// Remaining time in milliseconds. The remaining distance is that time times
				// distance per millisecond, measured back from PosEnd. Example: distance 200 at
				// speed 100 gives 2000 ms, and with 1000 ms left the object sits 100 from the end,
				// at the midpoint.
				int time = (int)(mFinishTime - TimeUtil.TickCount);
				float fdis = (DisPos/(fTime*1000))*time;
				gameObject.transform.localPosition = Vector3.MoveTowards(PosEnd, PosBeing, fdis);
			}
		}
	}
	
	public void BeginFlying(int nNum, int nIndex, int nTabID, int nByetIndex, Vector3 beginPos, Vector3 endPos)
	{	
		mFlyTabID	  = nTabID;
		mFlyIndex	  = nIndex;
		mNumber		  = nNum;
		mByte		  = (byte)nByetIndex;
		
		PosBeing = beginPos;
		PosEnd = endPos;
		
		FlyBuildField tabFly = Table<FlyBuildField>.GetField(nTabID);
		// With no table row for the tab id, the object removes itself at once and never moves.
		if (null ==  tabFly) {
			Clear();
			return ;
		}
		
		DisPos = Vector3.Distance(beginPos, endPos);
		
		// Travel time in seconds is distance divided by the table speed; the finish tick adds it
		// converted to milliseconds.
		fTime = DisPos/tabFly.mSpeed;
		
		mFinishTime = TimeUtil.TickCount + (long)(fTime*1000);
		
		//开激活状态
		bUpdate = true;
	}
}
