/*
 * A formation slot that shows the ship placed in it, or its number object when empty, and refuses
 * drops until the player reaches the level stored under GameConfig key 190 + mIndex. Start reads
 * that requirement once and greys the slot while it is unmet. Pressing centres the sign and makes
 * it the UIDragObject target, and release puts it back and calls MouseUp. A dropped bar goes to
 * Formation.OnDragUp and a dropped slot to SwapSlot. Trigger enter and exit swap the hover
 * background.
 */
using UnityEngine;

public class FormationSlot : MonoBehaviour {
	/// <summary>
	/// 上下阵插槽背景
	/// </summary>
	public UISprite        		mSlotBk;
	/// <summary>
	/// 上下阵插槽飞行器标志
	/// </summary>
	public UISprite				mSlotSign;
	
	/// <summary>
	/// 等级要求
	/// </summary>
	public UILabel				mLevelRequirement;

	public UILabel				mLabel;
	/// <summary>
	/// 编队阵型的槽位
	/// </summary>
	public Formation			mFormation;
	
	
	/// <summary>
	/// 槽位号
	/// </summary>
	public int					mIndex;
	
	/// <summary>
	/// bkFrameRule
	/// </summary>
	public string				mBkNormal;
	public string				mBkHover;
	
	
	private ShipData 			mShip;  //显示的飞行器
	
	/// <summary>
	/// Set only by UpdateLvReq from Start and only ever raised to true, so a level gained while the
	/// slot exists is not picked up here.
	/// </summary>
	private bool				bLevelReady = false; //掉落位置等级要求
	
	public UILabel				mEyeText;
	public TweenScale			tweenScale;
	public GameObject newSign;

	public GameObject number;
	
	private Vector3				mSignPos = new Vector3(0.0f, 0.0f, 0.0f);

