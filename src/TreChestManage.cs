/*
 * Spawns timed chests on the base being viewed in two independent cycles, a short one and a long
 * one, each with its own period and chest lifetime. Init works out where each cycle stands from
 * the base creation time and the last refresh time in the friend, alliance or own-home HomeRefresh
 * record, then sets bRefresh so Update starts. When a cycle's due time passes, Update stores the
 * refresh time and calls CreateTreChestObj. That method seeds a generator from the cycle number,
 * picks a queue row, matches chest IDs to free cells and loads each chest through a coroutine into
 * the static mTreChestList.
 */
#region 使用空间
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using UnityEngine;
#endregion

public  class TreChestPos
{
	#region 内部变量
	public byte  muByte = 0;
	public int mnIndex = -1;
	public DT  mDT = new DT();
	#endregion
}

public class TreChestManage : MonoBehaviour
{
	#region 定义参数

	#region 外部
	/// <summary>
	/// Period of the short cycle in server-time units. It also identifies the cycle, since the
	/// methods below tell short from long by comparing a period with this value, so it must differ
	/// from mnLongTime.
	/// </summary>
	public int mnShortTime = 60;//短
	public int mnShortLifeTime = 30;//短时烟雾时间
	/// <summary>
	/// Server time at which Update next spawns short chests; 0 makes the next Update spawn at once.
	/// </summary>
	public uint mnShortFinTime = 0; //下一次刷新的时间
	public int mnLongTime = 120;//长
	public int mnLongLifeTime = 60;//长时烟雾时间
	public uint mnLongFinTime = 0;//下一次刷新的时间
	
	#endregion
	
	#region 内部
	/// <summary>
	/// Reseeded with the cycle number at each spawn and then drawn for the row pick and for each
	/// slot's chance roll.
	/// </summary>
	GenRand mRand = new GenRand();
	/// <summary>
	/// Remaining lifetime of a short wave that was already live when Init ran. A value of 0 means
	/// none, and LoadFinish then uses the full mnShortLifeTime.
	/// </summary>
	int mFShortLifeTime = 0;
	int mFLongLifeTime = 0;
	#endregion
	
	#region 创建内部
	public static List<GameObject> mTreChestList = new List<GameObject>();
	/// <summary>
	/// Incremented once per spawned chest; the value keys the chest's lane entry and lets
	/// DelTreChestObj find its list entry.
	/// </summary>
	public static ulong mTempGUID = 0;
	#endregion
	
	#endregion

	/// <summary>
	/// Update does nothing until Init has run in a friend, alliance or own home.
	/// </summary>
	bool bRefresh = false;
	void Awake()
	{
		bRefresh = false;
	}
	#region 获取寻路

	public void Init()
	{
		if (HomeDataSource.InFriendAndIsFinish ()
		    || HomeDataSource.IsInSelfHome ()
		    || HomeDataSource.IsAllianceMemberIsFinish())
		{
			FriendHomeLifeTime(mnShortTime);
			FriendHomeLifeTime(mnLongTime);
			bRefresh = true;
		}
	}

	void FriendHomeLifeTime (int nTime) {
		uint nCurTime = Player.GetCurServerTime();
		uint nCreateTime = 0;
		HomeRefresh Refresh = HomeData.mFriendRef;
		if (HomeDataSource.InFriendAndIsFinish())
		{
			nCreateTime = OtherPlayer.CreateTime;
		}
		else if (HomeDataSource.IsAllianceMemberIsFinish())
		{
			Refresh = HomeData.mAllianceRef;
			nCreateTime = OtherPlayer.CreateTime;
		}
		else if (HomeDataSource.IsInSelfHome())
		{
			Refresh = HomeData.mRefresh;
			nCreateTime = Player.PlayerBase.mCreateTime;
		}
		else 
		{
			return;
		}
		HomeRefLifeTime (nTime, Refresh, nCurTime, nCreateTime);
	}

