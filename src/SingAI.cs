/*
 * Base component for charge-up effects shown before a skill fires. ShipAI.Sing fills in source,
 * spell point, static target and the effect object, then calls SetLifeTime and Init. SkillBegin is
 * an empty hook that subclasses override to react when ShipAI.DoAttack releases the skill at a
 * target. Timers advance by frame time times battle play speed. DoDestroy hands the object back to
 * the cache and deactivates it, which also unsubscribes events and clears timers through
 * OnDisable.
 */
using UnityEngine;

public class SingAI : MonoBehaviour 
{
    /// <summary>
    /// ShipAI.Sing sets this to the instance that carries this component.
    /// </summary>
    protected GameObject mSingEffect = null;

    protected float mLifeTime = 0;

    protected bool mHit = true;

    protected GameObject mSourceTarget = null;
    protected Transform mSpellOutEffect = null;

    protected Transform mStaticTarget = null;

    protected CustomTimerHandler mTimerHandler = new CustomTimerHandler();

    #region Method
    public virtual void DoDestroy()
    {
        // Hands the object back to BattleObjectCache and then deactivates it through Reset.
        BattleObjectCache.Inst.FreeObject(this.gameObject);
        Reset();
    }

    public virtual void Reset()
    {
        // Deactivating triggers OnDisable, which unsubscribes the events and clears timers. The
        // later Clear call repeats that on an already empty handler.
        gameObject.SetActive(false);
        mTimerHandler.Clear();
        // Stops any Invoke calls so a cached object does not run leftover callbacks when reused.
        CancelInvoke();
    }

    public virtual void SetLifeTime(SpellField skillInfo)
    {
        // mSingTime is in milliseconds, so 1500 gives 1.5 seconds.
        LifeTime = skillInfo.mSingTime / 1000.0f;
    }

    #endregion

    #region Property

    public GameObject SourceTarget
    {
        get { return mSourceTarget; }
        set { mSourceTarget = value; }
    }

    public Transform SpellOutPos
    {
        get { return mSpellOutEffect; }
        set { mSpellOutEffect = value; }
    }

    public bool Hit
    {
        get { return mHit; }
        set { mHit = value; }
    }

    public GameObject SingEffect
    {
        get { return mSingEffect; }
        set { mSingEffect = value; }
    }

    /// <summary>
    /// Left unchanged by ShipAI.Sing when the ship has no static target of its own.
    /// </summary>
    public Transform StaticTarget
    {
        get { return mStaticTarget; }
        set { mStaticTarget = value; }
    }


    /// <summary>
    /// Protected, so it can only be set through SetLifeTime or by a subclass.
    /// </summary>
    protected float LifeTime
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

    #endregion

    #region Event

    protected virtual void Update()
    {
        // Subclasses that override Update must call this to keep timers running.
        mTimerHandler.UpdateProc(FixedDeltaTime);
    }

    protected float FixedDeltaTime
    {
        get
        {
            // Play speed 2 makes every timer run twice as fast.
            return Time.deltaTime * BattlePlayer.PlaySpeed;
        }
    }

    /// <summary>
    /// Must be called each time the effect is taken from the cache, because OnDisable removed the
    /// previous subscriptions.
    /// </summary>
    public virtual void Init()
    {
        EventMgr.RegisterEvent(EventEnum.OnBattlePause, new EventMgr.Fun(OnBattlePause));
        EventMgr.RegisterEvent(EventEnum.OnBattleContinue, new EventMgr.Fun(OnBattleContinue));
        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerClean, new EventMgr.Fun(OnBattlePlayerClean));
    }

    /// <summary>
    /// Does nothing here. Overrides receive the skill row and target from ShipAI.DoAttack.
    /// </summary>
    public virtual void SkillBegin(SpellField skillData, GameObject targetObj)
    {
    }

    void OnDestroy()
    {
        // Covers objects destroyed while still enabled.
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePause, new EventMgr.Fun(OnBattlePause));
        EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue, new EventMgr.Fun(OnBattleContinue));
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerClean, new EventMgr.Fun(OnBattlePlayerClean));
    }

    protected virtual void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePause, new EventMgr.Fun(OnBattlePause));
        EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue, new EventMgr.Fun(OnBattleContinue));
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

        // Freezes every animation state on the object and its children.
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

        foreach (Animation anis in GetComponents<Animation>())
        {
            foreach (AnimationState ani in anis)
            {
                // Resumes at speed 1 whatever the speed was before the pause.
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
        // Destroys the object rather than returning it to BattleObjectCache.
        CancelInvoke();
        Destroy(gameObject);
    }
    #endregion
}
