/*
 * A roster bar that shows one ship's icon, name, count, command and level, filled from table data
 * whenever Ship is assigned. A press starts a gesture that Update classifies once the summed drag
 * offset reaches sensitive: a near-horizontal or downward drag hands control to the scrolling
 * panel, while any other drag lifts the ship sign so it can be dropped on a FormationSlot. Release
 * undoes either mode, restores the sign and tells Formation through PressDragPanel(false) and
 * MouseUp. A plain click asks Formation for the ship's tip.
 */
using UnityEngine;
using System;

public class FormationBar : MonoBehaviour {
	public UISprite 	mBarBk;
	/// <summary>
	/// bar飞机标志
	/// </summary>
	public UISprite 	mShipSign;
	
	/// <summary>
	/// bar飞机名称
	/// </summary>
	public UILabel 		mShipName;
	
	/// <summary>
	/// bar飞机数量
	/// </summary>
	public UILabel 		mShipNumber;

    //队伍显示
    public UILabel CommandText;

    public UILabel shipLevel;

	
	public Formation	mFormation;
	
	public int					mIndex;
	
	
	private ShipData 			mShip;  //队伍内信息
	/// <summary>
	/// Built once per instance from the string table and prefixed to the troop level that the Ship
	/// setter shows.
	/// </summary>
	private String			    levelStr =  StrDicField.GetStr(STRDIC_TYPE.LVStringEx)+":";
	/// <summary>
	/// Starts at 5, and the Number setter hides the whole bar once it drops to zero or below.
	/// </summary>
	private int 				mNumber = 5; //显示数量
	
	/// <summary>
	/// Set once per press, after Update has chosen scroll or drag, and cleared on release.
	/// </summary>
	private bool 				mJudgmentDone = false;
	private bool				mDraging = false;
	