	/// <summary>
	/// Example with short period 60, lifetime 30, a base 250 old and no stored refresh: 250/60 is 4
	/// with remainder 10, so the wave is still live with 20 left. The due time becomes 0 and the
	/// stored start becomes now-10. With remainder 40 nothing is live and the next spawn is at
	/// now+20. A base only 25 old gets its first spawn at now+35.
	/// </summary>
	void HomeRefLifeTime (int nTime, HomeRefresh refresh, uint uCurTime, uint uCreateTime) {
		
		//1.根据好友基地 总共的持续时间数，剩余长短时间的初始值		
		uint uSec = uCurTime - uCreateTime;
		uint uTime = 0;
		if (nTime == mnShortTime) {
			uTime = (uint)mnShortTime;
		}
		else 
		{
			uTime = (uint)mnLongTime;
		}
		if (uSec / uTime >= 1)
		{		
			uint uDif = uSec % uTime;
			
			if (nTime == mnShortTime)
			{
				if (refresh.nLastShortRefTime > 0) {
					uSec = uCurTime - refresh.nLastShortRefTime;
					uDif = uSec % uTime;
				}
				if (mnShortLifeTime > uDif)
				{
					mFShortLifeTime = (int)(mnShortLifeTime - uDif);
					mnShortFinTime = 0;
					refresh.nLastShortRefTime = (uint)((int)uCurTime - mnShortLifeTime  +  mFShortLifeTime);
				}
				else
				{
					mnShortFinTime = uCurTime + uTime - uDif;
				}
			}
			else 
			{
				if (refresh.nLastLongRefTime > 0) {
					uSec = uCurTime - refresh.nLastLongRefTime;
					uDif = uSec % uTime;
				}
				if (mnLongLifeTime > uDif)
				{
					mFLongLifeTime = (int)(mnLongLifeTime - uDif);
					mnLongFinTime = 0;
					refresh.nLastLongRefTime = (uint)((int)uCurTime - mnLongLifeTime  +  mFLongLifeTime);
				}
				else
				{
					mnLongFinTime = uCurTime + uTime - uDif;
				}
			}
		}
		else
		{
			if (nTime == mnShortTime)
			{
				mnShortFinTime = (uint)(uCurTime + (mnShortTime - uSec));
			}
			else
			{
				mnLongFinTime = (uint)(uCurTime + (mnLongTime - uSec));
			}
		}
	}

	/// <summary>
	/// Returns IsClick from the base's record for this cycle's event type, cycle number and slot
	/// byte. An unknown base kind or a period matching neither cycle gives false. CreateTreChestObj
	/// spawns only the slots that get true.
	/// </summary>
	bool IsHomeClick (CLICKEVENT_BIGTYPE nBigType, int nTime, int nIndex, byte nByte) {
		HomeRefresh refresh = null; 
		if (nBigType == CLICKEVENT_BIGTYPE.BIGTYPE_FRIEND) {
			refresh = HomeData.mFriendRef;
		}
		else if (nBigType == CLICKEVENT_BIGTYPE.BIGTYPE_ALLIANCE) {
			refresh = HomeData.mAllianceRef;
		}
		else if (nBigType == CLICKEVENT_BIGTYPE.BIGTYPE_HOME) {
			refresh = HomeData.mRefresh;
		}
		if (refresh != null) {
			if (nTime == mnShortTime)
			{
				return refresh.IsClick(CLICKEVENT_TYPE.TRECHEST, (uint)nIndex, nByte);         
			}            
			else if (nTime == mnLongTime)
			{
				return refresh.IsClick(CLICKEVENT_TYPE.LONGTRECHEST, (uint)nIndex, nByte);      		   
			}
		}
		return false;
		
	}
	//Update
	void Update()
	{
		if (bRefresh == false)
		{
			return;
		}
		
		// In its own home an overlook camera pauses spawning. Due times are kept, so an overdue
		// cycle fires on the first frame afterwards.
		if (HomeDataSource.IsInSelfHome())
		{
			if (HomeCamera.Type == HomeCameraType.HomeCamera_Overlook
			    || HomeCamera.Type == HomeCameraType.HomeCamera_Overlooking
			    || HomeCamera.Type == HomeCameraType.HomeCamera_OverlookIdle)
			{
				return;
			}
		}
		if (Home.CreateMove)
		{//创建建筑移动过程中不能刷兵
			return;
		}
		
		uint uTime = Player.GetCurServerTime();
		// An overdue cycle spawns once and its next due time is measured from now, so missed
		// periods are not made up.
		if (uTime >= mnShortFinTime)
		{
			// A nonzero due time is a normal tick: any remainder carried from Init is dropped and
			// the tick time is stored as the last refresh. Zero is Init's live-wave case, whose
			// start HomeRefLifeTime already stored.
			if (mnShortFinTime != (uint)0)
			{mFShortLifeTime = 0;
				HomeRefresh refresh = null;
				if (HomeDataSource.InFriendAndIsFinish())
				{
					refresh = HomeData.mFriendRef;
				}
				else if (HomeDataSource.IsAllianceMemberIsFinish()) 
				{
					refresh = HomeData.mAllianceRef;
				}
				else if (HomeDataSource.IsInSelfHome()) 
				{
					refresh = HomeData.mRefresh;
				}
				if (refresh != null)
				{
					refresh.nLastShortRefTime = uTime;
				}
			}
			CreateTreChestObj((uint)mnShortTime, uTime);
			// Example: after Init with 20 left, the next due time is now+60+20; on normal ticks
			// the remainder is 0, giving now+60.
			mnShortFinTime = (uint)(uTime + mnShortTime + mFShortLifeTime);
		}
		
		if (uTime >= mnLongFinTime)
		{
			if (mnLongFinTime != (uint)0)
			{mFLongLifeTime = 0;
				HomeRefresh refresh = null;
				if (HomeDataSource.InFriendAndIsFinish())
				{
					refresh = HomeData.mFriendRef;
				}
				else if (HomeDataSource.IsAllianceMemberIsFinish()) 
				{
					refresh = HomeData.mAllianceRef;
				}
				else if (HomeDataSource.IsInSelfHome()) 
				{
					refresh = HomeData.mRefresh;
				}
				if (refresh != null)
				{
					refresh.nLastLongRefTime = uTime;
				}
			}
			CreateTreChestObj((uint)mnLongTime, uTime);
			mnLongFinTime = (uint)(uTime + mnLongTime + mFLongLifeTime); 
		}
	}
	
