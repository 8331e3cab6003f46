/*
 * Base component for projectile instances. The spawner fills in target, source, effects, lifetime
 * in seconds and the hit flag, then calls Init. Init subscribes to the battle pause, continue and
 * clean events, and OnDisable unsubscribes and clears pending timers. Each frame the timer handler
 * advances by frame time scaled by battle play speed, so subclass timers follow the speed-up
 * setting.
 */
using UnityEngine;

public class ShootAI : MonoBehaviour 
{
	protected GameObject mHitEffect = null;
	protected GameObject mOutEffect = null;

	public string hitEffectBundle = string.Empty;
	public string outEffectBundle = string.Empty;

	/// <summary>
	/// Read from the skill prefab by ShipAI.DoHit to tint the target's flares.
	/// </summary>
	public Color onHitColor = new Color(1.0f, 0.6f,0.6f);

	/// <summary>
	/// In seconds. ShipAI sets it from the skill's flyTime divided by 1000.
	/// </summary>
	protected float mLifeTime = 0;

	/// <summary>
	/// Defaults to true and is overwritten by the spawner.
	/// </summary>
	protected bool mHit = true;

	protected GameObject mHitTarget = null;
	public GameObject HitTarget
	{
		get
		{
			return mHitTarget;
		}

		set
		{
			mHitTarget = value;
		}
	}

	protected GameObject mSourceTarget = null;
	public GameObject SourceTarget
	{
		get
		{
			return mSourceTarget;
		}

		set
		{
			mSourceTarget = value;
		}
	}

	protected Transform mSpellOutEffect = null;
	public Transform SpellOutPos
	{
		get
		{
			return mSpellOutEffect;
		}
		set
		{
			mSpellOutEffect = value;
		}
	}

	public bool Hit
	{
		get
		{
			return mHit;
		}
		set
		{
			mHit = value;
		}
	}

	public GameObject HitEffect
	{
		get
		{
			return mHitEffect;
		}
		set
		{
			mHitEffect = value;
		}
	}

	public GameObject OutEffect
	{
		get
		{
			return mOutEffect;
		}
		set
		{
			mOutEffect = value;
		}
	}

	public string HitEffectBundle
	{
		get
		{
			return hitEffectBundle;
		}
	}

	public string OutEffectBundle
	{
		get
		{
			return outEffectBundle;
		}
	}

	public float LifeTime
	{
		get
		{
			return mLifeTime;
		}

		set
		{
			mLifeTime = value;
		}
	}

	public Color HitColor
	{
		get
		{
			return onHitColor;
		}
	}

	protected CustomTimerHandler mTimerHandler = new CustomTimerHandler();

	/// <summary>
	/// Subclasses that override Update must call this, or their timers stop.
	/// </summary>
	protected virtual void Update()
	{
		mTimerHandler.UpdateProc(FixedDeltaTime);
	}

	protected float FixedDeltaTime
	{
		get
		{
			// At 0.02 seconds per frame and play speed 2, timers advance 0.04 seconds.
			return Time.deltaTime * BattlePlayer.PlaySpeed;
		}
	}

	public virtual void Init()
	{
		// Events are subscribed here rather than on enable, so an instance reused after being
		// disabled needs Init called again.
		EventMgr.RegisterEvent(EventEnum.OnBattlePause,new EventMgr.Fun(OnBattlePause));
		EventMgr.RegisterEvent(EventEnum.OnBattleContinue,new EventMgr.Fun(OnBattleContinue));
        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerClean, new EventMgr.Fun(OnBattlePlayerClean));
	}

	void OnDestory()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnBattlePause,new EventMgr.Fun(OnBattlePause));
		EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue,new EventMgr.Fun(OnBattleContinue));
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerClean, new EventMgr.Fun(OnBattlePlayerClean));
	}

	protected virtual void OnDisable()
	{
		// Clearing the handler drops any timer still pending when the projectile is deactivated.
		EventMgr.UnRegisterEvent(EventEnum.OnBattlePause,new EventMgr.Fun(OnBattlePause));
		EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue,new EventMgr.Fun(OnBattleContinue));
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerClean, new EventMgr.Fun(OnBattlePlayerClean));

		mTimerHandler.Clear();
	}

	protected void OnBattlePause(EventArgEx arg)
	{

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
		
		// Sets every animation state to 0, not only the ones playing.
		foreach (Animation anis in GetComponents<Animation>())
		{
			foreach (AnimationState ani in anis)
			{
				ani.speed = 0;
			}
		}
		foreach (Animation anis in GetComponentsInChildren<Animation>())
		{
			foreach (AnimationState ani in anis)
			{
				ani.speed = 0;	
			}
		}
		
		CS_ScrollUV[] scrollUVs = GetComponentsInChildren<CS_ScrollUV>();
		foreach (CS_ScrollUV ps in scrollUVs)
		{
				ps.enabled = false;
		}
	}

	protected void OnBattleContinue(EventArgEx arg)
	{

		ParticleSystem[] pslist = GetComponents<ParticleSystem>();
		
		foreach (ParticleSystem ps in pslist)
		{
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
		
		// Restores every state to speed 1, not to its speed before the pause.
		foreach (Animation anis in GetComponents<Animation>())
		{
			foreach (AnimationState ani in anis)
			{
				ani.speed = 1.0f;
			}
		}
		
		foreach (Animation anis in GetComponentsInChildren<Animation>())
		{
			foreach (AnimationState ani in anis)
			{
				ani.speed = 1.0f;
			}
		}
		
		CS_ScrollUV[] scrollUVs = GetComponentsInChildren<CS_ScrollUV>();
		foreach (CS_ScrollUV ps in scrollUVs)
		{
				ps.enabled = true;
		}
	}

    private void OnBattlePlayerClean(EventArgEx arg)
    {
        // The battle-clean event destroys the instance outright instead of returning it to the
        // cache.
        CancelInvoke();
        Destroy(gameObject);
    }
}
