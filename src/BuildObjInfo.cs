/*
 * Handles touch input on one building, acting on its parent transform, which Home moves. A click
 * sends the building's configured message, selects it (tween, arrow and button UI, sound) or,
 * outside ShowBuildUIlist mode, only notifies HaloBuildHelper. Dragging a selected or newly
 * created building moves it and enters move mode. Dropping asks Home whether the placement held,
 * resets the camera and, on success, replays OnClick. The static bMove and mAllClick are shared by
 * every building.
 */
using UnityEngine;

public class BuildObjInfo: MonoBehaviour
{
	public short mIndex = -1;
	public short mBeginIndex = -1;
	public int mTabID = -1;
	public ulong mGUID = 0;
	public bool mbClient = false;
	public bool mbCreateMove = false;
	public MsgDef mMsgDef = MsgDef.Error;
	public byte mMsgType = 0;
	
	/// <summary>
	/// Shared by every building; set when a drag starts or when the camera-move button switches to
	/// overlook, and cleared by a successful drop or by Clear.
	/// </summary>
	public static bool bMove = false;
	
	// 按钮列表的坐标
	public Vector2 vecFunUIOff = Vector2.zero;
	
	// 建筑偏移
	public float mfCameraOffX = 0.0f;
	public float mfCameraOffZ = 0.0f;
	
	// 建筑动画属性
	public BuildObjTween mTween = null;
	
	/// <summary>
	/// Only a selected or newly created building responds to dragging.
	/// </summary>
	public bool mbClick = false;
	public static bool mAllClick = false;
	
	/// <summary>
	/// Latest drag touch position, replayed to MoveBuildEx while the camera scrolls.
	/// </summary>
	private Vector2 TouchPos = Vector2.zero;
	
	// 是否更新建筑坐标的标识
	private bool mUpdatePos = false;
	
	// 是否可以更新 UI 与建筑位置的位置
	private bool mUpdateMoveCamera = false;
	
	/// <summary>
	/// Starts true so MoveHomeCamera runs once before any drag.
	/// </summary>
	private bool mUpdateUIpos = true;
	
	// 相机移动速度
	private float mDisX = 250.0f;
	private float mDisY = 150.0f;
	private float mCameraSpeed = 10.0f;
	
	/// <summary>
	/// Fetched after adding, so ScaleSelf and ClickBuild find a tween once Start has run.
	/// </summary>
	void Start()
	{
		//添加动画
		if (gameObject.GetComponent<BuildObjTween>() == null)
		{
			gameObject.AddComponent<BuildObjTween>();
		}
		
		mTween = gameObject.GetComponent<BuildObjTween>();
		
		// 添加特效
		if (gameObject.GetComponent<BuildObjEffect>() == null)
		{
			gameObject.AddComponent<BuildObjEffect>();
		}
	}
	
	/// <summary>
	/// Leaves mBeginIndex, mbClient, mMsgDef and the camera offsets untouched; clearing the statics
	/// affects every building.
	/// </summary>
	public void Clear()
	{
		mIndex = -1;
		mTabID = -1;
		mGUID = 0;
		mMsgType = 0;
		mbCreateMove = false;
		
		bMove = false;
		
		mbClick = false;
		mAllClick = false;
		
	}
	
	/// <summary>
	/// The tween, click flags and vecFunUIOff are not copied.
	/// </summary>
	public void Copy(BuildObjInfo Info)
	{
		mIndex = Info.mIndex;
		mBeginIndex = Info.mBeginIndex;
		mTabID = Info.mTabID;
		mGUID = Info.mGUID;
		mbClient = Info.mbClient;
		mbCreateMove = Info.mbCreateMove;
		mMsgDef = Info.mMsgDef;
		mMsgType = Info.mMsgType;
		mfCameraOffX = Info.mfCameraOffX;
		mfCameraOffZ = Info.mfCameraOffZ;
	}
	