	private void CreateTreChestObj(uint nTime, uint uCurTime)
	{
		CLICKEVENT_TYPE nClickType = CLICKEVENT_TYPE.FLY;
		if (nTime == mnShortTime)
		{
			nClickType = CLICKEVENT_TYPE.TRECHEST;
		}
		else if (nTime == mnLongTime)
		{
			nClickType = CLICKEVENT_TYPE.LONGTRECHEST;
		}
		//1.获取当前生成多少次宝箱
		uint BasjCreateTime = Player.PlayerBase.mCreateTime;
		if (HomeDataSource.InFriendAndIsFinish() || HomeDataSource.IsAllianceMemberIsFinish())
		{
			BasjCreateTime = OtherPlayer.CreateTime;
		}
		// Cycle number counted from base creation; for example, age 250 and period 60 give 4-1 =
		// 3. It seeds the generator, keys the click and position records, and is stored on each
		// chest.
		int nCreateNum = (int)((uCurTime - BasjCreateTime) / nTime) - 1;
		mRand.SRand((uint)nCreateNum);
		//1.获取配置表，总共多少条
		int nQueueMaxNum = HomeTabLogic.GetFlyBuildQueueCount((int)nTime);
		if (nQueueMaxNum <= 0) 
		{
			return;
		}
		int nNum = mRand.GetRand() % nQueueMaxNum;
		//2.获取第几条的数据
		FlyBuildQueueField tempQueue = HomeTabLogic.GetFlyBuildQueueTab((int)nTime, nNum);
		if (tempQueue == null)
		{
			return;
		}
		//获取地图上的空位置 
		List<DT> dtListTemp = Home.mHomeScirpt.GetEmptyDTIDList();
		List<int>TabList = new List<int>();
		foreach(int nType in tempQueue.mQueueList)
		{
			if (nType == -1)
			{
				continue;
			}
			TabList.Add(nType);
		}
		if(dtListTemp.Count <= 0) {//没空位置
			return;
		}

		//若果地图上空位置数量小于生成宝箱数量，则从宝箱数据中删除对应数量的宝箱数量
		if(TabList.Count > dtListTemp.Count) {
			int excess = TabList.Count - dtListTemp.Count;
			for (int i1 = 0; i1 < excess; i1++)
			{
				TabList.RemoveAt(TabList.Count - 1);
			}
		}

		//添加到List宝箱点 
		List<DT> newDtList = new List<DT>();
		// When the counts differ, cells are drawn at random and each draw is removed from the
		// candidates so none repeats. Drawing stops when there are enough cells or none are left.
		// With equal counts every cell is used in list order.
		if(TabList.Count != dtListTemp.Count) {
			while (true)
			{
				bool bFind = true;		
				int RandDT = UnityEngine.Random.Range(0,dtListTemp.Count - 1);
				foreach(DT tempDT in newDtList)
				{
					if (dtListTemp[RandDT].mIndex == tempDT.mIndex)
					{
						bFind = false;
						break;
					}
				}		
				if (bFind)
				{
					newDtList.Add(dtListTemp[RandDT]);
					dtListTemp.RemoveAt(RandDT);//保证随机到点不重复
					//没有或达到数量了
					if (newDtList.Count == TabList.Count || dtListTemp.Count == 0)
					{
						break;
					}
				}
			}
		}
		else {
			newDtList = dtListTemp;
		}
		
		//第几波
		int nThByte = 0;
		for (int i = 0; i < tempQueue.mQueueList.Count; i++)
		{
			if (tempQueue.mQueueList[i] == -1)
			{
				continue;
			}
			// A roll is drawn for every non-empty slot, even ones skipped below, so the draw
			// sequence stays tied to slot order.
			int RandMax = mRand.GetRand() % 100 + 1; 
			//读报的类型
			CLICKEVENT_BIGTYPE nBigtype = CLICKEVENT_BIGTYPE.BIGTYPE_ERROR;
			if (HomeDataSource.InFriendAndIsFinish()) 
			{
				nBigtype = CLICKEVENT_BIGTYPE.BIGTYPE_FRIEND;
			}
			else if (HomeDataSource.IsAllianceMemberIsFinish()) 
			{
				nBigtype = CLICKEVENT_BIGTYPE.BIGTYPE_ALLIANCE;
			}
			else if (HomeDataSource.IsInSelfHome()) 
			{
				nBigtype = CLICKEVENT_BIGTYPE.BIGTYPE_HOME;
			}
			// A slot that fails IsHomeClick still advances nThByte, so later slots keep their own
			// ID and cell.
			if (!IsHomeClick (nBigtype, (int)nTime, nCreateNum, (byte)i))
			{
				nThByte++;
				continue;
			}
			if (nThByte >= TabList.Count || nThByte >= newDtList.Count)
			{
				break;
			}
			FlyBuildField tab = Table<FlyBuildField>.GetField((uint)TabList[nThByte]);
			//是否满足刷新概率
			if (tab.mRandom >= RandMax)
			{
				mTempGUID ++;
				// A position recorded earlier for this cycle and slot takes precedence over the
				// freshly drawn cell.
				DT dt = HomeData.GetTreChestPos(nClickType, nCreateNum, (byte)i);
				if (dt == null) {
					dt = newDtList[nThByte];
				}
				
				Home.mHomeScirpt.LaneAddBuildEx(dt.mIndex, 0, mTempGUID);
				Vector3 nPos = new Vector3(dt.mX + Home.mHomeScirpt.mAreaW / 2, 1, dt.mZ - Home.mHomeScirpt.mAreaH/2); 
				// The GUID is passed by value here because mTempGUID may advance again before the
				// load finishes.
				StartCoroutine(LoadTreChest(nCreateNum, i, tab, nPos, nTime, mTempGUID, dt, (int)nClickType));
			}
			nThByte++;
		}
	}
	
