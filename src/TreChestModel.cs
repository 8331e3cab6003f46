/*
 * Drives one spawned chest after TreChestManage.LoadFinish has set its fields. Each frame in the
 * player's own home it steps the chest's height through waypoint segments. Once server time
 * reaches muDieTime it removes itself, except a clicked type-1 object. Removal drops it from
 * TreChestManage.mTreChestList, clears its stored position and lane entry, and destroys it. A
 * click marks it and either records the click and messages the server (type 1) or opens the gift
 * box UI (type 2).
 */
#region 使用空间
using UnityEngine;
using System.Collections.Generic;
#endregion

[AddComponentMenu("Scripts/HomeData/TreChestModel")]
public class TreChestModel : MonoBehaviour {
	
	#region 变量定义
	/// <summary>
	/// Server time at which Update deletes this chest.
	/// </summary>
	public int  muDieTime = 0;
	public int  mnRanIndex = -1;
	public byte  mByetIndex = 255;
	public FlyBuildField  mItemTab;
	public ulong mGUID = 0;
	public bool mbClick = false;
	#region 路径数据定义
	/// <summary>
	/// Parallel per-segment lists: segment i moves only the height, from mFromPos[i].y to
	/// mToPos[i].y, over mSpeedTime[i]*1000 ticks, while x and z are kept.
	/// </summary>
	public List<Vector3> mFromPos = new List<Vector3>();
	public List<Vector3> mToPos = new List<Vector3>();
	public List<float> mSpeedTime = new List<float>();
	private Vector3 endPos = Vector3.zero;
	private Vector3 begingPos = Vector3.zero;
	float DisPos = 0;
	/// <summary>
	/// Tick count at which the current segment ends; 0 means the next frame starts a segment.
	/// </summary>
	long mFinishTime = 0;
	byte mPosIndex = 0;
	#endregion
	
	#endregion
	
	#region 每帧更新
	void Update()
	{
		if (HomeDataSource.IsInSelfHome())
		{//自己基地处理
			TweenPos();
		}
		//是否过期删除自己
		if (Player.GetCurServerTime() >= muDieTime)
		{
			if (mItemTab.mType == 2)//宝箱
			{
				UIMgr.GetInstence().HideUI(PathConfig.GiftBoxUI);
			}
			// A clicked type-1 object stays past its die time.
			if (mItemTab.mType == 1)//战车
			{
				//战车在处理
				if (mbClick)
				{
					return;
				}
			}
			
			DelTreChestObj((CLICKEVENT_TYPE)mItemTab.mType);
		}
	}
	#endregion
	
	#region 路径处理
	
	/// <summary>
	/// At a segment's start the height snaps to its from value and the end, distance and deadline
	/// are set. Before the deadline the height sits at the remaining fraction from endPos: distance
	/// 2, segment 1000 ticks and 250 left give 0.5 from the end. After the deadline the index
	/// advances.
	/// </summary>
	private void TweenPos()
	{//修正的地方,坐标都不同
		if (mFromPos.Count > 0 && mPosIndex < mFromPos.Count)
		{
			if (mFinishTime == 0)
			{
				Vector3 nPos = gameObject.transform.localPosition;
				gameObject.transform.localPosition = new Vector3(nPos.x, mFromPos[mPosIndex].y, nPos.z);
				begingPos = gameObject.transform.localPosition;
				endPos = new Vector3(begingPos.x, mToPos[mPosIndex].y, begingPos.z);
				DisPos = Vector3.Distance(begingPos,endPos);
				mFinishTime = TimeUtil.TickCount + (long)(mSpeedTime[mPosIndex] * 1000);
			}
			if (TimeUtil.TickCount >= mFinishTime)
			{
				mPosIndex ++;
				float nDifTime = TimeUtil.TickCount - mFinishTime;
				if (nDifTime > 0)
				{
					//从当前往后找
					for (int i = mPosIndex; i < mSpeedTime.Count; i++)
					{
						if (nDifTime >= (mSpeedTime[i] * 1000))
						{
							nDifTime -= (mSpeedTime[i] * 1000);
							mPosIndex =  (byte)i;
							Vector3 nPos = gameObject.transform.localPosition;
							gameObject.transform.localPosition = new Vector3(nPos.x, mToPos[i].y, nPos.z);
						}
					}
				}
				
				mFinishTime = 0;
			}
			else 
			{
				int nDifTime = (int)(mFinishTime - TimeUtil.TickCount);
				float distanceToGo = DisPos / (mSpeedTime[mPosIndex] * 1000) * nDifTime;
				gameObject.transform.localPosition = Vector3.MoveTowards(endPos, begingPos, distanceToGo);
			}
		}
	}
	#endregion
	
