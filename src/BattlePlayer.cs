/*
 * Replays a battle whose events were computed in advance, loading its assets first and then
 * animating it on a scaled battle clock. The static entry points tear down any earlier run and
 * create a loader object. The component's Start coroutine then loads the background, ships, spell,
 * sing and buff effects, UI and optional eye effects. Playback starts only once resources are
 * ready and the curtain has been hidden. Each frame, Update advances mTimeCounter and walks
 * BattleManager's event lists with forward-only cursors until the end time, when BattleFinished
 * reports results or shows the curtain. Ship slots run from 0 to twice MAX_PLAYER_FIGHTING_NUM:
 * the first half is the left side, and the rest map onto the right-side anchors by modulo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattlePlayer : MonoBehaviour 
{
	public delegate void BattleBegin();
	public delegate void BattleEndCallBack();
	/// <summary>
	/// Invoked with the slot index when a left-side ship ends its fly-in and has an Animation
	/// component.
	/// </summary>
	public delegate void BattleShipReady(int aIdx);

	/// <summary>
	/// BPlayer reads the BattlePlayer component from this object, BaseResLoadReady activates it,
	/// and both Close and CleanUp destroy it.
	/// </summary>
	public static GameObject mPlayerObj;

	public static UnityEngine.GameObject mUIObj;

	public Camera battleCamera;

	/// <summary>
	/// End points of the fly-in for left-side slots, indexed by slot. mLeftOriList holds the
	/// matching start points. The right lists are indexed by slot modulo MAX_PLAYER_FIGHTING_NUM.
	/// </summary>
	public Transform[]      mLeftList;
	public Transform[]      mRightList;
	public Transform[]      mLeftOriList;
	public Transform[]      mRightOriList;
	public Transform[]      mEyeList;
	/// <summary>
	/// Hard cap on the battle clock. CheckBattleEnd calls BattleFinished once mTimeCounter passes
	/// it, whatever BattleEndTime says.
	/// </summary>
	public float			mTimeLimit;
	/// <summary>
	/// One entry per slot, with the player's side first and the enemy side after it. Slots without
	/// a ship stay null, and every event handler checks for that before touching the ship.
	/// </summary>
	GameObject[]            mShipList = new GameObject[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
	ShipAI[]                mShipAIList = new ShipAI[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];

	public BattleLayout     battleLayout;
	public GameObject       bgRoot;
	private static BattlePlayer   mSelf;

	public string shinnyBundleDir = "Spell/Other/DropFlare";
	public string shinnyPrefabDir = "Spell/Other/DropFlare/DropFlare";
	GameObject mShinnyPrefab;

	/// <summary>
	/// Start sets mResourceReady and CurtainHidden sets mCurtainHidden, in either order. Whichever
	/// of them runs second sets mPlay and mShipEnter, so playback waits for both.
	/// </summary>
	bool mResourceReady = false;
	bool mCurtainHidden = false;
	bool mPlay = false;
	/// <summary>
	/// Spell prefabs keyed by skill ID. LoadSpells inserts a null placeholder before loading, so a
	/// skill that appears in many release events is loaded only once.
	/// </summary>
	Dictionary<uint, GameObject> mSpellDic = new Dictionary<uint, GameObject>();
	Dictionary<uint, GameObject> mHitEffectDic = new Dictionary<uint,GameObject>();
	Dictionary<uint, GameObject> mOutEffectDic = new Dictionary<uint, GameObject>();
	Dictionary<uint, GameObject> mBuffDic = new Dictionary<uint, GameObject>();
	/// <summary>
	/// Stays null until the last step of LoadSpells replaces it with the AtlasLoader result, so
	/// GetBigSkillAtlas can only be used after loading.
	/// </summary>
	Dictionary<string, GameObject> mBigSkillDic = null;
	Dictionary<uint, GameObject> mSingDic = new Dictionary<uint, GameObject>();
	bool mShipEnter = false;
	/// <summary>
	/// Cursors into BattleManager.SkillRelease, SkillSing, SkillBreak and SkillEffect. They only
	/// move forward, so each event fires once per instance.
	/// </summary>
	int mSkillIdx = 0;
	int mSingIndex = 0;
	int mBreakIndex = 0;
	int mEffectIdx = 0;
	/// <summary>
	/// Battle clock, advanced by Time.deltaTime times PlaySpeed. It therefore stands still while
	/// paused and runs faster when accelerated. mPreTime records the clock value at the last UI
	/// time refresh.
	/// </summary>
	float mTimeCounter = 0.0f;
	float mPreTime = 0.0f;
	/// <summary>
	/// When true, ship bundle paths come from BattleManager.mShipResDirList instead of the tables,
	/// and Start hides the accelerate and time UI.
	/// </summary>
	public static bool mIsFormFilePlay = false;
	public static bool mIsBattleing = false;
	public static bool IsBattleing 
	{
		get { return mIsBattleing; }
		set { mIsBattleing=value;}
	}

	/// <summary>
	/// True while a slot's fly-in is pending or running. ResetEnterLock sets every entry, and
	/// PlayEnter clears each one when that slot's move time ends. mMoveTimers counts each slot's
	/// scaled time since its entry time.
	/// </summary>
	bool[] enterLock = new bool[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
	float[] mMoveTimers = new float[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];

	static bool mPause = false;

	/// <summary>
	/// Speed multiplier set through Accelerate. PlaySpeed reports 0 instead of this while paused.
	/// </summary>
	static float mTimeScale = 1f; 

	/// <summary>
	/// Speed level picked by the player, or -1 for normal speed. It is saved to PlayerPrefs per
	/// player GUID in OnDestroy and read back in Start.
	/// </summary>
	int mSpeedLv;
	public static bool mIsReplay;
	DeployField mLineUp;

	///////////////////////////////////////////////////////////////////////////////////////////
    public static BattlePlayer Instante
    {
        get { return BattlePlayer.mSelf; }
        set { BattlePlayer.mSelf = value; }
    }
	
	///<summary>
	///whether the battle is paused
	///</summary>
	public static bool IsPause 
	{
		get {return mPause;}
	}

	///<summary>
	///public call back for battle end call back
	///</summary>
	public static BattleEndCallBack mBECB = null;
	///<summary>
	///public function to play battle
	///</summary>
	public static void Play()
	{
		Play(null, true);
	}
	static bool mIsPlaying = false;
	static bool mHasCal = true;
	/// <summary>
	/// Clears any running instance, then creates a fresh GameObject with a BattleLoader. Passing
	/// hasCalculate as false makes BattleFinished show the curtain instead of BattleUI.BattleEnd,
	/// and makes Close skip the callback.
	/// </summary>
	public static void Play(BattleEndCallBack callback, bool hasCalculate)
	{
		if(mSelf != null)
		{
			CleanUp();
			// Destroy on a component removes only the component, not its GameObject.
			Destroy(mSelf);
		}
		mIsPlaying = true;
		mHasCal = hasCalculate;
		mBECB = callback;
		GameObject player = new GameObject();
		player.AddComponent<BattleLoader>();
	}

	/// <summary>
	/// Starts a recorded battle through BalanceLoader. IsStoryBattle sets the static flag that
	/// later switches ship paths and hides time UI. Unlike Play, it does not clean up an existing
	/// instance first.
	/// </summary>
	public static void PlayFromFile(string dir, BattleEndCallBack callback, bool IsStoryBattle)
	{
		GameObject player = new GameObject("BattleFileLoader");
		player.AddComponent<BalanceLoader>();
		player.GetComponent<BalanceLoader>().mDir = dir;
		player.GetComponent<BalanceLoader>().CallBack = callback;

		mIsFormFilePlay = IsStoryBattle;
	}

	/// <summary>
	/// BPlayer is read through mPlayerObj, so this needs mPlayerObj to be set and to carry a
	/// BattlePlayer.
	/// </summary>
	public static void BaseResLoadReady()
	{
		mPlayerObj.SetActive(true);
		BPlayer.CurtainHidden();
	}

	public static BattleBegin BattlePlay = null;
	public static BattleShipReady mBattleShipReady = null;
	/// <summary>
	/// Uses delegate combination, so registering the same handler twice makes it run twice, and
	/// each UnRegisterBattleFun call removes one copy.
	/// </summary>
	public static void RegisterBattleFun(BattleBegin fun, BattleShipReady readyfun)
	{
		BattlePlay += fun;
		mBattleShipReady += readyfun;
	}
	public static void UnRegisterBattleFun(BattleBegin fun, BattleShipReady readyfun)
	{
		BattlePlay -= fun;
		mBattleShipReady -= readyfun;
	}

	///<summary>
	///close battle
	///</summary>
	public static void Close()
	{
		if (mBECB != null)
		{
            // When hasCalculate was false, the callback is left uncalled here, and mHasCal goes
            // back to true for the next battle.
            if (mHasCal)
            {
                mBECB(); 
                mBECB = null;
            }
			mHasCal = true;
		}
		if (mPlayerObj != null)
		{
			// Order of teardown: the end callback runs, then the player object is destroyed, the
			// UI unloaded, the previous background sound restored, unused assets released and a
			// garbage collection forced.
			GameObject.Destroy(mPlayerObj);
		}

		BattleUI.UnLoad();

        PlayBackSound.RestorePrev(false);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	public static void CleanUp()
	{
		// The clean event fires before the player object is destroyed and the UI is unloaded.
		// mIsPlaying is cleared at the end.
		EventMgr.FireEvent(EventEnum.OnBattlePlayerClean);
		if (mPlayerObj != null)
		{
			GameObject.Destroy(mPlayerObj);
		}
		BattleUI.UnLoad();
		BattleManager.BuffListArchive.Reset();

		mIsPlaying = false;
		Resources.UnloadUnusedAssets();
	}

	public static void SpeedUp()
	{
		if (mSelf != null)
		{
			mSelf.PrivateSpeedUp();
		}
	}

	public static void ShakeCamera()
	{
		// The shake happens only if the battle camera carries a ShakeCamera component.
		ShakeCamera sc = BattleCamera.GetComponent<ShakeCamera>();
		if (sc != null)
		{
			sc.Shake();
		}
	}

	/// <summary>
	/// The int ID is cast to uint to match the keys. The result is null both for unknown IDs and
	/// for IDs whose prefab is still a placeholder.
	/// </summary>
	public static UnityEngine.GameObject GetSkillByID(int skillID)
	{
		if (mSelf.mSpellDic.ContainsKey((uint)skillID))
		{
			return mSelf.mSpellDic[(uint)skillID];
		}
		return null;
	}

	public static UnityEngine.GameObject GetHitEffectByID(int skillID)
	{
		if (mSelf.mHitEffectDic.ContainsKey((uint)skillID))
		{
			return mSelf.mHitEffectDic[(uint)skillID];
		}
		return null;
	}

	public static UnityEngine.GameObject GetSingEffectByID(int skillID)
	{
		if (mSelf.mSingDic.ContainsKey((uint)skillID))
		{
			return mSelf.mSingDic[(uint)skillID];
		}
		return null;
	}

	public static UnityEngine.GameObject GetOutEffectByID(int skillID)
	{
		if (mSelf.mOutEffectDic.ContainsKey((uint)skillID))
		{
			return mSelf.mOutEffectDic[(uint)skillID];
		}
		return null;
	}

	/// <summary>
	/// Keyed by atlas name, which is the bigSkillLabelDic value collected in LoadSpells.
	/// </summary>
	public static UnityEngine.GameObject GetBigSkillAtlas(string atlasName)
	{
		if (mSelf.mBigSkillDic.ContainsKey(atlasName))
		{
			return mSelf.mBigSkillDic[atlasName];
		}
		return null;
	}

	public static UnityEngine.GameObject GetBuffEffectByID(uint buffID)
	{
		if (mSelf.mBuffDic.ContainsKey(buffID))
		{
			return mSelf.mBuffDic[buffID];
		}
		return null;
	}

	/// <summary>
	/// The pause event fires only on a real change and only while an instance exists, so repeated
	/// calls do nothing.
	/// </summary>
	public static void BattlePause(string info)
	{
		if (mSelf != null && mPause == false) 
		{
            mPause = true;
			EventMgr.FireEvent(EventEnum.OnBattlePause);
		}
	}

	public static void BattleContinue(string info)
	{
		if (mSelf != null && mPause == true)
		{
            mPause = false;
			EventMgr.FireEvent(EventEnum.OnBattleContinue);
		}
	}

	public static bool IsPlaying
	{
		get {return mIsPlaying;}
	}

	public static Camera BattleCamera
	{
        get { return (mSelf != null) ? mSelf.battleCamera : null; }
	}

	/// <summary>
	/// Pausing works through this getter. Update and PlayEnter multiply deltaTime by it, so a
	/// result of 0 freezes the battle clock without changing Unity's Time.timeScale. The setter
	/// stores the scale even while paused.
	/// </summary>
	public static float PlaySpeed
	{
		get { return mPause == false ? mTimeScale : 0.0f; }
		set { mTimeScale = value; }
	}

	/// <summary>
	/// Same storage as PlaySpeed, but ignores the pause flag.
	/// </summary>
	public static float RealPlaySpeed
	{
        get { return mTimeScale; }
		set { mTimeScale = value; }
	}

	public static bool Replay 
	{ 
		get  { return mIsFormFilePlay; }
		set  { mIsFormFilePlay = value;}
	}
	//加速 ==============================
	public static int SpeedLevel 
	{
        // Returns -1 when no instance exists, which is the same value as normal speed.
        get { return (mSelf != null) ? mSelf.mSpeedLv : -1; }
	}

	/// <summary>
	/// Runs as a coroutine, and each loading step is awaited in turn. Ships are loaded before
	/// BattleUI.Reset receives mShipList, and spells before InitBattleObjCache receives mSpellDic.
	/// </summary>
	IEnumerator Start()
	{
		mPause=false;
		mSelf = this; 

		// Fresh arrays give this run empty slots, even though the field initialisers already
		// allocated them.
		mShipList = new GameObject[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
		mShipAIList = new ShipAI[BattleBody.MAX_PLAYER_FIGHTING_NUM * 2];
		transform.parent = Game.SceneTransform;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler(0, 0, 0);

		// This local variable hides the battleLayout field, and only the local is configured here.
		BattleLayout battleLayout = GetComponent<BattleLayout>(); 
		battleLayout.battleCamera = battleCamera;
            
        battleLayout.Init();
        
        yield return StartCoroutine(LoadBackground());

		yield return StartCoroutine(LoadShipBody());
		yield return StartCoroutine(LoadSpells());
		yield return StartCoroutine(LoadSingEffectss());
		yield return StartCoroutine(LoadAllBuff());
		yield return StartCoroutine(LoadShinnyRes());
		yield return StartCoroutine(BattleUI.Reset(mShipList));

        //设定Replay场景下的UI显示
        if (mIsFormFilePlay)
		{
			BattleUI.HideAccelerateAndTime();
		}

		yield return StartCoroutine(LoadEyeRes());

		BattleManager.InitBattleObjCache(mSpellDic);

		// Must run before ships enter, because PlayEnter reads mLineUp for default stay times.
		LoadLineUpOrder((uint)BattleManager.Deploy);

		ResetEnterLock();
		ResetMoveTimers();
        
        
        // The key includes the player GUID, so each account keeps its own level. The default of -1
        // means normal speed.
        mSpeedLv = PlayerPrefs.GetInt("BattleSpeedLv" + Player.PlayerBase.muGUID.ToString(), -1);

		InitTimeScale();
		mResourceReady = true;

		// Starts at once if the curtain was hidden while loading was still running. Otherwise
		// CurtainHidden starts playback later.
		if (mCurtainHidden)
		{
			mPlay = true;
			mShipEnter = true;
			if(Curtain.IsShow)
			{
				Curtain.HideCurtain();
			}
		}

		EventMgr.FireEvent(EventEnum.OnBattlePlayerShow);
		
		//取消场景环境
        if (Game.SceneCameraTransform != null)
        {
            // A culling mask of 0 stops the scene camera from rendering during battle. OnDestroy
            // sets it back to the Scene layer.
            Game.SceneCameraTransform.camera.cullingMask = 0;
        }
        WaitUpdate.CloseWaitUpdate();

        PlayBackSound.Play(PlayBackSound.BackSoundType.Battle,true);

        if (BattlePlay != null)
        {
            BattlePlay();
        }
	}
	IEnumerator LoadShinnyRes()
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(shinnyBundleDir));
		mShinnyPrefab = al.obj as GameObject;
		yield return null;
	}

	IEnumerator LoadEyeRes()
	{
		// Eye effects load only for the first battle of a fuben. mEyeList needs at least as many
		// entries as Battle_Eye_Path.
		if (!FubenMgr.IsFubenFirstBattle())
		{
			yield break;
		}
		int i = 0;
		while (i < PathConfig.Battle_Eye_Path.Length)
		{
			string strPath = PathConfig.Battle_Eye_Path[i];
			
			AssetLoader loader = new AssetLoader();
			yield return StartCoroutine(loader.Load(strPath));
			
			GameObject eyePrefab = loader.obj as GameObject;
			GameObject objectChild  = NGUITools.AddChild(mEyeList[i].gameObject,eyePrefab);
			
			LayerTool.SetLayer(mEyeList[i].gameObject, LayerMask.NameToLayer("Battle"));
			++i;
		}
	}

	/// <summary>
	/// Clears every effect cache, including the buff cache that LoadAllBuff fills next. It then
	/// loads one prefab per distinct released skill, and finally loads all big-skill atlases with a
	/// single AtlasLoader call.
	/// </summary>
	IEnumerator LoadSpells()
	{
		mSpellDic.Clear();
		mHitEffectDic.Clear();
		mOutEffectDic.Clear();
		mBuffDic.Clear();
        mBigSkillDic = null;

        for (int i = 0; i < BattleManager.SkillRelease.Count; ++i)
		{
			if (!mSpellDic.ContainsKey(BattleManager.SkillRelease[i].mSkill))
			{
				mSpellDic.Add(BattleManager.SkillRelease[i].mSkill, null);
				yield return StartCoroutine(LoadSingleSpell(BattleManager.SkillRelease[i].mSkill));
			}
		}

		AtlasLoader loader = new AtlasLoader();

        List<string> tempStrL = new List<string>();
        // Collects the atlas name of each loaded spell that has one. Spells sharing an atlas add
        // the same name more than once.
        foreach (var spell in mSpellDic)
        {
            SpellField sf = Table<SpellField>.GetField(spell.Key);
            if (string.IsNullOrEmpty(sf.bigSkillLabelDic))
            {
                continue;
            }
            tempStrL.Add(sf.bigSkillLabelDic);
        }
		yield return StartCoroutine(loader.Load(tempStrL.ToArray()));
        mBigSkillDic = loader.UIAtlases;
	}

	/// <summary>
	/// The list acts as a set of distinct sing skill IDs. Skills without a sing bundle keep a null
	/// entry, so GetSingEffectByID returns null for them.
	/// </summary>
	IEnumerator LoadSingEffectss()
	{
		mSingDic.Clear();
		List<uint> mSingID = new List<uint>();
		for (int i = 0; i < BattleManager.SkillSing.Count; ++i)
		{
			if (!mSingID.Contains(BattleManager.SkillSing[i].mSkill))
			{
				mSingID.Add(BattleManager.SkillSing[i].mSkill);
				mSingDic.Add(BattleManager.SkillSing[i].mSkill, null);
			}
		}

		foreach (uint spell in mSingID)
		{
			yield return StartCoroutine(LoadSingleEffect(spell));
		}
	}

	/// <summary>
	/// One AssetLoader is reused for every load, and al.obj is overwritten each time, so each
	/// result is read right after its own yield. ShootAI is read without a null check, so every
	/// spell prefab needs that component.
	/// </summary>
	IEnumerator LoadSingleSpell(uint skillID)
	{
		SpellField sf = Table<SpellField>.GetField(skillID);
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(sf.BundleDir));
		mSpellDic[skillID] = al.obj as GameObject;

		ShootAI sa = mSpellDic[skillID].GetComponent<ShootAI>();
		if (!string.IsNullOrEmpty(sa.HitEffectBundle))
		{
			yield return StartCoroutine(al.Load(sa.HitEffectBundle));
			// Add throws on a duplicate key. The placeholder check in LoadSpells keeps this from
			// running twice for one skill.
			mHitEffectDic.Add(skillID, al.obj as GameObject);
			sa.HitEffect = mHitEffectDic[skillID];
		}
		if (!string.IsNullOrEmpty(sa.OutEffectBundle))
		{
			yield return StartCoroutine(al.Load(sa.OutEffectBundle));
			mOutEffectDic.Add(skillID, al.obj as GameObject);
			sa.OutEffect = al.obj as GameObject;
		}

		if(!string.IsNullOrEmpty(sf.mSingBundleName))
		{
			// Start runs LoadSingEffectss after LoadSpells, and its Clear removes the sing entries
			// written here before they are loaded again.
			yield return StartCoroutine(al.Load(sf.SingBundleDir));
			mSingDic[skillID] = al.obj as GameObject;
			LaserSingAI singAI = mSingDic[skillID].GetComponent<LaserSingAI>();
			singAI.SingEffect = mSingDic[skillID];
		}
	}

	IEnumerator LoadSingleEffect(uint skillID)
	{
		SpellField sf = Table<SpellField>.GetField(skillID);
		AssetLoader al = new AssetLoader();

		if(!string.IsNullOrEmpty(sf.mSingBundleName))
		{
			yield return StartCoroutine(al.Load(sf.SingBundleDir));
			mSingDic[skillID] = al.obj as GameObject;
			LaserSingAI singAI = mSingDic[skillID].GetComponent<LaserSingAI>();
			singAI.SingEffect = mSingDic[skillID];
		}
	}

	IEnumerator LoadAllBuff()
	{
		// Used only as a set of buff IDs already seen. A buff with an empty mBundleDir gets no
		// cache entry, so GetBuffEffectByID returns null for it.
		Dictionary<uint, uint> mBuffIDs = new Dictionary<uint, uint>();
		BuffEventList bufList = BattleManager.BuffListArchive.GetBuffEventList();
		AssetLoader al = new AssetLoader();
		for (uint i = 0; i < (uint)bufList.Count; ++i )
		{
			if (!mBuffIDs.ContainsKey(bufList[(int)i].m_uBuffID))
			{
				mBuffIDs.Add(bufList[(int)i].m_uBuffID, 0);
				BuffField bf = Table<BuffField>.GetField(bufList[(int)i].m_uBuffID);
				if (!string.IsNullOrEmpty(bf.mBundleDir))
				{
					yield return StartCoroutine(al.Load(bf.mBundleDir));
					if (!mBuffDic.ContainsKey(bufList[(int)i].m_uBuffID))
					{
						mBuffDic.Add(bufList[(int)i].m_uBuffID, al.obj as GameObject);
					}
				}
			}
		}
	}

	IEnumerator LoadBackground()
	{
		AssetLoader bgLoader = new AssetLoader();
		// The background prefab comes from the map deploy row for the current
		// BattleManager.Deploy.
		MapDeployField mdf = Table<MapDeployField>.GetField(BattleManager.Deploy);
		yield return StartCoroutine(bgLoader.Load(mdf.BattleBg));

		GameObject objChild = NGUITools.AddChild(bgRoot, bgLoader.obj as GameObject);
		LayerTool.SetLayer(objChild, LayerMask.NameToLayer("Battle"));
	}

	IEnumerator LoadShipBody()
	{
		// counter is not reset between the team loop and the enemy loops, so enemy slot numbers
		// continue after TeamArray. Invalid or zero IDs still advance it, which keeps each slot
		// aligned with its array position.
		int counter = 0;
        // In the alliance battle types every team ship loads as a main ship. Otherwise only the
        // slot at mTeamShipIndex does, and the rest load as child ships.
        if(BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC 
            || BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.ALNPVE)
        {
            foreach(uint teamId in BattleManager.TeamArray)
            {
                if(Validatable.IsValid(teamId) && teamId>0)
                {
                    yield return StartCoroutine(LoadMainShip(counter));
                }
                ++counter;
            }
        }
        else
        {
            foreach (uint teamId in BattleManager.TeamArray)
            {
                if(Validatable.IsValid(teamId) && teamId > 0)
                {
                    if (counter == BattleManager.Balance.mBody.mTeamShipIndex)
                    {
                        yield return StartCoroutine(LoadMainShip(counter)); 
                    }
                    else
                    {
                        yield return StartCoroutine(LoadChildShip(counter));
                    }
                }
                ++counter;
            }
        }

		if (BattleManager.Balance.mBattleType == (int)BattleManager.BATTLE_TYPE.ATTRACK)
		{
			if (BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.PVE)
			{
				foreach (uint enemyId in BattleManager.EnemyArray)
				{
					if (Validatable.IsValid(enemyId) && enemyId > 0)
					{
						yield return StartCoroutine(LoadMonsterShip(counter));
					}
					++counter;
				}
			}
			else if (BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC)
            {
                foreach (uint enemyId in BattleManager.EnemyArray)
                {
                    if (Validatable.IsValid(enemyId) && enemyId > 0)
                    {
                        yield return StartCoroutine(LoadEMain(counter));
                    }
                    ++counter;
                }
            }
			else
			{
				foreach (uint eteamId in BattleManager.EnemyArray)
				{
					if (Validatable.IsValid(eteamId) && eteamId > 0)
					{
						// The main enemy is matched both at its raw index and shifted by
						// MAX_PLAYER_FIGHTING_NUM, because counter runs in the enemy range. For
						// example, with mEnemyShipIndex 2 and a max of 5, slot 2 or slot 7 loads
						// as main.
						if (counter == BattleManager.Balance.mBody.mEnemyShipIndex ||
							counter == BattleManager.Balance.mBody.mEnemyShipIndex + BattleBody.MAX_PLAYER_FIGHTING_NUM)
						{
							yield return StartCoroutine(LoadEMain(counter));
						}
						else
						{
							yield return StartCoroutine(LoadETroop(counter));
						}
					}
					++counter;
				}
			}
		}
		else if (BattleManager.Balance.mBattleType == (int)BattleManager.BATTLE_TYPE.TRUE_BATTLE)
		{
			foreach (uint eteamId in BattleManager.EnemyArray)
			{
				if (Validatable.IsValid(eteamId) && eteamId > 0)
				{
					if (counter == BattleManager.Balance.mBody.mEnemyShipIndex ||
						counter == BattleManager.Balance.mBody.mEnemyShipIndex + BattleBody.MAX_PLAYER_FIGHTING_NUM)
					{
						yield return StartCoroutine(LoadEMain(counter));
					}
					else
					{
						yield return StartCoroutine(LoadETroop(counter));
					}
				}
				++counter;
			}
		}
		else if(BattleManager.Balance.mBattleType == (int)BattleManager.BATTLE_TYPE.JUST_DEMO && (BattleManager.Balance.mEnemyType == BATTLE_TYPE_CLIENT.ALNC))
		{
			foreach (uint teamId in BattleManager.EnemyArray)
			{
				if (Validatable.IsValid(teamId) && teamId > 0)
				{
					yield return StartCoroutine(LoadEMain(counter));
				}
				++counter;
			}
		}
		else
		{
			foreach (uint enemyId in BattleManager.EnemyArray)
			{
				if (Validatable.IsValid(enemyId) && enemyId > 0)
				{
					yield return StartCoroutine(LoadMonsterShip(counter));
				}
				++counter;
			}
		}
		yield return null;
	}

    IEnumerator LoadMainShip(int index)
	{
		AssetLoader al = new AssetLoader();
		// The table ID comes from the balance body's team data and is also passed to ShipMaterial.
		// In file replay only the bundle path is taken from mShipResDirList.
		int mainTabID = (int)BattleManager.Balance.mBody.mTeamDataID[index];
		string mainShipDir;
		if (mIsFormFilePlay)
		{
			mainShipDir = BattleManager.mShipResDirList[index];
		}
		else
		{
			LeadShipField mainShip = Table<LeadShipField>.GetField(mainTabID);
			mainShipDir = mainShip.BundleDir;
		}
		yield return StartCoroutine(al.Load(mainShipDir));

		GameObject gObj = Object.Instantiate(al.obj) as GameObject;
		ShipAI sa = gObj.GetComponent<ShipAI>();
		sa.enabled = true;
		ShipMaterial lMaterialscript = gObj.GetComponentInChildren<ShipMaterial>();
		if (lMaterialscript != null)
		{
			lMaterialscript.SetShipTabID(mainTabID);
		}
		yield return StartCoroutine(sa.LoadExplosionPrefab());
		
		LayerTool.SetLayer(gObj, LayerMask.NameToLayer("Battle"));
		mShipList[index] = gObj;
		// Setting transform.parent keeps the world position. The ship is therefore zeroed onto the
		// start anchor and then reparented under the target anchor while staying at the start
		// point, ready for PlayEnter to move it.
		mShipList[index].transform.parent = mLeftOriList[index];
		mShipList[index].transform.localPosition = new Vector3(0, 0, 0);
		mShipList[index].transform.parent = mLeftList[index];
        mShipList[index].transform.localRotation = new Quaternion(0, 0, 0, 0);
		mShipAIList[index] = mShipList[index].GetComponent<ShipAI>();
	}
	
	IEnumerator LoadChildShip(int index)
	{
		AssetLoader al = new AssetLoader();
        string troopDir;
		if (mIsFormFilePlay)
		{
			troopDir = BattleManager.mShipResDirList[index];
		}
		else
		{
            uint nTabID = BattleManager.TeamArray[index];
		    ChildShipField cship = Table<ChildShipField>.GetField(nTabID);
            troopDir = cship.BundleDir;
		}
		yield return StartCoroutine(al.Load(troopDir));

        GameObject gObj = Object.Instantiate(al.obj) as GameObject;
		ShipAI sa = gObj.GetComponent<ShipAI>();
		sa.enabled = true;
		yield return StartCoroutine(sa.LoadExplosionPrefab());
		
		LayerTool.SetLayer(gObj, LayerMask.NameToLayer("Battle"));
		mShipList[index] = gObj;
		mShipList[index].transform.parent = mLeftOriList[index];
		mShipList[index].transform.localPosition = new Vector3(0, 0, 0);
		mShipList[index].transform.parent = mLeftList[index];
		mShipList[index].transform.localRotation = new Quaternion(0, 0, 0, 0);
		mShipAIList[index] = mShipList[index].GetComponent<ShipAI>();
	}

	IEnumerator LoadETroop(int index)
	{
		// Maps the slot to the right-side anchor and the enemy array position. For example, slot 7
		// with a max of 5 gives 2.
		int eIndex = index % BattleBody.MAX_PLAYER_FIGHTING_NUM;
        AssetLoader al = new AssetLoader();
		ChildShipField cship = Table<ChildShipField>.GetField(BattleManager.EnemyArray[eIndex]);
		yield return StartCoroutine(al.Load(cship.BundleDir));

        GameObject gObj = Object.Instantiate(al.obj) as GameObject;
		ShipAI sa = gObj.GetComponent<ShipAI>();
		sa.enabled = true;
		yield return StartCoroutine(sa.LoadExplosionPrefab());
		
		LayerTool.SetLayer(gObj, LayerMask.NameToLayer("Battle"));
		mShipList[index] = gObj;
		mShipList[index].transform.parent = mRightOriList[eIndex];
		mShipList[index].transform.localPosition = new Vector3(0, 0, 0);
		mShipList[index].transform.parent = mRightList[eIndex];
		mShipList[index].transform.localRotation = new Quaternion(0, 0, 0, 0);
       mShipAIList[index] = mShipList[index].GetComponent<ShipAI>();
		
	}

	IEnumerator LoadEMain(int index)
	{
		int eIndex = index % BattleBody.MAX_PLAYER_FIGHTING_NUM;
		AssetLoader al = new AssetLoader();
		LeadShipField mainShip = Table<LeadShipField>.GetField((int)BattleManager.EnemyArray[eIndex]);
		yield return StartCoroutine(al.Load(mainShip.BundleDir));

		GameObject gObj = Object.Instantiate(al.obj) as GameObject;
		ShipAI sa = gObj.GetComponent<ShipAI>();
		sa.enabled = true;
		ShipMaterial lMaterialscript = gObj.GetComponentInChildren<ShipMaterial>();
		if (lMaterialscript != null)
		{
			lMaterialscript.SetShipTabID(mainShip.ID);
		}
		yield return StartCoroutine(sa.LoadExplosionPrefab());
		
		LayerTool.SetLayer(gObj, LayerMask.NameToLayer("Battle"));
		mShipList[index] = gObj;
		mShipList[index].transform.parent = mRightOriList[eIndex];
		mShipList[index].transform.localPosition = new Vector3(0, 0, 0);
		mShipList[index].transform.parent = mRightList[eIndex];
		mShipList[index].transform.localRotation = new Quaternion(0, 0, 0, 0);
		mShipAIList[index] = mShipList[index].GetComponent<ShipAI>();
	}

	IEnumerator LoadMonsterShip(int index)
	{
		int eIndex = index % BattleBody.MAX_PLAYER_FIGHTING_NUM;
		AssetLoader al = new AssetLoader();
		string monDir;
		if (mIsFormFilePlay)
		{
			monDir = BattleManager.mShipResDirList[index];
		}
		else
		{
			MonsterField mship = Table<MonsterField>.GetField((int)BattleManager.EnemyArray[eIndex]);
			monDir = mship.BundleDir;
		}
		yield return StartCoroutine(al.Load(monDir));

		GameObject gObj = Object.Instantiate(al.obj) as GameObject;
		ShipAI sa = gObj.GetComponent<ShipAI>();
        // A monster's colour is changed only if its prefab has a ColorAffector and its table row
        // asks for ChangeColor.
        ColorAffector colorAff = gObj.GetComponent<ColorAffector>();
        if (null != colorAff)
        {
            int monsterID = (int)BattleManager.EnemyArray[eIndex];
            if(Table<MonsterField>.IsHaveField(monsterID))
            {
                MonsterField monsterInfo = Table<MonsterField>.GetField(monsterID);
                if (monsterInfo != null && monsterInfo.ChangeColor)
                {
                    colorAff.SetColor(monsterInfo.SpecialColor);
                }
            }
        }
		yield return StartCoroutine(sa.LoadExplosionPrefab());
		sa.enabled = true;
		
		LayerTool.SetLayer(gObj, LayerMask.NameToLayer("Battle"));
		mShipList[index] = gObj;
		mShipList[index].transform.parent = mRightOriList[eIndex];
		mShipList[index].transform.localPosition = new Vector3(0, 0, 0);
		mShipList[index].transform.parent = mRightList[eIndex];
		mShipList[index].transform.localRotation = new Quaternion(0, 0, 0, 0);
        mShipAIList[index] = mShipList[index].GetComponent<ShipAI>();

		// Only the last enemy slot gets the boss scaling. The factors multiply the anchor's
		// existing scale, and both apply if both conditions hold.
		if (eIndex == (BattleBody.MAX_PLAYER_FIGHTING_NUM - 1))//boss：小舰队中的最后一艘船
		{
			if (FubenMgr.IsPlayerInFuben() && FubenMgr.IsBattleWithBoss())
			{
				mRightList[eIndex].localScale =mRightList[eIndex].localScale*mShipList[index].GetComponent<ModelInitParam>().bossBattleScaleFactor;
			}

			if (Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben())
			{
				mRightList[eIndex].localScale =mRightList[eIndex].localScale*mShipList[index].GetComponent<ModelInitParam>().allianFubenScaleFactor;
			}
		}

		// In seal or trial battles, every ModelChangeScript under the ship switches to the seal
		// and trial materials.
		if (FubenMgr.IsBattleInSealOrTrail())
		{
			ModelChangeScript[] lSpcScripts = mShipList[index].GetComponentsInChildren<ModelChangeScript>();
			foreach(ModelChangeScript lSpcScript in lSpcScripts)
			{
				lSpcScript.Change(ModelChangeScript.ChangeType.eSealAndTrialMaterials);
			}
		}
	}

	void InitTimeScale()
	{
		// Clamps a stored level that is above the player's current VIP level, for example after
		// the VIP level dropped.
		if (mSpeedLv > Player.GetVIPLevel())
		{
			mSpeedLv = Player.GetVIPLevel();
		}
        
		UpdateSpeed();
	}

	void CurtainHidden()
	{
		// This mirrors the end of Start: whichever of the two flags is set second starts playback.
		mCurtainHidden = true;
		if (mResourceReady)
		{
			mPlay = true;
			mShipEnter = true;
			if(Curtain.IsShow)
			{
				Curtain.HideCurtain();
			}
		}
	}
 
	public static BattlePlayer BPlayer
	{
		get { return mPlayerObj != null ? mPlayerObj.GetComponent<BattlePlayer>() : null ;}
	}

	void Update()
	{
		// Order within a frame: fly-in, sing, break, release, arrival, buffs, then the end check.
		// Events due in the same frame therefore run in that order.
		if (mPlay)
		{
			mTimeCounter += Time.deltaTime * PlaySpeed;
			PlayEnter(mTimeCounter);
			SkillSing(mTimeCounter);
			SkillBreak(mTimeCounter);
			SkillOut(mTimeCounter);
			SkillArrive(mTimeCounter);
			UpdateBuffs(mTimeCounter);
            
            CheckBattleEnd(mTimeCounter);
		}
	}

	void PlayEnter(float time)
	{
		//飞入战场
		if (mShipEnter)
		{
			for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM * 2; ++i)
			{
				if (enterLock[i])
				{
					DeployField df = mLineUp;
					uint StayTime = BattleManager.PrepareTimeList[i];
					// A prepare time of 0 falls back to the lineup's time for slot i modulo 8.
					StayTime = (StayTime == 0 ? df.mTime[i % 8] : StayTime);

					// Times in the event lists are stored as integers and divided by
					// appDefine.kDivideOne2Thousand before being compared with the battle clock.
					if (time > (float)BattleManager.EnterTimeList[i] / appDefine.kDivideOne2Thousand)
					{
						mMoveTimers[i] += Time.deltaTime * PlaySpeed;
						if (i < BattleBody.MAX_PLAYER_FIGHTING_NUM)
						{
							if (mShipList[i] != null)
							{
								GameObject go = mShipList[i];
								go.GetComponent<ShipAI>().FlyIn();
								Transform targetpos = mLeftList[i];
								Transform startpos = mLeftOriList[i];

								if (BattleManager.EnterTimeList[i] == uint.MaxValue)
								{
									go.transform.position = targetpos.position;
								}
								else
								{
									// Constant-speed move: the speed is the full distance over the
									// stay time, times the elapsed move time. For example, a
									// distance of 10, a converted stay of 2 and 0.5 elapsed give
									// 2.5 units. MoveTowards stops at the target.
									float distCovered = Vector3.Distance(startpos.position, targetpos.position) / ((float)StayTime / appDefine.kDivideOne2Thousand) * mMoveTimers[i];
									Vector3 newPos = Vector3.MoveTowards(startpos.position, targetpos.position, distCovered);
									go.transform.position = newPos;
								}
							}
						}
						else
						{
							if (mShipList[i] != null)
							{
								GameObject go = mShipList[i];
								go.GetComponent<ShipAI>().FlyIn();
								Transform targetpos = mRightList[i % BattleBody.MAX_PLAYER_FIGHTING_NUM];
								Transform startpos = mRightOriList[i % BattleBody.MAX_PLAYER_FIGHTING_NUM];
								if (BattleManager.EnterTimeList[i] == uint.MaxValue)
								{
									go.transform.position = targetpos.position;
								}
								else
								{
									float distCovered = Vector3.Distance(startpos.position, targetpos.position) / ((float)StayTime / appDefine.kDivideOne2Thousand) * mMoveTimers[i];
									Vector3 newPos = Vector3.MoveTowards(startpos.position, targetpos.position, distCovered);
									go.transform.position = newPos;
								}
								// The enemy slot at exactly MAX_PLAYER_FIGHTING_NUM is excluded
								// here. Clearing the ShinnyList flag makes the effect attach only
								// once per position.
								if (i > BattleBody.MAX_PLAYER_FIGHTING_NUM && BattleManager.ShinnyList[(i % BattleBody.MAX_PLAYER_FIGHTING_NUM)])
								{
									AttachShinnyEffect(go.transform);
									BattleManager.ShinnyList[(i % BattleBody.MAX_PLAYER_FIGHTING_NUM)] = false;
								}
							}
						}
					}
					//移动结束
					if (time > (float)(BattleManager.EnterTimeList[i]+StayTime) / appDefine.kDivideOne2Thousand)
					{
						enterLock[i] = false;
						Transform targetpos = null;
						Transform curpos = null;
						GameObject go = mShipList[i];
						Animation anim = null;
						if (i < BattleBody.MAX_PLAYER_FIGHTING_NUM)
						{
							if (go != null)
							{
								targetpos = mLeftList[i];
								curpos = go.transform;
								curpos.position = targetpos.position;
								curpos.rotation = targetpos.rotation;
                                //明确FlyIn到目的地，播放船的动画
                                anim = go.GetComponent<Animation>();
                                if (anim != null)
                                {
                                    anim.Play();
                                    if (mBattleShipReady != null)
                                    {
                                        // This ready callback fires only for left-side ships that
                                        // have an Animation.
                                        mBattleShipReady(i);
                                    }
                                }
							}
						}
						else
						{
							go = mShipList[i];
							if (go != null)
							{
								targetpos = mRightList[i % BattleBody.MAX_PLAYER_FIGHTING_NUM];
								curpos = go.transform;
								curpos.position = targetpos.position;
								curpos.rotation = targetpos.rotation;
								//明确FlyIn到目的地，播放船的动画
								anim = go.GetComponent<Animation>();
								if (anim != null)
								{
									anim.Play();
								}
							}
						}
					}
				}
			}
		}
	}


	void AttachShinnyEffect(Transform trans)
	{
		// Needs LoadShinnyRes to have run. The effect is parented at the ship's origin and moved
		// to the Battle layer.
		GameObject shinny = Object.Instantiate(mShinnyPrefab) as GameObject;
		shinny.transform.parent = trans;
		shinny.transform.localPosition = Vector3.zero;
		LayerTool.SetLayer(shinny, LayerMask.NameToLayer("Battle"));
	}

	void SkillSing(float time)
	{
		SkillSing ss = null;
		if (mSingIndex < BattleManager.SkillSing.Count)
		{
			ss = BattleManager.SkillSing[mSingIndex];
			// The while loop fires every event whose time has passed, so several can run in one
			// frame at high speed. It stops at the first future event, so the list is expected in
			// time order.
			while (time > (float)ss.mTime / appDefine.kDivideOne2Thousand)
			{
				if (mShipList[ss.mIndex] != null)
				{
					BattleUI.SkillSing(ss, mShipList[ss.mIndex].transform);
				}
				else
				{
					// With no ship in the slot, the sing UI is placed at the slot's anchor
					// instead.
					Transform pos = null;
					if (ss.mIndex < BattleBody.MAX_PLAYER_FIGHTING_NUM)
					{
						pos = mLeftList[ss.mIndex];
					}
					else
					{
						pos = mRightList[ss.mIndex % BattleBody.MAX_PLAYER_FIGHTING_NUM];
					}
					BattleUI.SkillSing(ss, pos);
				}
                //换武器动作  技能名
                if (mShipAIList[ss.mIndex] != null)
                {
                    CheckSkillSing(ss);
                }
				mSingIndex++;
				if (mSingIndex < BattleManager.SkillSing.Count)
				{
					ss = BattleManager.SkillSing[mSingIndex];
				}
				else
				{
					break;
				}
			}
		}
	}

	void SkillBreak(float time)
	{
		SkillBreak sb = null;
		if (mBreakIndex < BattleManager.SkillBreak.Count)
		{
			sb = BattleManager.SkillBreak[mBreakIndex];
			// A break event only reaches the caster's ShipAI. With no ShipAI in that slot, the
			// cursor still advances.
			while (time > (float)sb.mTime / appDefine.kDivideOne2Thousand)
			{
                if (mShipAIList[sb.mIndex] != null)
                {
                    mShipAIList[sb.mIndex].SingBreak((int)sb.mSkill);
                }
				mBreakIndex++;
				if (mBreakIndex < BattleManager.SkillBreak.Count)
				{
					sb = BattleManager.SkillBreak[mBreakIndex];
				}
				else
				{
					break;
				}
			}
		}
	}

	void SkillOut(float time)
	{
		SkillRelease sr = null;
		if (mSkillIdx < BattleManager.SkillRelease.Count)
		{
			sr = BattleManager.SkillRelease[mSkillIdx];
			while (time > (float)sr.mTime / appDefine.kDivideOne2Thousand)
			{
				if (mShipList[sr.mIndex] != null)
				{
					BattleUI.SkillOut(sr, mShipList[sr.mIndex].transform);
				}
				else
				{
					Transform pos = null;
					if (sr.mIndex < BattleBody.MAX_PLAYER_FIGHTING_NUM)
					{
						pos = mLeftList[sr.mIndex];
					}
					else
					{
						pos = mRightList[sr.mIndex % BattleBody.MAX_PLAYER_FIGHTING_NUM];
					}
					BattleUI.SkillOut(sr, pos);
				}
				//击中一艘船 舰船发射动作
				foreach (HitTarget ht in sr.mTarget)
				{
					if (mShipAIList[sr.mIndex] != null)
					{
						CheckReleased(sr, ht);
					}
				}
				mSkillIdx++;
				if (mSkillIdx < BattleManager.SkillRelease.Count)
				{
					sr = BattleManager.SkillRelease[mSkillIdx];
				}
				else
				{
					break;
				}
			}
		}
	}

    void CheckSkillSing(SkillSing sr)
    {
        mShipAIList[sr.mIndex].Sing((int)sr.mSkill);
    }
    void CheckReleased(SkillRelease sr, HitTarget ht)
    {
        SpellField sf = Table<SpellField>.GetField(sr.mSkill);
		// Effect logic 3 makes the caster attack every target except itself and then calls
		// SelfDie. SelfDie is called again for each target in the list.
		if (sf.mEffectLogicID == 3)
        {
            if (ht.mIndex != sr.mIndex)
            {
                // The hit flag passed on is true unless the target entry is marked MISS or
                // LOSTTARGET.
                mShipAIList[sr.mIndex].DoAttack((int)sr.mSkill, mShipList[ht.mIndex], !ht.MISS && !ht.LOSTTARGET);
            }
          
            mShipAIList[sr.mIndex].SelfDie();
        }
        else
        {
            mShipAIList[sr.mIndex].DoAttack((int)sr.mSkill, mShipList[ht.mIndex], !ht.MISS && !ht.LOSTTARGET);
        }
    }

	void SkillArrive(float time)
	{
		SkillEffect se = null;
		if (mEffectIdx < BattleManager.SkillEffect.Count)
		{
			se = BattleManager.SkillEffect[mEffectIdx];
			while (time > (float)se.mTime / appDefine.kDivideOne2Thousand)
			{
				// The result is a bit mask, and several flags can be set in one event. A normal
				// hit plays its damage reaction only if the shield flag is not also set. Shield,
				// miss and critical each still add a BattleUI.Hit call, so one event can show more
				// than one hit.
				int result = se.mEffResult;
				if ((result & (int)EffectResultType.EFFRES_NORMAL) > 0 && (result & (int)EffectResultType.EFFRES_SHIELD_PROTECT)<=0)
				{
					if (mShipList[se.mSelfIndex] != null && mShipAIList[se.mSelfIndex] != null)
					{
						mShipAIList[se.mSelfIndex].DoHit(se.mSkillID, se.mDamage);
						BattleUI.Hit(se, mShipList[se.mSelfIndex].transform);
					}
				}
				if ((result & (int)EffectResultType.EFFRES_MISS) > 0 && mShipList[se.mSelfIndex] != null && mShipAIList[se.mSelfIndex] != null)
				{
					mShipAIList[se.mSelfIndex].DoMiss();
					BattleUI.Hit(se, mShipList[se.mSelfIndex].transform);
				}
				if ((result & (int)EffectResultType.EFFRES_SHIELD_PROTECT) > 0 && mShipList[se.mSelfIndex] != null && mShipAIList[se.mSelfIndex] != null)
				{
					BattleUI.Hit(se, mShipList[se.mSelfIndex].transform);
				}
				if ((result & (int)EffectResultType.EFFRES_CRITICAL) > 0 && mShipList[se.mSelfIndex] != null && mShipAIList[se.mSelfIndex] != null)
				{
					BattleUI.Hit(se, mShipList[se.mSelfIndex].transform);
				}
				if ((result & (int)EffectResultType.EFFRES_DIE) > 0 && mShipAIList[se.mSelfIndex] != null)
				{
					mShipAIList[se.mSelfIndex].DoExplosion();
					// Drops exist only for enemy slots, and the drop index is the slot minus
					// MAX_PLAYER_FIGHTING_NUM. For example, slot 6 with a max of 5 reads drop 1.
					if (se.mSelfIndex >= BattleBody.MAX_PLAYER_FIGHTING_NUM)
					{
						BattleDrop bd = BattleManager.GetDrop(se.mSelfIndex - BattleBody.MAX_PLAYER_FIGHTING_NUM);
						if (bd != null)
						{
							BattleUI.ShowDrop(bd.mDropID, bd.mDropType, mShipList[se.mSelfIndex].transform);
						}
					}
				}
				mEffectIdx++;
				if (mEffectIdx < BattleManager.SkillEffect.Count)
				{
					se = BattleManager.SkillEffect[mEffectIdx];
				}
				else
				{
					break;
				}
			}
		}
	}

    void UpdateBuffs(float fTime)
    {
		// Unlike the other lists, this cursor lives in BattleManager. The loop stops only when
		// GetCurrentEffectTime returns a time beyond the clock, including after the last event.
		uint uEffectTime = BattleManager.GetCurrentEffectTime();
		while(fTime > (float)uEffectTime / appDefine.kDivideOne2Thousand)
        {
			BuffEventInfo lCurrentEffect = BattleManager.GetCurrentEffect();
			if (mShipList[lCurrentEffect.m_uArrivePos] != null)
			{
				if (mShipAIList[lCurrentEffect.m_uArrivePos] != null)
				{
					mShipAIList[lCurrentEffect.m_uArrivePos].BuffEvent(lCurrentEffect);
				}

				// Fading events still reach the ship's AI but add no buff icon.
				if (!lCurrentEffect.Fade)
				{
					BattleUI.OnAddBuf((int)(lCurrentEffect.m_uBuffID), mShipList[lCurrentEffect.m_uArrivePos].transform);
				}
			}

			BattleManager.MoveNextEvent();
			uEffectTime = BattleManager.GetCurrentEffectTime();
        }
		
    }    
	///<summary>
	///if in the ned of the battle,play battle over
	///</summary>
	void CheckBattleEnd(float time)
	{
		// Past BattleEndTime, mPlay turns false so Update stops calling this method, and
		// BattleFinished runs 2.5 seconds later. Before that, only the UI clock is refreshed.
		if (mTimeCounter > (float)BattleManager.BattleEndTime / appDefine.kDivideOne2Thousand)
		{
			mPlay = false;
			IsBattleing = false;

			Invoke("BattleFinished", 2.5f);
		}
		else
		{
			TimeCounter(mTimeCounter);
		}
		//触发战斗结束的回调
        if(mTimeCounter > mTimeLimit)
        {
            BattleFinished();
			Log.Info("{BattlePlayer}.{Update}.{到达战斗时间限制}.{强制结束}.{LimitTime:" + mTimeLimit + "}");
        }
        mIsPlaying = false;
    }

	void BattleFinished()
	{		
        mPlay = false;
		// In replays the end UI shows and the curtain closes with the end callback. In live
		// battles the result is computed and physical strength, the CRC message and the server
		// update are sent, whether or not the curtain is shown.
		BattleObjectCache.Inst.Clear();
        if (BattleManager.BattleLogicType == BattleLogicType.BT_REPLAY)
        {
            BattleUI.BattleEnd();
            //结束时的回调函数
            Curtain.ShowCurtain(BattleEndCurtainCallBack);

        }
        else
        {
            if (mHasCal)
            {
                BattleUI.BattleEnd();
            }
            else
            {
                Curtain.ShowCurtain(BattleEndCurtainCallBack);
            }
            ReverseTimeScale();

            //战斗结束计算一下战斗结果并上报服务器
            if (BattleManager.BattleLogicType == BattleLogicType.BT_LOGCI_WORLDCUP
                || BattleManager.BattleLogicType == BattleLogicType.BT_WORLDCUP_SIMULATE)
            {
                CalcBtEffectForWorldCup();
            }
            else
            {
                CalcBattleEffect();
            }
            PhysicalInterface.UpdatePhy();
            BattleManager.SendPhyUpdateMsg();
			CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_BATTLE_CRC);
        }

    }

	void BattleEndCurtainCallBack()
 	{
		// The callback is cleared before Close, so Close does not call it a second time. The
		// curtain then hides and fires OnBattleEndCurtainEnd.
		if (mBECB != null)
		{
			mBECB();
			mBECB = null;
		}
		Close();
        BattleDelegate.OnBattleEnd();

		Curtain.HideCurtain(HideCurtainEnd);
		StoryManager.NotifyPlayFinish(false);
	}

    public static void HideCurtainEnd()
    {
		EventMgr.FireEvent(EventEnum.OnBattleEndCurtainEnd);
    }

    void TimeCounter(float timeCounter)
    {
		// Refreshes the UI at most once per battle-clock second and shows the floor plus one. For
		// example, a clock of 1.02 with mPreTime at 0 shows 2, and the next refresh comes at about
		// 2.02.
		if (timeCounter - mPreTime >= 1.0f)
		{
            BattleUI.UpdateBattleTime((int)timeCounter + 1);
			mPreTime = timeCounter;
		}
    }
    
	void LoadLineUpOrder(uint deployID)
	{
        // Follows the chain from map deploy row to monster team to lineup row, which supplies the
        // default fly-in times.
        MapDeployField mdf = Table<MapDeployField>.GetField(deployID);
        MonsterTeamField mt = Table<MonsterTeamField>.GetField(mdf.MonsterTeamID);
        mLineUp = Table<DeployField>.GetField(mt.LineUpID);
	}

	void ResetMoveTimers()
	{
		for (int i = 0; i < mMoveTimers.Length; ++i)
		{
			mMoveTimers[i] = 0.0f;
		}
	}

	void ResetEnterLock()
	{
		for (int i = 0; i < BattleBody.MAX_PLAYER_FIGHTING_NUM * 2; ++i)
		{
			enterLock[i] = true;
		}
	}

	void OnDestroy()
	{
		// Saves the speed level under the same per-GUID key that Start reads.
		PlayerPrefs.SetInt("BattleSpeedLv" + Player.PlayerBase.muGUID.ToString(), mSpeedLv);
		EventMgr.FireEvent(EventEnum.OnBattlePlayerEnd);
		//恢复场景环境
		//使用Game中用到的相机
		if (Game.SceneCameraTransform != null)
		{
			Game.SceneCameraTransform.camera.cullingMask = (1 << LayerMask.NameToLayer("Scene"));
		}
		mSelf = null;
	}

	/// <summary>
	/// Steps to the next faster speed. It reads the current scale (1 for level -1), then walks
	/// VipInfoField rows until one's VIP level is above the player's. It picks the first row with a
	/// larger SpeedUpValue, or falls back to -1 if none. For example, at VIP 3 with speeds 1, 1.5,
	/// 1.5 and 2 for levels 0 to 3, presses go -1, then 1, then 3, then back to -1.
	/// </summary>
	void PrivateSpeedUp()
	{
		float speedScale = 0f;
		
		if (mSpeedLv < 0)
		{
			speedScale = 1f;
		}
		else
		{
			VipInfoField vv = Table<VipInfoField>.GetField(mSpeedLv);
			speedScale = vv.SpeedUpValue;
		}
		//根据vip限制新的level
		int vipLv = Player.GetVIPLevel();
		bool bMax = true;
		foreach (VipInfoField cell in Table<VipInfoField>.GetElemAt())
		{
			if (vipLv < cell.miVipLv)
			{
				break;
			}
			if (cell.SpeedUpValue > speedScale)
			{
				mSpeedLv = cell.miVipLv;
				bMax = false;
				break;
			}
		}

		if (bMax)
		{
			mSpeedLv = -1;
		}
	
		UpdateSpeed();
	}
	
	void UpdateSpeed()
	{
		//确保SpeedLv小于等于vip Level
		if (mSpeedLv > Player.GetVIPLevel())
		{
			mSpeedLv = Player.GetVIPLevel();
		}
		
		if (mSpeedLv < 0)
		{
			Accelerate(1.0f);
		}
		else
		{
			float speedScale = Table<VipInfoField>.GetField(mSpeedLv).SpeedUpValue;
			Accelerate(speedScale);
		}
	}

	/// <summary>
	/// Changes only mTimeScale, which PlaySpeed uses to scale the battle clock. Unity's global
	/// Time.timeScale stays as it is.
	/// </summary>
	public void Accelerate(float scale)
	{
		//加速 直接作用于整个战斗的TimeScale
        mTimeScale = scale;	
	}

	public void ReverseTimeScale()
	{
	}

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so mSelf is still set when Play runs, and Play
    /// then also runs CleanUp.
    /// </summary>
    public static void RePlayBattle()
    {
        GameObject.Destroy(mSelf.gameObject);
        BattleUI.UnLoad();
        Play();
    }


	#region 计算战斗结果
	void CalcBattleEffect()
	{
		// Counts losses per original ship ID, checked against the troop archive's stock.
		Dictionary<int, int> mToolPair = new Dictionary<int, int>();
		long curUserId = Player.CurCommanderGUID;
		// The saved formation is read from PlayerPrefs. Negative troop entries become
		// uint.MaxValue, which marks an empty slot.
		int flagShipPos = PlayerPrefs.GetInt("MainShipPos" + curUserId.ToString());

		uint[] BattleShips = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
		for (int i = 0; i < BattleShips.Length; ++i)
		{
			int tShipIndex = PlayerPrefs.GetInt("BattleTroops" + i + curUserId.ToString());
			if (tShipIndex >= 0)
			{
				BattleShips[i] = (uint)tShipIndex;
			}
			else
			{
				BattleShips[i] = uint.MaxValue;
			}
		}

		for (int i = 0; i < BattleManager.TeamLost.Count; ++i)
		{
			BattleLost.LostInfo curLost = BattleManager.TeamLost[i];
            // The flagship is never counted as lost.
            if (curLost.mShipPos == flagShipPos)
            {
                continue;
            }
			if (mToolPair.ContainsKey(curLost.ShipOriID))
			{
                TroopsArchive troop = TroopInterface.GetTroopArchive((uint)curLost.ShipOriID);
                // A slot keeps its ship while the stock covers every loss so far. For example,
                // with 2 in stock, the third loss of that ID clears its slot. curLost.mShipPos
                // must be below MAX_PLAYER_FIGHTING_NUM to index BattleShips.
                if (troop != null && troop.muTroopsNum >= (mToolPair[curLost.ShipOriID] + 1))
                {
                    mToolPair[curLost.ShipOriID] += 1;
                }
                else
                {
                    BattleShips[curLost.mShipPos] = uint.MaxValue;
                }
			}
			else
			{
                TroopsArchive troop = TroopInterface.GetTroopArchive((uint)curLost.ShipOriID);
                if (troop != null && troop.muTroopsNum > 0)
                {
					mToolPair.Add(curLost.ShipOriID, 1);
                }
                else
                {
                    BattleShips[curLost.mShipPos] = uint.MaxValue;
                }
			}
		}

		// Sets the calculation flag and passes the adjusted slots and flagship position to
		// ShipOperate.GetTeamForce.
		ShipOperate.mIsCalcEffect = true;
		ShipOperate.GetTeamForce(BattleShips, flagShipPos);
	}

	void CalcBtEffectForWorldCup()
	{
		PlayerTeamData teamInfo = PvpWorldCupManager.GetTeamInfo();
		uint[] BattleShips = new uint[PlayerTeamData.MAX_PLAYER_FIGHTING_NUM];
		// Copies the world cup team's troops directly, with no loss accounting, and uses the
		// looser GetTeamForceIgnoreSomeCheck.
		teamInfo.Troop.CopyTo(BattleShips, 0);
	
		ShipOperate.mIsCalcEffect = true;
		ShipOperate.GetTeamForceIgnoreSomeCheck(BattleShips, teamInfo.mMainShipIndex);
	}
	#endregion
}
