/*
 * Draws the battle's screen-space overlay, all parented under this panel: floating numbers and
 * words for skill hits, buffs, misses and heals, item drop icons, per-ship hp bars and ship info
 * widgets. LoadResources fetches the prefabs one after another and must finish before InitHpBars,
 * InitShipInfos, Hit or ShowDrop use them. Start loads the drop atlases and picks the battle
 * camera. Every placement goes through ConvertPoint, which maps a world position into this panel's
 * local UI coordinates. Hp bar and ship info slots share one ship index with
 * SkillEffect.mSelfIndex, and FixedUpdate keeps them following their ships once the matching Init
 * method has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoPanel : MonoBehaviour 
{
	/// <summary>
	/// Read by ConvertPoint; Start overwrites it with BattlePlayer.BattleCamera, so any value set
	/// in the inspector is replaced.
	/// </summary>
	public Camera mBattleCamera;
	
	/// <summary>
	/// Added to the converted ship position to place each hp bar; only x and y are used, and the
	/// depth comes from hpDepth.
	/// </summary>
	public Vector3 mHpOffset;
	/// <summary>
	/// Its x and y shift skill words, buff words and number labels away from the target; SkillOut
	/// and OnAddBuf also add its z, but ShowDamage then receives a fixed z.
	/// </summary>
	public Vector3 mSkillOffset;

	public BigSkillManager mBigSkillMgr;
	public bool enableBigSkillBar = true;
	
	/// <summary>
	/// Resources paths read by the Load*Num and LoadBuff coroutines; the *BundleDir fields are
	/// instead joined to Game.LanguageText and loaded through AssetLoader.
	/// </summary>
	public string mDamageDir;
	public string mSpellEffDir;
	public string mHealthCriDir;
	public string mReboundDir;					//对自己造成的伤害  
	public string mHpDir;
	public string mShipInfoDir;
	public string mDropDir;
	public string mHpBundleDir;
	public string mShipInfoBundleDir;
	public string mDropBundleDir;
	public string CriticalDir;
	public string AbsorbDir;
	public string mAddBufDir;

	public GameObject mDamagePrefab;
	public GameObject mHealPrefab;
	public GameObject mHealthCritPrefab;
	public GameObject mReboundPrefab; 			//对自己造成的伤害  
	public GameObject mShipInfoPrefab;
	public GameObject mHpBarPrefab;
	public GameObject mDropPrefab;
	public GameObject mCriticalPrefab;
	public GameObject mAbsorbPrefab;
	public GameObject mAddBufPrefab;

	/// <summary>
	/// Slots sized to twice BattleBody.MAX_PLAYER_FIGHTING_NUM, indexed by the same ship index as
	/// InitHpBars' array and SkillEffect.mSelfIndex; a null transform hides that slot's bar and
	/// info widget.
	/// </summary>
	Transform[] mShipTrans = new Transform[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
	HpBar[]  mHpBars = new HpBar[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
	BattleShipInfo[] mShipInfos = new BattleShipInfo[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
	/// <summary>
	/// Each drop icon and floating label created here is kept so that ClearDrops and ClearNumbers
	/// can destroy them in bulk.
	/// </summary>
	List<GameObject> mDrops = new List<GameObject>();
	List<GameObject> mFloatNums = new List<GameObject>();
	/// <summary>
	/// A bar stays hidden until its ship has been hit once; Hit sets the flag and ResetHpLocks
	/// clears every flag.
	/// </summary>
	bool[] bHpBarLocks = new bool[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
	/// <summary>
	/// Atlases for drop icons, filled by LoadDropItems and looked up by atlas name in ShowDrop.
	/// </summary>
	Dictionary<string, UIAtlas> mAtlasDic = new Dictionary<string, UIAtlas>();

	public float numberDepth;													//伤害 
	public float dropDepth;
	public float infoDepth;
	public float hpDepthNormal;													//血条深度 (正常
	public float hpDepthFilePlay = -10000f;										//(录像
	/// <summary>
	/// Added to each hp bar's z; chosen once in Start from the replay value or the normal value.
	/// </summary>
	float hpDepth;
	/// <summary>
	/// Set by InitHpBars and InitShipInfos; until they run, FixedUpdate does no per-step
	/// repositioning.
	/// </summary>
	bool bHpUpdateLock;
	bool bSIUpdateLock;
	Transform mSelfTrans;

	/// <summary>
	/// Runs as a coroutine. The drop atlases finish loading before the locks are reset and the
	/// camera is fetched, and the camera must be set before UpdateHpPos because ConvertPoint reads
	/// it.
	/// </summary>
	IEnumerator Start()
	{
		if (BattlePlayer.Replay)
		{
			hpDepth = hpDepthFilePlay;
		}
		else
		{
			hpDepth = hpDepthNormal;
		}

		yield return StartCoroutine(LoadDropItems());
		ResetHpLocks();

		mBattleCamera = BattlePlayer.BattleCamera;
		mSelfTrans = transform;
		UpdateHpPos();
	}

	/// <summary>
	/// Repositions bars and info widgets on each physics step so they follow moving ships.
	/// </summary>
	void FixedUpdate()
	{
		if (bHpUpdateLock) 
		{
			UpdateHpPos();
		}
		if (bSIUpdateLock)
		{
			UpdateShipInfos();
		}
	}

	/// <summary>
	/// 加载掉落物品资源
	/// </summary>
	/// <returns></returns>
	IEnumerator LoadDropItems()
	{
		// One entry per drop, at the same index as in BattleManager.Drops, in the form
		// "atlasName:imageName"; drops that are neither items nor equipment leave their entry
		// null.
		string[] dirArray = new string[BattleManager.Drops.Count];
		
		for (int i = 0; i < BattleManager.Drops.Count; i++) 
		{
			BattleDrop drop = BattleManager.Drops[i];
			if (drop.mDropType == DROP_TYPE.DROP_ITEM)
			{
				ItemField item = Table<ItemField>.GetField(drop.mDropID);
				dirArray[i] = item.mItemAltasName + ":" + item.mImageName;
			}
			else if (drop.mDropType == DROP_TYPE.DROP_EQUIP)
			{
				EquipField ef = Table<EquipField>.GetField(drop.mDropID);
				dirArray[i] = ef.mEquipAltasName + ":" + ef.mImageName;
			}
		}

		AtlasLoader al = new AtlasLoader();
		yield return StartCoroutine(al.Load(dirArray));

		// Dictionary.Add throws if the loader returns the same key twice; ShowDrop later indexes
		// this dictionary by the bare atlas name.
		foreach (KeyValuePair<string, GameObject> pair in al.UIAtlases) 
		{
			mAtlasDic.Add(pair.Key, pair.Value.GetComponent<UIAtlas>());
		}
	}

	/// <summary>
	/// Shows a skill's skillOutWord above the target using the heal prefab and, when enabled, first
	/// queues a big-skill bar. A null release or target does nothing; an unknown skill ID is
	/// logged, and only the bar is added.
	/// </summary>
	public void SkillOut(SkillRelease sr, Transform tarTrans)
	{
		if (sr == null || tarTrans == null)
		{
			return;
		}

		if (enableBigSkillBar)
		{
			mBigSkillMgr.AddNewBar((int)sr.mSkill);
		}

		//技能
		SpellField skillFiled = Table<SpellField>.GetField((int)sr.mSkill);
		if (skillFiled == null)
		{
			Debug.LogError("{BattleInfoPanel}.{Hit}.{不存在的技能ID：" + sr.mSkill + "}");
		}
		if (skillFiled != null && !string.IsNullOrEmpty(skillFiled.skillOutWord))
		{
			Vector3 point = ConvertPoint(tarTrans.position);
			GameObject go = BattleObjectCache.Inst.CreateInst(mHealPrefab);		
			go.SetActive(true);
			DamageNumber dn = go.GetComponent<DamageNumber>();
			go.transform.parent = mSelfTrans;
			go.transform.localScale = Vector3.one;
			// Only x and y of this position reach ShowDamage, which gets a z of 100.
			Vector3 vec3ScrPos = new Vector3(point.x + mSkillOffset.x,point.y + mSkillOffset.y,point.z + mSkillOffset.z);
			dn.ShowDamage(skillFiled.skillOutWord, new Vector3(vec3ScrPos.x,vec3ScrPos.y,100), true);
			mFloatNums.Add(go);
		}
	}

	/// <summary>
	/// Works like SkillOut but shows a buff's mszOutWord with the add-buff prefab at z 0; an
	/// unknown buff ID is logged and shows nothing.
	/// </summary>
	public void OnAddBuf(int nBufID, Transform tarTrans)
	{
		if (tarTrans == null)
		{
			return;
		}

		BuffField buffFiled = Table<BuffField>.GetField(nBufID);
		if (buffFiled == null)
		{
			Debug.LogError("{BattleInfoPanel}.{OnAddBuf}.{不存在的BUFID：" + nBufID + "}");
		}
		if (buffFiled != null && !string.IsNullOrEmpty(buffFiled.mszOutWord))
		{
			Vector3 point = ConvertPoint(tarTrans.position);
			GameObject go = BattleObjectCache.Inst.CreateInst(mAddBufPrefab);		
			go.SetActive(true);
			DamageNumber dn = go.GetComponent<DamageNumber>();
			go.transform.parent = mSelfTrans;
			go.transform.localScale = Vector3.one;
			Vector3 vec3ScrPos = new Vector3(point.x + mSkillOffset.x,point.y + mSkillOffset.y,point.z + mSkillOffset.z);
			dn.ShowDamage(buffFiled.mszOutWord, new Vector3(vec3ScrPos.x,vec3ScrPos.y,0f), true);
			mFloatNums.Add(go);
		}
	}
	
	/// <summary>
	/// Tests bits of mEffResult independently, so one effect can produce several labels. Bit 4
	/// shows MISS, bit 2 destroys the hp bar, and bits 32, 64 and 512 each draw their own number.
	/// Example: mEffResult 33 with damage 150 skips the plain heal and damage blocks, shows the
	/// skill hit word if one is set, then shows 150 through the critical prefab and calls
	/// ModifyHpBar once.
	/// </summary>
	public void Hit(SkillEffect se, Transform tarTrans)
	{
		ushort ET = se.mEffResult;

		//技能
		SpellField skillFiled = Table<SpellField>.GetField((int)se.mSkillID);
		if (skillFiled == null)
		{
			Debug.LogError("{BattleInfoPanel}.{Hit}.{不存在的技能ID：" + se.mSkillID + "}");
		}
		if (skillFiled != null)
		{
			//hp伤害
			if ((ET & 1) != 0)
			{
				// Bits 32 and 512 are excluded because their own blocks below show the number.
				// Negative damage is the heal amount and is passed unchanged to ModifyHpBar.
				if ((ET & 32) == 0 && (ET & 512) == 0 && se.mDamage < 0)//治疗
				{	
					//治疗显示
					Vector3 point = ConvertPoint(tarTrans.position);
					GameObject go = BattleObjectCache.Inst.CreateInst(mHealPrefab);		
					go.SetActive(true);
					DamageNumber dn = go.GetComponent<DamageNumber>();
					go.transform.parent = mSelfTrans;
					go.transform.localScale = Vector3.one;
					Vector3 vec3ScrPos = new Vector3(point.x + mSkillOffset.x,point.y + mSkillOffset.y,numberDepth);
					dn.ShowDamage(se.mDamage + "", new Vector3(vec3ScrPos.x,vec3ScrPos.y,100), true);
					UILabel ul = go.GetComponent<UILabel>();
					if (ul != null) 
					{
						ul.color = Color.green;
					}
					//血条
					if (mHpBars[se.mSelfIndex] != null) 
					{
						// Setting the lock lets UpdateHpPos reveal this bar on the next physics
						// step.
						if (se.mSelfIndex < bHpBarLocks.Length)
						{
							bHpBarLocks[se.mSelfIndex] = true;
						}
						mHpBars[se.mSelfIndex].ModifyHpBar(se.mDamage);
					}
					mFloatNums.Add(go);
				}
			}

			//技能
			if ((ET & 1) != 0) 
			{
				if (se.mDamage > 0) 
				{
					if(!string.IsNullOrEmpty(skillFiled.skillHitWord))
					{
						// When bit 512 is set, the rebound block shows its own label instead of
						// the hit word.
						if((ET & 512) == 0)
						{
							Vector3 point = ConvertPoint(tarTrans.position);
							GameObject go = BattleObjectCache.Inst.CreateInst(mDamagePrefab);		
							go.SetActive(true);
							DamageNumber dn = go.GetComponent<DamageNumber>();
							go.transform.parent = mSelfTrans;
							go.transform.localScale = Vector3.one;
							Vector3 vec3ScrPos = new Vector3(point.x + mSkillOffset.x,point.y + mSkillOffset.y,numberDepth);
							dn.ShowDamage(skillFiled.skillHitWord, new Vector3(vec3ScrPos.x,vec3ScrPos.y,100), false);
							UILabel ul = go.GetComponent<UILabel>();
							if (ul != null) 
							{
								ul.color = Color.white;
							}
							mFloatNums.Add(go);
						}
					}
				}
			}
		}

		//伤害显示
		if ((ET & 1) != 0 
		    && (ET & 32) == 0 
		    && (ET & 512) == 0
			&& skillFiled != null && skillFiled.showDamage && se.mDamage > 0)
		{
			Vector3 point = ConvertPoint(tarTrans.position);
			GameObject go = BattleObjectCache.Inst.CreateInst(mDamagePrefab);		
			DamageNumber dn = go.GetComponent<DamageNumber>();
			go.transform.parent = mSelfTrans;
			go.transform.localScale = Vector3.one;
			Vector3 vec3ScrPos = new Vector3(point.x,point.y,numberDepth);
			dn.ShowDamage(se.mDamage + "", new Vector3(vec3ScrPos.x,vec3ScrPos.y,100), true);
			mFloatNums.Add(go);
			//血条
			if (mHpBars[se.mSelfIndex] != null) 
			{
				if (se.mSelfIndex < bHpBarLocks.Length)
				{
					bHpBarLocks[se.mSelfIndex] = true;
				}
				mHpBars[se.mSelfIndex].ModifyHpBar(se.mDamage);
			}
		}
		//回避显示
		if ((ET & 4) != 0)
		{
			Vector3 point = ConvertPoint(tarTrans.position);
			GameObject go = BattleObjectCache.Inst.CreateInst(mDamagePrefab);		
			go.SetActive(true);
			DamageNumber dn = go.GetComponent<DamageNumber>();
			UILabel ul = go.GetComponent<UILabel>();
			if (ul != null) 
			{
				ul.color = Color.blue;
			}
			go.transform.parent = mSelfTrans;
			go.transform.localScale = Vector3.one;
			Vector3 vec3ScrPos = new Vector3(point.x,point.y,numberDepth);
			dn.ShowDamage("MISS", new Vector3(vec3ScrPos.x,vec3ScrPos.y,100), true);
			mFloatNums.Add(go);
		}
		//死亡
		if ((ET & 2) != 0)
		{
			// The bar's GameObject is destroyed but the slot keeps the reference; Unity's
			// overloaded null comparison then treats it as null, so later checks on this slot skip
			// it.
			if (mHpBars[se.mSelfIndex] != null) 
			{
				GameObject.Destroy(mHpBars[se.mSelfIndex].gameObject);
			}
		}
		//暴击
		if ((ET & 32) != 0) 
		{
			// Positive damage uses the critical prefab unless bit 128 is also set, in which case
			// nothing is drawn here; negative damage uses the crit-heal prefab.
			if (se.mDamage > 0)					//Damage
			{ 
				if ((ET & 128) == 0) 
				{
					Vector3 point = ConvertPoint(tarTrans.position);
					point.z = numberDepth;
					GameObject go = BattleObjectCache.Inst.CreateInst(mCriticalPrefab);
					go.transform.parent = mSelfTrans;
					go.transform.localScale = Vector3.one;
					Vector3 vec3ScrPos = new Vector3(point.x, point.y, numberDepth);
					go.transform.localPosition = vec3ScrPos;
					DamageNumber dn = go.GetComponent<DamageNumber>();
					// ShowDamage gets the converted point with z set to numberDepth, the same
					// point just assigned to localPosition.
					dn.ShowDamage(se.mDamage.ToString(),point,true);
					mFloatNums.Add(go);
					//血条
					if (mHpBars[se.mSelfIndex] != null) 
					{
						if (se.mSelfIndex < bHpBarLocks.Length)
						{
							bHpBarLocks[se.mSelfIndex] = true;
						}
						mHpBars[se.mSelfIndex].ModifyHpBar(se.mDamage);
					}
				}
			}
			else if (se.mDamage < 0)				//Heal
			{ 
				Vector3 point = ConvertPoint(tarTrans.position);
				point.z = numberDepth;
				GameObject go = BattleObjectCache.Inst.CreateInst(mHealthCritPrefab);		
				go.transform.parent = mSelfTrans;
				go.transform.localScale = Vector3.one;
				Vector3 vec3ScrPos = new Vector3(point.x, point.y, numberDepth);
				go.transform.localPosition = vec3ScrPos;
				DamageNumber dn = go.GetComponent<DamageNumber>();
				dn.ShowDamage(se.mDamage.ToString(),point,true);
				mFloatNums.Add(go);
				//血条
				if (mHpBars[se.mSelfIndex] != null) 
				{
					if (se.mSelfIndex < bHpBarLocks.Length)
					{
						bHpBarLocks[se.mSelfIndex] = true;
					}
					mHpBars[se.mSelfIndex].ModifyHpBar(se.mDamage);
				}
			}
		}
		// Checked separately from bit 32, so an effect with both bits, positive damage and bit 128
		// clear gets two critical-prefab labels and two ModifyHpBar calls.
		if ((ET & 64) != 0) 
		{
			Vector3 point = ConvertPoint(tarTrans.position);
			point.z = numberDepth;
			GameObject go = BattleObjectCache.Inst.CreateInst(mCriticalPrefab);
			go.transform.parent = mSelfTrans;
			go.transform.localScale = Vector3.one;
			Vector3 vec3ScrPos = new Vector3(point.x, point.y, numberDepth);
			go.transform.localPosition = vec3ScrPos;
			DamageNumber dn = go.GetComponent<DamageNumber>();
			dn.ShowDamage(se.mDamage.ToString(),point,true);
			mFloatNums.Add(go);
			//血条
			if (mHpBars[se.mSelfIndex] != null) 
			{
				if (se.mSelfIndex < bHpBarLocks.Length)
				{
					bHpBarLocks[se.mSelfIndex] = true;
				}
				mHpBars[se.mSelfIndex].ModifyHpBar(se.mDamage);
			}
		}
		//反弹 
		if ((ET & 512) != 0) 
		{
			Vector3 point = ConvertPoint(tarTrans.position);
			point.z = numberDepth;
			GameObject go = BattleObjectCache.Inst.CreateInst(mReboundPrefab);
			go.transform.parent = mSelfTrans;
			go.transform.localScale = Vector3.one;
			Vector3 vec3ScrPos = new Vector3(point.x, point.y, numberDepth);
			go.transform.localPosition = vec3ScrPos;
			DamageNumber dn = go.GetComponent<DamageNumber>();
			dn.ShowDamage(se.mDamage.ToString(),point,true);
			mFloatNums.Add(go);
			//血条
			if (mHpBars[se.mSelfIndex] != null) 
			{
				if (se.mSelfIndex < bHpBarLocks.Length)
				{
					bHpBarLocks[se.mSelfIndex] = true;
				}
				mHpBars[se.mSelfIndex].ModifyHpBar(se.mDamage);
			}
		}
	}
	
	/// <summary>
	/// Spawns a drop icon at the target's screen position at dropDepth and hands the widget that
	/// start point. An atlas name that LoadDropItems did not load makes the dictionary lookup throw
	/// KeyNotFoundException; an unknown ID leaves the icon without a sprite.
	/// </summary>
	public void ShowDrop(int itemID, DROP_TYPE dropType, Transform tarTrans)
	{
		GameObject go = BattleObjectCache.Inst.CreateInst(mDropPrefab);		
		go.SetActive(true);
		mDrops.Add(go);
		go.transform.parent = transform;
		Vector3 point = ConvertPoint(tarTrans.position);
		go.transform.localPosition = new Vector3(point.x, point.y, dropDepth);
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.Euler(0, 0, 0);
		BattleDropWidget dropWidget = go.GetComponent<BattleDropWidget>();
		dropWidget.SetAnimPos(go.transform.localPosition);
		if (dropType == DROP_TYPE.DROP_ITEM)
		{
			ItemField itemField = Table<ItemField>.GetField(itemID);
			if (itemField != null)
			{
				dropWidget.SetIcon(mAtlasDic[itemField.mItemAltasName], itemField.mImageName);	
			}
		}
		else if (dropType == DROP_TYPE.DROP_EQUIP)
		{
			EquipField equipField = Table<EquipField>.GetField(itemID);
			if (equipField != null)
			{
				dropWidget.SetIcon(mAtlasDic[equipField.mEquipAltasName], equipField.mImageName);
			}
		}
	}

	/// <summary>
	/// Destroys the old bars, then gives each non-null ship a bar initialised from BattleManager's
	/// max and default hp for that index; a null ship clears its transform slot. ships must not be
	/// longer than the slot arrays. The locks are reset afterwards, so each new bar stays hidden
	/// until its first hit, and then per-step updates are switched on. Needs mHpBarPrefab from
	/// LoadResources.
	/// </summary>
	public void InitHpBars(GameObject[] ships)
	{
		ClearHpBars();

		for (int i = 0; i < ships.Length; i++) 
		{
			if (ships[i] != null)
			{
				mShipTrans[i] = ships[i].transform;
				GameObject go = Instantiate(mHpBarPrefab) as GameObject;
				go.transform.parent = mSelfTrans;
				go.transform.localScale = Vector3.one;
				mHpBars[i] = go.GetComponent<HpBar>();
				mHpBars[i].Init(BattleManager.GetMaxHpPro(i),BattleManager.GetDefualtHpPro(i));
			}
			else
			{
				mShipTrans[i] = null;
			}
		}
		UpdateHpPos();
		ResetHpLocks();
		bHpUpdateLock = true;
	}

	/// <summary>
	/// Creates one hidden info widget per non-null ship. It relies on InitHpBars having filled
	/// mShipTrans, because UpdateShipInfos skips any slot whose transform is null.
	/// </summary>
	public void InitShipInfos(GameObject[] ships)
	{
		ClearShipInfos();
		
		for (int i = 0; i < ships.Length; i++) 
		{
			if (ships[i] != null)
			{
				GameObject go = Instantiate(mShipInfoPrefab) as GameObject;
				go.transform.parent = mSelfTrans;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				mShipInfos[i] = go.GetComponent<BattleShipInfo>();
				mShipInfos[i].Init(i);
				go.SetActive(false);
			}
			else
			{
				mShipTrans[i] = null;
			}
		}

		bSIUpdateLock = true;
	}

	/// <summary>
	/// Shows a bar only when its ship is active and its lock is set, placing it at the ship's
	/// converted position plus mHpOffset with hpDepth added to z; every other existing bar is
	/// hidden.
	/// </summary>
	void UpdateHpPos()
	{
		for (int i = 0; i < mShipTrans.Length; i++)
		{
			if (mShipTrans[i] != null)
			{
				if (mHpBars[i] != null)
				{
					if (mShipTrans[i].gameObject.activeSelf && bHpBarLocks[i])
					{
						mHpBars[i].gameObject.SetActive(true);
					    Vector3 point = ConvertPoint(mShipTrans[i].position);
						point.x += mHpOffset.x;
						point.y += mHpOffset.y;
						point.z += hpDepth;
  						mHpBars[i].transform.localPosition = point;
					}
					else
					{
						mHpBars[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if (mHpBars[i] != null)
				{
					mHpBars[i].gameObject.SetActive(false);	
				}
			}
		}
	}

	void UpdateShipInfos()
	{
		for (int i = 0; i < mShipTrans.Length; i++)
		{
			if (mShipTrans[i] != null)
			{
				if (mShipInfos[i] != null)
				{
					// Info widgets appear only while BattleUI.ScreenPressed is true and hide again
					// when it is false.
					if (mShipTrans[i].gameObject.activeSelf && BattleUI.ScreenPressed)
					{
						mShipInfos[i].gameObject.SetActive(true);
						Vector3 point = ConvertPoint(mShipTrans[i].position);
						mShipInfos[i].transform.localPosition = new Vector3(point.x, point.y, infoDepth);		
					}
					else
					{
						mShipInfos[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if (mShipInfos[i] != null)
				{
					mShipInfos[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// The destroyed slots keep their references; InitHpBars overwrites the slots whose ships are
	/// present.
	/// </summary>
	void ClearHpBars()
	{
		for (int i = 0; i < mHpBars.Length; ++i)
		{
			if (mHpBars[i] != null)
			{
				Destroy(mHpBars[i].gameObject);
			}
		}
	}

	void ClearShipInfos()
	{
		for (int i = 0; i < mShipInfos.Length; ++i)
		{
			if (mShipInfos[i] != null)
			{
				Destroy(mShipInfos[i].gameObject);
			}
		}
	}

	public void ClearDrops()
	{
		foreach (GameObject item in mDrops)
		{
			if (item != null)
			{
				Destroy(item);
			}
		}
		mDrops.Clear();
	}

	public void ClearNumbers()
	{
		foreach (GameObject item in mFloatNums)
		{
			if (item != null)
			{
				Destroy(item);
			}
		}
		mFloatNums.Clear();
	}

	/// <summary>
	/// WorldToViewportPoint gives x and y from 0 to 1 across the view. y is scaled by
	/// Game.UIScreen.y, and x by that same height times the screen's aspect ratio, so both axes
	/// share one unit. Example: viewport (0.5, 0.25) with UIScreen.y 640 on a 1280x720 screen gives
	/// y 160 and x about 568.9. z stays the camera distance, and callers usually replace it.
	/// </summary>
	Vector3 ConvertPoint(Vector3 vec3D)
	{
		Vector3 vec3 = mBattleCamera.WorldToViewportPoint(vec3D);
		vec3.y *= Game.UIScreen.y;
		vec3.x *= Game.UIScreen.y / Screen.height * Screen.width;
		return vec3;
	}

	void ResetHpLocks()
	{
		for (int i = 0; i < bHpBarLocks.Length; ++i)
		{
			bHpBarLocks[i] = false;
		}
	}

	public delegate void LoadFinished();

	/// <summary>
	/// Each load is awaited before the next starts, and the callback runs only after all of them,
	/// so it must not be null. The first yield delays the work by one frame.
	/// </summary>
	public IEnumerator LoadResources(LoadFinished loadCallBack)
	{
		yield return null;
		yield return StartCoroutine(LoadHpBar());
		yield return StartCoroutine(LoadShipInfo());
		yield return StartCoroutine(LoadDamageNum());
		yield return StartCoroutine(LoadHealNum());
		yield return StartCoroutine(LoadHealthCriNum());
		yield return StartCoroutine(LoadReboundNum());
		yield return StartCoroutine(LoadDrop());
		yield return StartCoroutine(LoadBuff());
		yield return StartCoroutine(LoadCriticalNum());
		yield return StartCoroutine(LoadAbsorbNum());

		loadCallBack.Invoke();
	}

	/// <summary>
	/// If the loaded asset is not a GameObject, the as-cast leaves the prefab null.
	/// </summary>
	IEnumerator LoadHpBar()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(Game.LanguageText + "/" + mHpBundleDir));
		mHpBarPrefab = al.obj as GameObject;
	}

	IEnumerator LoadShipInfo()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(Game.LanguageText + "/" + mShipInfoBundleDir));
		mShipInfoPrefab = al.obj as GameObject;
	}

	/// <summary>
	/// Resources.Load returns null for a missing path, which leaves this prefab null.
	/// </summary>
	IEnumerator LoadDamageNum()
	{
		yield return null;
		mDamagePrefab = Resources.Load(mDamageDir) as GameObject;
	}

	IEnumerator LoadHealNum()
	{
		yield return null;
		mHealPrefab = Resources.Load(mSpellEffDir) as GameObject;
	}
	
	IEnumerator LoadHealthCriNum()
	{
		yield return null;
		mHealthCritPrefab = Resources.Load(mHealthCriDir) as GameObject;
	}
	
	IEnumerator LoadReboundNum()
	{
		yield return null;
		mReboundPrefab = Resources.Load(mReboundDir) as GameObject;
	}
    
    IEnumerator LoadCriticalNum()
    {
        yield return null;
        mCriticalPrefab = Resources.Load(CriticalDir) as GameObject;
    }

    IEnumerator LoadAbsorbNum()
    {
        yield return null;
        mAbsorbPrefab = Resources.Load(AbsorbDir) as GameObject;
    }

	IEnumerator LoadDrop()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(Game.LanguageText + "/" + mDropBundleDir));
		mDropPrefab = al.obj as GameObject;
	}

	IEnumerator LoadBuff()
	{
		yield return null;
		mAddBufPrefab = Resources.Load(mAddBufDir) as GameObject;
	}
}