	void OnClick()
	{
		// bug 它不属于 homeCity 法阵中暂时 return
		if (!HomeUI.HomeUIRoot.activeSelf)
			return;
		
		// 不能点击
		if (Home.CreateMove)
		{
			return;
		}
		
		if (Home.ShowBuildUIlist)	// 非编辑状态
		{
			if (mMsgDef != MsgDef.Error)	// 操作建筑
			{
				HomeUIBase mFunBtnListHome = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
				
				if (mFunBtnListHome && HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList).Active())
				{
					HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList).SetActive(false);
				}
				
				HomeData.SendBuildMsg(mMsgDef, mMsgType, mGUID);
			}
			else	// 选择建筑
			{
				// 隐藏此建筑父控件下的所有建筑的转轴
                Home.mHomeScirpt.ResetAllMove(ResetAllMoveType.CLICK_BUILD);
				
				// 建筑旋转
				ClickBuild();
			}
		}
		else	// 编辑状态
		{
			HaloBuildHelper.OnBuildSelect( mGUID );
		}
	}
	
	/// <summary>
	/// Accepts a drop only in OverlookIdle or during a move; the result of Home's OnDrop decides
	/// whether MoveBuildEnd counts it as a success.
	/// </summary>
	void OnDrop()
	{
		// bug 它不属于 homeCity 法阵中暂时 return
		if (!HomeUI.HomeUIRoot.activeSelf)
			return;
		
		mUpdateMoveCamera = false;
		
		// 不能点击
		if (HomeCamera.Type != HomeCameraType.HomeCamera_OverlookIdle && !bMove)
		{
			if (BuildFinishUI_List.mBuildFinishUI != null)
			{
				BuildFinishUI_List.mBuildFinishUI.MoveShowBuildName(false);
			}
					
			return;
		}
		
		bool MoveRet = false;
		
		// 编辑模式下执行
		if (mbCreateMove)
		{
			MoveRet = Home.mHomeScirpt.OnDrop(gameObject.transform.parent.gameObject);
			
			MoveBuildEnd(MoveRet);
		}
		else if (mbClick && Home.IsMove && bMove)
		{
			MoveRet = Home.mHomeScirpt.OnDrop(gameObject.transform.parent.gameObject);
			
			MoveBuildEnd(MoveRet);
		}
	}
	
	/// <summary>
	/// Runs on every drag event, repeating MoveBuild and MoveBuildBegin each time; a building that
	/// is neither being created nor selected ignores the drag.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		// bug 它不属于 homeCity 法阵中暂时 return
		if (!HomeUI.HomeUIRoot.activeSelf)
			return;
		
		bool bDrag = false;

		if (mbCreateMove)	// 编辑状态
		{
			Home.mHomeScirpt.MoveBuild(gameObject.transform.parent.gameObject);
			bDrag = true;
		}
		else if (mbClick)	// nonEdit状态
		{
			Home.mHomeScirpt.MoveBuild(gameObject.transform.parent.gameObject);
			bDrag = true;
		}

		mUpdateMoveCamera = bDrag;
		
		if (bDrag)
		{
			mUpdatePos = true;
			TouchPos = UICamera.currentTouch.pos;
			
			MoveBuildBegin();
		}
		
	}
	
	void Update()
	{
	}
	
	void SetupPos()
	{
		Vector3 curPos = GameTool.GetUI2DPosByWorld3DPos(gameObject.transform.parent.localPosition, 0, 0);
		
		MoveHomeCamera(curPos);
	}
	
	/// <summary>
	/// With a UI width of 1280, mStratXP = 640 - 250 = 390, so an x of 400 steps the camera by -10
	/// on x; y uses the 150 margin the same way.
	/// </summary>
	void MoveHomeCamera(Vector3 curPos)
	{
		if (!mUpdatePos && !mUpdateUIpos)
			return;
		
		float mStratXP = Game.UIScreen.x / 2 - mDisX;
		float mStratXN = - mStratXP;
		float mStratYP = Game.UIScreen.y / 2 - mDisY;
		float mStratYN = - mStratYP;
		
		Vector2 vecDir = Vector2.zero;
		
		if (curPos.x >= mStratXP)
		{
			vecDir.x = -mCameraSpeed;
			Home.mHomeCamera.MoveCanerEx(vecDir);
		}

		if (curPos.x <= mStratXN)
		{
			vecDir.x = mCameraSpeed;
			Home.mHomeCamera.MoveCanerEx(vecDir);
		}
		
		if (curPos.y >= mStratYP)
		{
			vecDir.y = -mCameraSpeed;
			Home.mHomeCamera.MoveCanerEx(vecDir);
		}
		
		if (curPos.y <= mStratYN)
		{
			vecDir.y = mCameraSpeed;
			Home.mHomeCamera.MoveCanerEx(vecDir);	
		}
		
		if (vecDir.x != 0 || vecDir.y != 0)
		{
			if (mUpdatePos)
			{
				mUpdateUIpos = true;
				
				Home.mHomeScirpt.MoveBuildEx(TouchPos);
			}
		}
		else if (!mUpdatePos)
		{
			// Once scrolling stops outside a drag, later calls return early.
			mUpdateUIpos = false;
		}
	}
	
	public void ScaleSelf()
	{
		// 建筑缩放动画
		mTween.TweenRotFrom( mTabID );
	}
	
	/// <summary>
	/// Outside the player's own home the info goes to the friend UI, and no selection flags are
	/// set.
	/// </summary>
	void ClickBuild()
	{
		// 建筑缩放动画
		mTween.TweenRotFrom( mTabID );

		HaloBuildHelper.OnBuildSelect( mGUID );
		
		// 隐藏掉拉起
		if (BuildFinishUI_List.mBuildFinishUI != null)
		{
			BuildFinishUI_List.mBuildFinishUI.MoveShowBuildName(false);
		}
		
		// show HomeUI FunBtnList
		if (! HomeDataSource.IsInSelfHome())
		{
			GameObject go = UIMgr.GetInstence().GetUIObject(PathConfig.FriendMainUI);
			go.GetComponent<FriendHomeMainUI>().ShowBuildInfo(mGUID);
			return;
		}
		
		HomeUIBase homeUIbase = HomeUIBase.GetHomeUIBase(HomeUIType.ArrowUI);
		if (homeUIbase && homeUIbase.gameObject)
		{
			homeUIbase.gameObject.GetComponent<BuildArrowUI>().Show(mGUID, mIndex);
			HaloBuildHelper.OnBuildSelect( mGUID );
		}
		
		// Deselects all buildings so that only this one has mbClick set.
		Home.mHomeScirpt.SetBuildObjInfoClick(false);
		mAllClick = true;
		mbClick = true;

		Home.mHomeScirpt.HideBuildUI();
		
		homeUIbase = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
		if (homeUIbase)
		{
			homeUIbase.SetActive(true);
		}
		
		Home.mHomeScirpt.SetBuildFunUIGUID(mGUID, mIndex, true);
		
		// 播放自机的点击效果
		BulidField tab = Table<BulidField>.GetField(mTabID);
		// The sound is picked by the table's building type, and the parent needs an AudioSource.
		transform.parent.audio.clip = PlayNormalSound.sbuilding_TouchAry[tab.mType];
		transform.parent.audio.Play();
		
		// 发送消息下delele tips 提示需要显示
		EventMgr.FireEvent(EventEnum.OnChangeUI, new object[]{false});
	}
	
	// 移动建筑操作 开始
	void MoveBuildBegin()
	{
		// 显示方格 start
		Home.mHomeScirpt.mMapGrid.SetActive(true);
		// 显示方格 end
		
		bMove = true;
		Home.IsMove = true;
		
		HaloBuildHelper.OnEnterBuildBuildAndMoveState();
		
		// OverlookIdle is what OnDrop checks, so the drop after any drag is processed.
		HomeCamera.Type = HomeCameraType.HomeCamera_OverlookIdle;

   		HomeUIBase FunUI = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
		
		if (FunUI.Active())
		{
			FunUI.SetActive(false);
		}
	}
	
	/// 移动建筑操作 结束
	/// 1、需要将建筑操作回到就绪装态
	/// 2、移动失败，只将编辑框隐藏，地图点隐藏
	/// 3、移动还生，模拟点击操作
	void MoveBuildEnd(bool bMoveSucc)
	{
		// 将相机姿态切换到就绪态
		HomeCamera.Type = HomeCameraType.HomeCamera_NormalIdle;
		
		// 建筑根点移动结束
		HaloBuildHelper.OnLeaveBuildBuildAndMoveState();
		
		// 非编辑状态下移动地图点不现实
		if (!Home.CreateMove)
		{
			Home.mHomeScirpt.mMapGrid.SetActive(false);
		}

		// 移动成功
		if (bMoveSucc)
		{
			// 不是建造模式必须主动模拟拉起消息。否则在建造模式下需要先把它置 flase
			Home.IsMove = false;		//  非编辑状态下需要设置为 falve 建筑才能正确点击， 在 bMove 为 true 情况下 mAllClick 不能更新。
			// 否则只能回调
			bMove = false;	// 建造模式在 Home 中进行了条件处理
			
			// 先将建筑更新之后才发送消息
			mAllClick = false;
			// With the flags cleared, the replayed click selects the moved building or sends its
			// message, as a tap would.
			OnClick();
		}
	}
	
	public void OnClickBuild()
	{
		OnClick();
	}
}