	IEnumerator LoadTreChest(int nIndex, int bByteIndex, FlyBuildField tab,Vector3 pos, uint nTime, ulong GUID, DT dt, int nClickType)
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(tab.mstrPath));
		if(al.obj != null)
		{
			GameObject go = Instantiate(al.obj) as GameObject;
			LoadFinish(go, nIndex,bByteIndex, tab,  pos, nTime, GUID, dt, nClickType);
		}
		Resources.UnloadUnusedAssets();
	}
	//宝箱找到正在的位置，生成对象
	void LoadFinish(GameObject gameObj, int nIndex, int bByteIndex, FlyBuildField tab, Vector3 pos, uint nTime, ulong GUID, DT dt, int nClickType)
	{
		gameObj.transform.parent = Home.mHomeScirpt.mLaneManager;
		gameObj.transform.localPosition = pos;
		gameObj.transform.localScale = Vector3.one;
		gameObj.SetActive(true);
		TreChestModel treModel = gameObj.GetComponent<TreChestModel>();
		if (treModel == null)
		{
			gameObj.AddComponent<TreChestModel>();
			treModel = gameObj.GetComponent<TreChestModel>();
		}
		// Death time is the current server time plus the carried remainder if one is set,
		// otherwise the full lifetime; a short chest with none carried gets now+30.
		int nCurTime = (int)Player.GetCurServerTime();
		if (nTime == mnShortTime)
		{
			if (mFShortLifeTime != 0)
			{
				nCurTime += mFShortLifeTime;
			}
			else 
			{
				nCurTime += (int)mnShortLifeTime; 
			}
		}
		else if (nTime == mnLongTime)
		{
			if (mFLongLifeTime != 0)
			{
				nCurTime += mFLongLifeTime;
			}
			else 
			{
				nCurTime += (int)mnLongLifeTime; 
			}
		}
		treModel.muDieTime = nCurTime;
		treModel.mnRanIndex = nIndex;
		treModel.mItemTab = tab;
		treModel.mByetIndex = (byte)bByteIndex;
		treModel.mGUID = GUID;
		
		// The chest is tracked for Clear, and its cell is recorded under cycle type, number and
		// slot, which GetTreChestPos looks up on later spawns.
		mTreChestList.Add(gameObj);
		//记录的信息
		HomeData.AddRefreshPos((CLICKEVENT_TYPE)nClickType, nIndex, (byte)bByteIndex, dt);
	}
	#endregion
	
	#region 清除处理
	public static void Clear()
	{
		mTempGUID = 0;
		foreach (GameObject go in mTreChestList)
		{
			Destroy(go);
		}
		mTreChestList.Clear();
	}
	#endregion
}