	private Transform			mSpriteTransCache = null;
	/// <summary>
	/// Captured in Start and written back on release, so the sign snaps home after being dragged.
	/// </summary>
	private Vector3				mSignPos = new Vector3(0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// 偏移量判断取消敏感度
	/// Unity3d偏移最小值 >= 1.414，Unity默认为18、32较合适
	/// 但因为做了偏移缩放，应稍微调小
	/// </summary>
	[SerializeField]
	private float sensitive = 5f;
	/// <summary>
	/// Sum of drag deltas since the press. It grows only until the gesture is classified.
	/// </summary>
	Vector2 mJudgmentOffset = new Vector2(0.0f, 0.0f);
	
	/// <summary>
	/// 横向判定角
	/// </summary>
	[SerializeField]
	private float horAngle;

	/// <summary>
	/// Fetches mShipSign.transform on first access and keeps it in mSpriteTransCache.
	/// </summary>
	Transform SpriteTrans
	{
		get
		{
			if(mSpriteTransCache == null)
			{
				mSpriteTransCache = mShipSign.transform;
			}
			return mSpriteTransCache;
		}
	}
	
	/// <summary>
	/// Main ships are looked up by mTableID in LeadShipField and leave count, command and level
	/// blank. Other ships map their troop type to a ChildShipField ID. When the lookup returns
	/// null, every label keeps its previous text.
	/// </summary>
	public ShipData Ship {
	
		get {
			return mShip;
		}
		set {
			mShip = value;
			if (mShip.mMain) {
				LeadShipField tableInfo = Table<LeadShipField>.GetField(mShip.mTableID);
				
				if (tableInfo != null) {	
					mShipName.text = tableInfo.name;
					mShipNumber.text = string.Empty;
                    CommandText.text = string.Empty;
                    shipLevel.text = string.Empty;
					mShipSign.atlas = Formation.AtlasDic[tableInfo.atlasName];
					mShipSign.spriteName = tableInfo.spriteName;
				}
			}else{
				ChildShipField tableInfo = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)mShip.mTableID));
				if(tableInfo != null){
					mShipName.text = tableInfo.mName;
					mShipNumber.text = string.Empty + mShip.LeftNum;

                    // Command is computed against the current TalentOperator.TalentData.
                    CommandText.text = tableInfo.GetCommand(TalentOperator.TalentData).ToString();
                    shipLevel.text = levelStr + TroopInterface.GetTroopsLv((uint)mShip.mTableID).ToString();
					mShipSign.atlas = Formation.AtlasDic[tableInfo.atlasName];
					mShipSign.spriteName = tableInfo.spriteName;
				}
			}
		}
	}
	
	/// <summary>
	/// Example: setting 0 hides the bar, while setting 3 shows it with "3" in the count label.
	/// </summary>
	public int Number {
		get {
			return mNumber;
		}
		set {
			mNumber = value;
			if(mNumber <= 0) {
				this.gameObject.SetActive(false);
			}else{
				this.gameObject.SetActive(true);
			}
			mShipNumber.text = string.Empty + mNumber;
		}
	}
	

	// Use this for initialization
	void Start () {
		if(mBarBk == null)
		{
			Debug.LogError("[错误].[按钮条背景对象为空].[UISprite mBarBk = null].[Obj名称:" + this.gameObject.name + "]");
		}
		if(mShipSign == null)
		{
			Debug.LogError("[错误].[按钮条飞行器标志对象为空].[UISprite mShipSign = null].[Obj名称:" + this.gameObject.name + "]");
		}
		if(mShipName == null)
		{
			Debug.LogError("[错误].[飞行器名称对象为空].[UILabel mShipName = null].[Obj名称:" + this.gameObject.name + "]");
		}
		if(mShipNumber == null)
		{
			Debug.LogError("[错误].[飞行器数量对象为空].[UILabel mShipNumber = null].[Obj名称:" + this.gameObject.name + "]");
		}
		// The sign position must be captured here, before any release writes mSignPos back.
		mSignPos = mShipSign.transform.localPosition;
		mShipNumber.text = string.Empty + Number;
	}
	

	
	// Update is called once per frame
	void Update () {
		if(mDraging == true) {
			if(mJudgmentDone == false) {
				// Worked example with sensitive 5 and horAngle 30: an offset of (4,3) has
				// magnitude 5 and angle 36.9, and y is positive, so it becomes a ship drag. (3,-4)
				// scrolls because y is negative. (-5,1) has an angle of 168.7, so 180 minus that
				// is 11.3, which is under 30, and it scrolls.
				if(mJudgmentOffset.magnitude >= sensitive) {
					float a = Vector2.Angle(Vector2.right, mJudgmentOffset);
					if(a < horAngle || (180f - a) < horAngle || mJudgmentOffset.y < 0) {
						//Drag Panel
						BeginScroll();
					}else{
						//Drag Ship
						BeginDrag();
					}
					// Classification happens once per press, and OnDrag stops summing after it.
					mJudgmentDone = true;
				}
			}
		}
	}
	
	void OnClick() {

		// The tip is skipped while the gesture is in drag or scroll state. The -1 index differs
		// from FormationSlot, which passes its own mIndex and true.
		if(mDraging == true || mScrolling == true) return;

		mFormation.ShowTip(mShip.mTableID, mShip.mMain, -1);

	}
	
	void OnDrag(Vector2 delta) {
		if(mJudgmentDone == false) {
			mJudgmentOffset += delta;
		}
	}
	private bool mScrolling = false;
	void OnPress(bool pressed) {
		
		// On press both drag components are switched off, so neither moves anything until Update
		// classifies the gesture. The sign collider is enabled and its tween paused so the sign
		// stays put.
		if(pressed) {

			mDraging = true;
			
			mJudgmentOffset.x = 0f;
			mJudgmentOffset.y = 0f;
			
			//Disable TweenPosition
			this.GetComponent<UIDragObject>().enabled = false;
			this.GetComponent<UIDragPanelContents>().enabled = false;
			
			UITweener tween = mShipSign.GetComponent<UITweener>();
			(mShipSign.GetComponent<BoxCollider>() as BoxCollider).enabled = true;
			if(tween != null) {
				tween.enabled = false;
			}
		}else{
			(mShipSign.GetComponent<BoxCollider>() as BoxCollider).enabled = false;

			mShipSign.transform.localPosition = mSignPos; 
			UITweener tween = mShipSign.GetComponent<UITweener>();
			if(tween != null) {
				tween.enabled = true;
			}
			
			mFormation.PressDragPanel(false);
			
			mJudgmentDone = false;
			mDraging = false;
			mScrolling = false;
			//隐藏
			mFormation.MouseUp();
		}
	}
	
	/// <summary>
	/// Panel scrolling is stopped first. The UIDragObject is then enabled, aimed at the sign and
	/// sent a synthetic OnPress(true), because the real press arrived while it was disabled.
	/// </summary>
	void BeginDrag() {
		mFormation.ActiveDragPanel(false);
		
		//激活DragObject
		UIDragObject dragObj = this.GetComponent<UIDragObject>();
		dragObj.enabled = true;

		//target设置
		dragObj.target = mShipSign.transform;
		dragObj.FixTargetPosition();
		//触发拖拽
		dragObj.OnPress(true);

		//关闭DragPanel
		UIDragPanelContents dragPanel = this.GetComponent<UIDragPanelContents>();
		dragPanel.enabled = false;
		mDraging = true;
	}
	
	/// <summary>
	/// Clearing the drag target stops the sign from following the pointer. mScrolling then keeps
	/// OnClick from firing a tip.
	/// </summary>
	void BeginScroll() {
		//关闭DragObject
		UIDragObject dragObj = this.GetComponent<UIDragObject>();
		dragObj.enabled = false;
		
		dragObj.target = null;
		
		//激活DragPanel
		UIDragPanelContents dragPanel = this.GetComponent<UIDragPanelContents>();
		dragPanel.enabled = true;
		
		mFormation.ActiveDragPanel(true);
		
		mFormation.PressDragPanel(true);
		mScrolling = true;
	}
	
	/// <summary>
	/// Something dropped onto this bar is forwarded only when it carries a FormationSlot. Drops
	/// from other bars are ignored.
	/// </summary>
	void OnDrop(GameObject obj) {
		FormationBar bar = obj.GetComponent<FormationBar>();
		FormationSlot slot = obj.GetComponent<FormationSlot>();
		if(bar != null) {
		}else if(slot != null) {
			mFormation.DropEvent(obj);
		}else{
		}
	}
	
	/// <summary>
	/// Pick and Cancel tint the background green or back to white.
	/// </summary>
	public void Pick(){
		mBarBk.color = Color.green;
	}
	
	public void Cancel(){
		mBarBk.color = Color.white;
	}
}
