/*
 * Drives one ship's visuals in battle. Its public methods spawn projectiles and charge-up effects
 * from each shoot slot, attach buff effects, flash on hits, play dodge clips and destroy the ship
 * with an explosion. Charge-ups live in mSingDic under "Sing_{id}_{slot}" keys that Sing writes
 * and DoAttack and SingBreak read. Buff effects are kept in mBuffDic, one per buff ID. Pause and
 * continue events freeze and resume particles, emitters, scrolling UVs and five named clips.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ShipAI : MonoBehaviour
{
	/// <summary>
	/// Stays null until the LoadExplosionPrefab coroutine finishes. DoExplosion skips the explosion
	/// while it is null.
	/// </summary>
	private GameObject mExplosionPrefab = null;
	public Transform[] shootSlots = null;
	public Transform[] hitSlots = null;
	public Transform spellSlot = null;
	public GameObject shipObj = null;
	public Vector3 explosionRotation = new Vector3();
	public string explosionBundleDir;
	public GameObject mShield = null;
	public Transform mBuffPoint = null;
    public Transform mSingStaticTarget = null;

	/// <summary>
	/// Scale applied to every buff effect, not only shields.
	/// </summary>
	public float ShieldScale = 1.2f;
	public float AllianceBattleScale = 0.5f;

    // Buff特效
    public Dictionary<uint, GameObject> mBuffDic = new Dictionary<uint, GameObject>();
    // 吟唱特效
    public Dictionary<string, GameObject> mSingDic = new Dictionary<string, GameObject>();
    
    // Buff挂载点
    private Transform BuffPoint
    {
        // Falls back to the ship's own transform when no buff point is assigned.
        get
        {
            if(null == mBuffPoint)
            {
                return gameObject.transform;
            }
            return mBuffPoint;
        }
    }

	/////////////////////////////////////////////////////////////////////////////
	// Logic
	private void Start()
	{
		// Registered here and unregistered in OnDestroy. A new delegate for the same method on the
		// same instance compares equal to the registered one.
		EventMgr.RegisterEvent(EventEnum.OnBattlePause,new EventMgr.Fun(OnBattlePause));
		EventMgr.RegisterEvent(EventEnum.OnBattleContinue,new EventMgr.Fun(OnBattleContinue));
        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerClean, new EventMgr.Fun(OnBattlePlayerClean));

		if (shipObj != null)
		{
			// The ship model stays hidden until FlyIn activates it.
			shipObj.SetActive(false);
		}

		FitAllianceBattleScale();
	}

	public IEnumerator LoadExplosionPrefab()
	{
		AssetLoader al = new AssetLoader();
		// Waits for the asset load to finish before reading al.obj. A result that is not a
		// GameObject leaves the prefab null.
		yield return StartCoroutine(al.Load(explosionBundleDir));
		mExplosionPrefab = al.obj as GameObject;
	}

	private void OnDestroy()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnBattlePause,new EventMgr.Fun(OnBattlePause));
		EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue,new EventMgr.Fun(OnBattleContinue));
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerClean, new EventMgr.Fun(OnBattlePlayerClean));
	}

    private void OnBattlePlayerClean(EventArgEx arg)
    {
        // Stops pending Invoke calls before the object is destroyed.
        CancelInvoke();
        Destroy(gameObject);
    }

	// 联盟战适配
	private void FitAllianceBattleScale()
	{
		if(BattleManager.BattleLogicType == BattleLogicType.BT_ALLIANCE)
		{
			// Multiplies the current scale, so it assumes Start runs once per instance.
			gameObject.transform.localScale *= AllianceBattleScale;
		}
	}

	public void FlyIn()
	{
		if (shipObj != null && !shipObj.activeSelf)
		{
			shipObj.SetActive(true);
		}
	}

	public void DoAttack(int id, GameObject hitTarget, bool hitted)
	{
		if (hitTarget == null)
		{
			return;
		}

		SpellField skill = Table<SpellField>.GetField(id);
		GameObject skillPrefab = BattlePlayer.GetSkillByID(id);

        // A missing parent is only logged, and the attack still proceeds.
        if(null == (transform.parent))
        {
            Debug.LogError("{ShipAI.DoAttack}.{Error}.{Parent Is Null}.{" + transform.name + "}");
        }

		if (skillPrefab != null)
		{
			
			// One projectile per shoot slot, each placed and oriented at its slot.
			for (int i = 0; i < shootSlots.Length; i++)
			{
				GameObject inst = BattleObjectCache.Inst.CreateInst(skillPrefab);
				inst.transform.position = shootSlots[i].position;
				inst.transform.rotation = shootSlots[i].rotation;
				ShootAI ai = inst.GetComponent<ShootAI>();

                LayerTool.SetLayer(inst,LayerMask.NameToLayer("Battle"));

				if (ai != null)
				{
					ai.HitTarget = hitTarget;
					ai.SourceTarget = gameObject;
					ai.SpellOutPos = spellSlot;

					// flyTime is in milliseconds, so 500 gives a lifetime of 0.5 seconds.
					ai.LifeTime = skill.flyTime / 1000.0f;
					ai.Hit = hitted;

					ai.HitEffect = BattlePlayer.GetHitEffectByID(id);
					ai.OutEffect = BattlePlayer.GetOutEffectByID(id);

					ai.Init();
				}

				inst.SetActive(true);

				// Same key format as Sing. A charge-up left on this slot is handed the skill and
				// target so it can start its release.
				string singObjName = "Sing_" + id + "_" + i;
				if (mSingDic.ContainsKey(singObjName))
				{
				    SingAI singai = mSingDic[singObjName].GetComponent<SingAI>();
				    singai.SkillBegin(skill, hitTarget);
				}
			}
		}
		else
		{
			Debug.LogError("{ShipAI.DoAttack}Can't find prefab: " + skill.prefabName);    
		}
	}

	// Logic Event
	public void BuffEvent(BuffEventInfo EffInfo)
	{
		if (EffInfo.Fade) 
		{
			// On fade, the entry is removed even when its object is already gone, so a later event
			// for this ID starts fresh.
			if (mBuffDic.ContainsKey(EffInfo.m_uBuffID))
			{
				GameObject buffObj = mBuffDic[EffInfo.m_uBuffID];
				if (null != buffObj)
				{
					BuffAI buffAI = buffObj.GetComponent<BuffAI>();
					if(null != buffAI)
					{
						buffAI.Fade();
					}
					else
					{
						Debug.LogError("Buff 模型 未挂载BuffAI 脚本 Name： "+ buffObj.name);
					}
					
				}

				mBuffDic.Remove(EffInfo.m_uBuffID);
			}
			return;
		}

		GameObject prefab = BattlePlayer.GetBuffEffectByID(EffInfo.m_uBuffID);

		if (prefab != null)
		{
			GameObject inst = BattleObjectCache.Inst.CreateInst(prefab);
			if (null != inst)
			{
				inst.name = "Buff_" + EffInfo.m_uBuffID;

				// Parented at the buff point with zeroed local position and rotation, so the
				// effect follows the ship.
				inst.transform.parent = BuffPoint;
				inst.transform.localPosition = Vector3.zero;
				inst.transform.localRotation = Quaternion.Euler(Vector3.zero);
                inst.transform.localScale =  Vector3.one * ShieldScale;

                LayerTool.SetLayer(inst,LayerMask.NameToLayer("Battle"));

				//处理同名Buff
				if (mBuffDic.ContainsKey(EffInfo.m_uBuffID))
				{
					mBuffDic[EffInfo.m_uBuffID].GetComponent<BuffAI>().Fade();
					mBuffDic.Remove(EffInfo.m_uBuffID);
				}

				mBuffDic.Add(EffInfo.m_uBuffID, inst);
			}
		}
	}

	public void DoHit(uint skillID,int iDamage)
	{
		// Zero or negative damage makes no flash.
		if(iDamage <= 0)
		{
			return;
		}

		if (shipObj != null)
		{
			GameObject skillPrefab = BattlePlayer.GetSkillByID((int)skillID);
			if (skillPrefab == null)
			{
				return;
			}

			// The hit color comes from the skill prefab's ShootAI, not from a spawned projectile.
			ShootAI shootai = skillPrefab.GetComponent<ShootAI>();

			FlareEffect[] flareeffects = gameObject.GetComponentsInChildren<FlareEffect>();
			foreach(FlareEffect effect in flareeffects)
			{
				if(null != effect)
				{
					// Every FlareEffect under the ship is tinted and restarted.
					effect.baseColor = shootai.HitColor;
					effect.DoBegin();
				}
			}
		}
	}

    public void Sing(int id)
    {
        if(null == shipObj) return;

        GameObject singPrefab = BattlePlayer.GetSingEffectByID(id);
        if (singPrefab != null)
        {
            SpellField skillInfo = Table<SpellField>.GetField(id);
           
            for (int i = 0; i < shootSlots.Length; i++)
            {
                string singObjName = "Sing_" + id + "_" + i;

                GameObject inst = BattleObjectCache.Inst.CreateInst(singPrefab);
                inst.transform.position = shootSlots[i].position;
                // Faces each effect along the ship's forward direction from its slot.
                inst.transform.LookAt(shootSlots[i].position + transform.forward);
                inst.name = singObjName;

                SingAI sing = (SingAI) inst.GetComponent(typeof(SingAI));

                LayerTool.SetLayer(inst,LayerMask.NameToLayer("Battle"));

                if (sing != null)
                {
                    sing.SourceTarget = gameObject;
                    sing.SpellOutPos = spellSlot;
                    sing.SingEffect = inst;
                    // The static target is only overwritten when this ship has one. Otherwise the
                    // effect keeps whatever value it already holds.
                    if(null != mSingStaticTarget)
                    {
                        sing.StaticTarget = mSingStaticTarget;
                    }
                    
                    sing.SetLifeTime(skillInfo);
                    sing.Init();
                    // Only effects that carry a SingAI are tracked. A duplicate key destroys the
                    // previous effect.
                    AddSingObj(singObjName, inst);
                }

                inst.SetActive(true);
            }
        }
    }

    public void SingBreak(int id)
    {
        if(null == shipObj) return;

        GameObject singPrefab = BattlePlayer.GetSingEffectByID(id);
        if (singPrefab != null)
        {
            // Looks up the same per-slot keys that Sing created. The dictionary entries are left
            // in place here.
            for (int i = 0; i < shootSlots.Length; i++)
            {
                string singObjName = "Sing_" + id + "_" + i;
                if (mSingDic.ContainsKey(singObjName))
                {
                    SingAI singai = mSingDic[singObjName].GetComponent<SingAI>();
                    singai.DoDestroy();
                }
            }
        }
    }

	public void DoExplosion()
	{
		// Destroy is deferred to the end of the frame, so transform and shipObj stay readable for
		// the rest of this method.
		Destroy(gameObject);

		if (mExplosionPrefab != null)
		{
			GameObject go = BattleObjectCache.Inst.CreateInst(mExplosionPrefab);
			go.transform.position = transform.position;
			
			ExplosionAI ai = (ExplosionAI)go.GetComponent(typeof(ExplosionAI));
			ai.Init();

			LayerTool.SetLayer(go,LayerMask.NameToLayer("Battle"));
		}

		if (shipObj != null)
		{
			FadeEffect fe = shipObj.GetComponent<FadeEffect>();
			if(null != fe)
			{
				fe.DoOut();
			}
		}

		BattlePlayer.ShakeCamera();
	}

	public void DoMiss()
	{
		string clip = "escape_left";
		// Random.Range with integer bounds returns 0 or 1, so each side has an even chance.
		if (Random.Range(0, 2) == 0)
		{
			clip = "escape_right";
			
		}

		// A dodge already in progress is not interrupted or restarted.
		if (animation.IsPlaying("escape_left") || animation.IsPlaying("escape_right"))
		{
			return;
		}

		if (animation[clip] != null)
		{
			// Layer 1 lets the dodge blend over the base floating clips instead of replacing them.
			animation[clip].layer = 1;
			animation.CrossFade(clip);
		}

	}

	public void SelfDie()
	{
		if (shipObj != null)
		{
			FadeEffect fe = shipObj.GetComponent<FadeEffect>();
			if (null != fe)
			{
				fe.DoOut();
			}
		}

		GameObject.Destroy(gameObject);
	}

	public void ShieldFade()
	{
		if (null != mShield)
		{
			// Assumes the shield object carries a ShieldAI.
			ShieldAI sieldai = mShield.GetComponent<ShieldAI>();
			sieldai.DoDestroy();
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	// Event
	private void OnBattlePause(EventArgEx arg)
	{
		// Covers the ship's own components and then everything under it, including spawned buff
		// effects parented to the buff point.
		ParticleSystem[] pslist = GetComponents<ParticleSystem>();
		
		foreach (ParticleSystem ps in pslist)
		{
			ps.Pause(true);
		}

		ParticleSystem[] cpslist = GetComponentsInChildren<ParticleSystem>();

		foreach (ParticleSystem ps in cpslist)
		{
			ps.Pause(true);
		}
		
		foreach (ParticleEmitter ps in GetComponents<ParticleEmitter>())
		{
			ps.enabled = false;
		}
		
		foreach (ParticleEmitter ps in GetComponentsInChildren<ParticleEmitter>())
		{
			ps.enabled = false;
		}

		// Only the five named clips are frozen, and only those playing right now.
		ControlAnimations(false);

		CS_ScrollUV[] scrollUVs = GetComponentsInChildren<CS_ScrollUV>();
		foreach (CS_ScrollUV ps in scrollUVs)
		{
			ps.enabled = false;
		}
	}

	private void ControlAnimations(bool bEnable)
	{
		SetClipSpeed("escape_left", bEnable);
		SetClipSpeed("escape_right", bEnable);
		SetClipSpeed("float_tiny", bEnable);
		SetClipSpeed("float_big", bEnable);
		SetClipSpeed("float_small", bEnable);
	}

	void SetClipSpeed(string clipName, bool bEnable)
	{
		// A clip that is not playing is left alone, so its speed is unchanged on both pause and
		// resume.
		if (animation.IsPlaying(clipName))
		{
			if (bEnable)
			{
				animation[clipName].speed = 1.0f;
			}
			else
			{
				animation[clipName].speed = 0;
			}

		}
	}

	void OnBattleContinue(EventArgEx arg)
	{
		ParticleSystem[] pslist = GetComponents<ParticleSystem>();
		
		foreach (ParticleSystem ps in pslist)
		{
			// Play(true) resumes children as well, so systems that were stopped before the pause
			// also start.
			ps.Play(true);
		}
		
		ParticleSystem[] cpslist = GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem ps in cpslist)
		{
			ps.Play(true);
		}

		foreach (ParticleEmitter ps in GetComponents<ParticleEmitter>())
		{
			ps.enabled = true;
		}
		
		foreach (ParticleEmitter ps in GetComponentsInChildren<ParticleEmitter>())
		{
			ps.enabled = true;
		}

		ControlAnimations(true);
		
		CS_ScrollUV[] scrollUVs = GetComponentsInChildren<CS_ScrollUV>();
		foreach (CS_ScrollUV ps in scrollUVs)
		{
			ps.enabled = true;
		}
	}

    public void RemoveSing(string singName)
    {
        // A name that is missing is ignored.
        if (mSingDic.ContainsKey(singName))
        {
            mSingDic.Remove(singName);
        }
    }

    private void AddSingObj(string objName, GameObject singObj)
    {
        if (mSingDic.ContainsKey(objName))
        {
            // The replaced effect is destroyed first, so at most one live charge-up exists per id
            // and slot.
            SingAI singai = mSingDic[objName].GetComponent<SingAI>();
            if (singai != null)
            {
                singai.DoDestroy();
            }
            mSingDic[objName] = singObj;
        }
        else
        {
            mSingDic.Add(objName, singObj);
        }
    }
}
