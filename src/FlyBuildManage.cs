/*
 * Spawns flying models over a home every mFlyingTime seconds of server time. Awake arms the timer
 * only in the player's own home or in a finished friend or alliance home. When the timer expires,
 * CreateFlyModel picks a queue, assigns separated Z lanes and starts one load per entry. Loaded
 * models are placed on their lane, registered in FlyModelData and handed to FlyModel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlyBuildManage : MonoBehaviour
{
	public int mFlyingTime = 10;
	
	public float mfBeginX = -150.0f;
	public float mfBeginY = 10.0f;
	
	public float mfEndX = 150.0f;
	public float mfEndY = 10.0f;
	
	public float mfBeingZ = 80.0f;
	public float mfEndZ = -80.0f;
	
	public Vector3 mScale = new Vector3(1.0f, 1.0f, 1.0f);
	
	public uint mFinTime = 0;
	
	private bool bRefresh = false;
	
	private List<float> mRanZ = new List<float>();
	
	private GenRand mRand = new GenRand();
	
	void Awake()
	{
		Init();
	}
	
	void Init()
	{
		
		if (HomeDataSource.InFriendAndIsFinish()
			|| HomeDataSource.IsInSelfHome()
			|| HomeDataSource.IsAllianceMemberIsFinish())
		{
			bRefresh = true;
			
			// A preset mFinTime is kept; zero means the first batch comes one interval from now.
			if (mFinTime == 0)
			{
				mFinTime = Player.GetCurServerTime() + (uint)mFlyingTime;
			}
			FlyModelData.Clear();
		}
	}
	
	void Update()
	{
		if (!bRefresh)
			return;
		
		if (HomeCamera.Type == HomeCameraType.HomeCamera_Overlook
			|| HomeCamera.Type == HomeCameraType.HomeCamera_Overlooking
			|| HomeCamera.Type == HomeCameraType.HomeCamera_OverlookIdle
			|| Home.CreateMove)
		{
			FlyModelData.SetActive(false);
			return;
		}
		else if (HomeCamera.Type == HomeCameraType.HomeCamera_NormalIdle)	// 建筑 OK 处于就绪态
		{
			// Only NormalIdle shows the models again; other states leave visibility as it was.
			FlyModelData.SetActive(true);
		}
		
		if (Home.CreateMove)
			return;
		
		if (Player.GetCurServerTime() >= mFinTime)
		{
			CreateFlyModel();
			mFinTime = Player.GetCurServerTime() + (uint)mFlyingTime;
		}
	}
	
	void CreateFlyModel()
	{
		FlyModelData.Clear();
		
		uint uiStart = Player.PlayerBase.mCreateTime;
		
		if (HomeDataSource.InFriendAndIsFinish() || HomeDataSource.IsAllianceMemberIsFinish())
		{
			uiStart = OtherPlayer.CreateTime;
		}
		
		// Slot index counted from the owner's creation time: created at 1000, now 1105, interval
		// 10 gives 105 / 10 - 1 = 9, which seeds mRand.
		int nstart = (int)((Player.GetCurServerTime() - uiStart) / (uint)mFlyingTime) - 1;
		
		mRand.SRand((uint)nstart);
		
		int mCount = HomeTabLogic.GetFlyBuildQueueCount(mFlyingTime);
		
		if (mCount <= 0)
		{
			return;
		}
		
		int nIndex = mRand.GetRand() % mCount;
		
		FlyBuildQueueField tab = HomeTabLogic.GetFlyBuildQueueTab(mFlyingTime, nIndex);
		
		if (tab != null)
		{
			mRanZ.Clear();
			
			// Draws one Z lane per queue entry from Unity's Random in [mfEndZ, mfBeingZ] and keeps
			// a draw only when its distance from every kept lane, read as an int, is 10 or more;
			// the first draw is kept unconditionally.
			while (true)
			{
				if (mRanZ.Count == tab.mQueueList.Count)
				{
					break;
				}
				
				float fRez = Random.Range(mfEndZ, mfBeingZ);
				
				if (mRanZ.Count == 0)
				{
					mRanZ.Add(fRez);
				}
				
				bool bOk = true;
				
				foreach (int fZTemp in mRanZ)
				{
					float f = Vector3.Distance(new Vector3(mfBeginX, mfBeginY, fZTemp), new Vector3(mfBeginX, mfBeginY, fRez));
					
					if (f < 10.0f)
					{
						bOk = false;
						break;
					}
				}
				
				if (bOk)
				{
					mRanZ.Add(fRez);
				}
			}
			
			
			for (int i = 0; i < tab.mQueueList.Count; i++)
			{
				// Entries of -1 keep their lane but spawn nothing.
				if (tab.mQueueList[i] == -1)
				{
					continue;
				}
				 
				// Roll of 1 to 100; an entry spawns when its mRandom is at least the roll, so an
				// mRandom of 30 spawns on rolls 1 to 30.
				int nRandIndex = mRand.GetRand() % 100 + 1;
				FlyBuildField obj = Table<FlyBuildField>.GetField(tab.mQueueList[i]);
				if (obj.mRandom >= nRandIndex)
				{
					StartCoroutine(LoadFlyPre(tab.mQueueList[i], nstart, i));
				}
			}
		}	
	}
	
	IEnumerator LoadFlyPre(int nIndex, int nRandIndex, int byteIndex)
	{
		FlyBuildField tab = Table<FlyBuildField>.GetField(nIndex);
		yield return null;
				
		WWW wwwPrefab = null;
		string strPath = AssetBundleVersion.mAssetBundlesPath + tab.BunPath + ".assetbundle";
		// Uses the asset bundle file when present; otherwise it instantiates the prefab directly
		// and finishes in this frame.
		if (System.IO.File.Exists(strPath))
		{
			wwwPrefab = new WWW("file:///" + strPath);
		}
		else
		{
			GameObject gameObj = Prefabs.Instantiate(tab.mstrPath);
			LoadFlyFinish(gameObj, tab, nIndex, nRandIndex, byteIndex);
			yield break;
		}

		yield return wwwPrefab;

		// On a load error nothing is created.
		if (string.IsNullOrEmpty(wwwPrefab.error))
		{
			GameObject gameObj = Instantiate(wwwPrefab.assetBundle.mainAsset) as GameObject;
			LoadFlyFinish(gameObj, tab, nIndex, nRandIndex, byteIndex);
			
			// 资源释放
			wwwPrefab.assetBundle.Unload(false);
		}
	}
	
	void LoadFlyFinish(GameObject obj, FlyBuildField tab, int nIndex, int nRandIndex, int byteIndex)
	{
		// A lane index past the current mRanZ, possible once a later batch has refilled the list,
		// discards the model.
		if (mRanZ.Count <= byteIndex)
		{
			Destroy(obj);
			return;
		}
		
		FlyModelData.Add(obj);
		
		Transform flayModelTra = obj.transform;
		flayModelTra.localScale = mScale;

		Vector3 pos = new Vector3(mfBeginX, mfBeginY, mRanZ[byteIndex]);
		Vector3 endPos = new Vector3(mfEndX, mfEndY, mRanZ[byteIndex]);
		// Only the yaw of the camera's parent is kept, so the start, end and facing of the path
		// turn with the view around the vertical axis.
		Vector3 euler = Game.SceneCameraTransform.parent.localEulerAngles;
		euler.x = 0.0f;
		euler.z = 0.0f;
		Quaternion quat = Quaternion.Euler(euler);
		Vector3 dstPos = quat*pos;
		Vector3 dstEndPos = quat*endPos;
		flayModelTra.localPosition = dstPos;
		obj.transform.localRotation = Quaternion.LookRotation(dstEndPos-dstPos);
		
		if (obj.GetComponent<BoxCollider>() == null)
		{
			obj.AddComponent<BoxCollider>();
			obj.GetComponent<BoxCollider>().size = new Vector3(3, 2, 5);
		}
		
		obj.AddComponent<FlyModel>();
		
		obj.GetComponent<FlyModel>().BeginFlying(nIndex, nRandIndex, tab.mIndex, byteIndex, dstPos, dstEndPos);
		
		obj.GetComponent<ShipAI>().enabled = false;
		
		LayerTool.SetLayer(obj, LayerMask.NameToLayer("Scene"));
		
		obj.SetActive(true);
	}
	
}