	#region 操作
	
	public void DelTreChestObj(CLICKEVENT_TYPE Type)
	{//干掉自己
		// Breaks straight after Remove, since continuing a foreach over a List it just changed
		// would throw.
		foreach (GameObject go in TreChestManage.mTreChestList) {
			if (go.GetComponent<TreChestModel>().mGUID == mGUID) {
				TreChestManage.mTreChestList.Remove(go);
				break;
			}
		}
		HomeData.ClearRefreshPos(Type, mnRanIndex, mByetIndex);
		Home.mHomeScirpt.ClearLaneEx(mGUID);
		Destroy(gameObject);
	}
	
	void OnClick()
	{
		if (HomeCamera.Type == HomeCameraType.HomeCamera_Overlook
		    || HomeCamera.Type == HomeCameraType.HomeCamera_Overlooking
		    || HomeCamera.Type == HomeCameraType.HomeCamera_OverlookIdle)
		{
			return;
		}
		if (Home.CreateMove)
		{
			return;
		}
		// mbClick lets a chest be handled once. For type 1 outside a friend, alliance or own home
		// it is reset so a later click can retry. The pickup sound plays after either type's
		// branch.
		if (mbClick == false)
		{
			mbClick = true;
			if (mItemTab.mType == 1)
			{
				if (HomeDataSource.InFriendAndIsFinish()) {
					HomeData.mFriendRef.AddClick((CLICKEVENT_TYPE)mItemTab.mType, (uint)mnRanIndex,mByetIndex);
				}
				else if (HomeDataSource.IsAllianceMemberIsFinish()) {
					HomeData.mAllianceRef.AddClick((CLICKEVENT_TYPE)mItemTab.mType, (uint)mnRanIndex,mByetIndex);
				}
				else if (HomeDataSource.IsInSelfHome()) 	
				{
					HomeData.mRefresh.AddClick((CLICKEVENT_TYPE)mItemTab.mType, (uint)mnRanIndex,mByetIndex);
				}
				else {
					mbClick = false;
					return;
				}
				Home.mHomeScirpt.UpDateBuildAnim(gameObject,0,0);
				HomeLogic.ClickEventMsg(mnRanIndex, mItemTab.mIndex, mByetIndex, -1); //每次点中一个都要发消息给后台
			}
			else if (mItemTab.mType == 2)
			{
				// The callback is registered before ShowUI so it is in place when the gift box UI
				// reports loading finished.
				HomeUIBase.SetLoadFinishCall(LoadGiftBoxUIFinish);
				UIMgr.GetInstence().ShowUI(PathConfig.GiftBoxUI);
			}
			PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sres_pickup;
			PlayNormalSound.sui_AudioSource.audio.Play();
		}
	}
    void LoadGiftBoxUIFinish()
    {
        GiftBoxUI giftboxui = UIMgr.GetInstence().GetUIObject(PathConfig.GiftBoxUI).GetComponent<GiftBoxUI>();
        giftboxui.SetTabOrObj(mItemTab.mIndex, mnRanIndex, mByetIndex, gameObject);
    }
	#endregion
}