	public ShipData Ship {
		get {
			return mShip;
		}
		set {
			mShip = value;
			// A null ship empties the slot, clearing the label and sign and showing the number
			// object instead.
			if(mShip != null) {
				number.SetActive(false);
				if (mShip.mMain) {
					LeadShipField tableInfo = Table<LeadShipField>.GetField(mShip.mTableID);
					if (tableInfo != null) {
						mLabel.text = tableInfo.name;
						// Logs a missing atlas and leaves the sign's atlas as it was.
						if(!Formation.AtlasDic.ContainsKey(tableInfo.atlasName))
						{
							Debug.Log("Atlas Not Load " + tableInfo.atlasName + " " + Time.time);
						}
						else
						{
							mSlotSign.atlas = Formation.AtlasDic[tableInfo.atlasName];
						}
						mSlotSign.spriteName = tableInfo.spriteName;
					}
				}else{
					// The troop type is first mapped to a ChildShipField table ID before lookup.
					ChildShipField tableInfo = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType((uint)mShip.mTableID));
					if(tableInfo != null){
						mLabel.text = tableInfo.mName;
						mSlotSign.atlas = Formation.AtlasDic[tableInfo.atlasName];
						mSlotSign.spriteName = tableInfo.spriteName;
					}
				}
			}else{
				mLabel.text = string.Empty;
				mSlotSign.atlas = null;
				mSlotSign.spriteName = string.Empty;
				number.SetActive(true);
			}
		}
	}

	void Start () {
		if(mSlotBk == null)
		{
			Debug.LogError("[错误].[飞机槽背景对象为空].[UISprite mSlotBk = null].[Obj名称:" + this.gameObject.name + "]");
		}
		if(mSlotSign == null)
		{
			Debug.LogError("[错误].[飞机槽前景对象为空].[UISprite mSlotSign = null].[Obj名称:" + this.gameObject.name + "]");
		}
		// UpdateLvReq must run before UpdateSlotLvState, which reads bLevelReady.
		UpdateLvReq();
		UpdateSlotLvState();
		mSignPos = mSlotSign.transform.localPosition;
	}

	void OnClick() {
		if(mShip != null){
			mFormation.ShowTip(mShip.mTableID, mShip.mMain, mIndex, true);
		}
	}
	
	void OnPress(bool pressed) {
		if(pressed) {
			// The sign is moved to the slot centre, keeping its depth, and made the drag target.
			mSlotSign.transform.localPosition = new Vector3(0, 0, mSignPos.z); 
			this.GetComponent<UIDragObject>().target = mSlotSign.transform;
			UITweener tween = mSlotSign.GetComponent<UITweener>();
			(mSlotSign.GetComponent<BoxCollider>() as BoxCollider).enabled = true;
			if(tween != null) {
				tween.enabled = false;
			}
		} else {
			// Release restores the sign captured in Start and resumes its tween.
			mSlotSign.transform.localPosition = mSignPos; 
			UITweener tween = mSlotSign.GetComponent<UITweener>();
			(mSlotSign.GetComponent<BoxCollider>() as BoxCollider).enabled = false;
			if(tween != null) {
				tween.enabled = true;
			}
			mFormation.MouseUp();
		}
	}
	
	public void Pick(){
		mSlotBk.color = Color.green;
	}
	
	public void Cancel(){
		mSlotBk.color = Color.white;
	}
	
	void OnDrop(GameObject obj) {
		FormationBar bar = obj.GetComponent<FormationBar>();
		FormationSlot slot = obj.GetComponent<FormationSlot>();
		UIDragObject drag = obj.GetComponent<UIDragObject>();
		// A bar's UIDragObject is enabled only by FormationBar.BeginDrag, so a bar in scroll mode
		// is rejected here.
		if(drag == null) {
			return;
		}//加一层判断 防止在界面关闭后调用 OnDrop
		if(!drag.enabled) {
			return ;
			}
		// Example: mIndex 2 reads key 192. With a requirement of 15 and player level 10, the drop
		// is refused and a tip shows 15.
		if (!bLevelReady) {
			int lvRequire = (int)GameConfigField.GetValue((GameConfigKeys)(190+mIndex));
			string strName = string.Format(StrDicField.GetStr(STRDIC_TYPE.DisposeLvNotEnough),lvRequire.ToString());
			CommonTip.PushMsg(strName);
			return ;
		}
		if(bar != null) {
            mFormation.OnDragUp(mIndex, bar);
        
		} else if(slot != null) {
			// Swaps this slot with the source slot's index. Dropping a slot onto itself passes
			// equal indices.
			mFormation.SwapSlot(mIndex, slot.mIndex);
		}else{
		}
	}
	
	/// <summary>
	/// Colliders carrying a UISprite with no sprite name, such as an empty slot's sign, cause no
	/// hover.
	/// </summary>
	void OnTriggerEnter(Collider col){
		UISprite sp = col.GetComponent<UISprite>();
		if(sp != null && string.IsNullOrEmpty(sp.spriteName)){
			return ;
		}
		mSlotBk.spriteName = mBkHover;
		mSlotBk.MakePixelPerfect();
		// Reapplies the level-lock grey and label after the background sprite changes.
		UpdateSlotLvState();
	}
	void OnTriggerExit(Collider col){
		mSlotBk.spriteName = mBkNormal;
		mSlotBk.MakePixelPerfect();
		UpdateSlotLvState();
	}
	
	/// <summary>
	/// Gives callers the same reset as OnTriggerExit without needing a collider.
	/// </summary>
	public void RecoverBgPic(){
		mSlotBk.spriteName = mBkNormal;
		mSlotBk.MakePixelPerfect();
		UpdateSlotLvState();
	}
	
	/// <summary>
	/// Example: a player at level 20 against a requirement of 20 becomes ready, because the
	/// comparison is inclusive.
	/// </summary>
	private void UpdateLvReq() {
		int nowLv = Player.PlayerBase.muLevel;
		int lvRequire = (int)GameConfigField.GetValue((GameConfigKeys)(190+mIndex));
		if(nowLv >= lvRequire)
		{
			bLevelReady = true;
		}
	}
	
	/// <summary>
	/// A locked slot greys the background and number, shows the requirement text and hides
	/// mEyeText. Ready slots do the reverse.
	/// </summary>
	private void UpdateSlotLvState() {
		GameTool.SetImgGray(mSlotBk, !bLevelReady);
		GameTool.SetImgGray(number.GetComponent<UISprite>(), !bLevelReady);
		mLevelRequirement.gameObject.SetActive(!bLevelReady);
		if (!bLevelReady) {
			int lvRequire = (int)GameConfigField.GetValue((GameConfigKeys)(190+mIndex));
			string strName = string.Format(StrDicField.GetStr(STRDIC_TYPE.DisposeLvNotEnoughSlot),lvRequire.ToString());
			mLevelRequirement.text = strName;
			mEyeText.gameObject.SetActive(false);
		} else {
			mEyeText.gameObject.SetActive(true);
		}
	}

}
