/*
 * Shows a casting effect at the caster's first shoot slot for the sing-plus-fly duration, then
 * swaps to an end effect and returns to the pool. Init reads the caster's ShipAI and sets timers
 * from LifeTime: if endEffect is set, BeginFade shows it at LifeTime - mCatchTime, EndBegin hides
 * the sing effect at LifeTime + mCatchTime, and DoDestroy runs at LifeTime + fadeTime; otherwise
 * only DoDestroy is queued. Update keeps the effect on the caster every frame, and DoDestroy
 * unregisters the sing from the ship before base cleanup, which leads to Reset.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class LaserSingAI : SingAI
{
    public GameObject singEffect;
    public GameObject endEffect;
    /// <summary>
    /// Set by SkillBegin when a target object is given; while it is null, Update aims the sing
    /// effect at StaticTarget.
    /// </summary>
    public Transform targetTrans;
    public ShipAI mShipAI;
    public Animation[] mAnimList;


    public float fadeTime = 0.2f;//结束动画隐藏时间
    public float mCatchTime = 0.1f;//攻击后延时停顿时间

    public override void Init()
    {
        base.Init();

        // Kept so DoDestroy can remove this sing from the same ship later; Update destroys the
        // effect if it is missing.
        mShipAI = SourceTarget.GetComponent<ShipAI>();
        CustomTimer timer = new CustomTimer();//开启消失状态

        timer.DelayTime = LifeTime - mCatchTime;
        timer.CallBacks += BeginFade;
        mTimerHandler.AddTimer(timer);
        if (endEffect != null)
        {
            CustomTimer timer1 = new CustomTimer();
            timer1.DelayTime = LifeTime + mCatchTime;
            timer1.CallBacks += EndBegin;
            mTimerHandler.AddTimer(timer1);

            CustomTimer timer2 = new CustomTimer();
            timer2.DelayTime = LifeTime + fadeTime;
            timer2.CallBacks += DoDestroy;
            mTimerHandler.AddTimer(timer2);
        }
        else
        {
            CustomTimer timer1 = new CustomTimer();
            timer1.DelayTime = LifeTime + fadeTime;
            timer1.CallBacks += DoDestroy;
            mTimerHandler.AddTimer(timer1);
        }
        if (singEffect != null)
        {
            singEffect.SetActive(true);
        }
        if (endEffect != null)
        {
            // End effect starts hidden and is shown only by the BeginFade timer.
            endEffect.SetActive(false);
        }
    }
    protected override void Update()
    {
        // Losing the caster or its ShipAI ends the effect through DoDestroy.
        if (mSourceTarget != null && mShipAI != null)
        {
            Vector3 sourcePos = mSourceTarget.transform.position;
            ShipAI shipAi = mSourceTarget.GetComponent<ShipAI>();
            if (shipAi != null)
            {
                sourcePos = shipAi.shootSlots[0].position;
            }
            if (singEffect != null)
            {
                transform.position = sourcePos;
                if (targetTrans == null && StaticTarget != null)
                {
                    singEffect.transform.LookAt(StaticTarget);
                }
            }
        }
        else
        {
            DoDestroy();
        }
        base.Update();
    }

    public override void SkillBegin(SpellField skillData, GameObject targetObj)
    {
        base.SkillBegin(skillData, targetObj);

        if (targetObj != null)
        {
            targetTrans = targetObj.transform;
        }
    }

    public override void SetLifeTime(SpellField skillInfo)
    {
        // Skill times are milliseconds; e.g. mSingTime 800 and flyTime 400 give LifeTime 1.2
        // seconds.
        LifeTime = (skillInfo.mSingTime + skillInfo.flyTime) / 1000.0f;
    }

    public override void DoDestroy()
    {
        if (null != mShipAI)
        {
            // The sing is found on the ship by this object's name, so the name must match the one
            // used when it was added.
            mShipAI.RemoveSing(gameObject.name);
        }
        base.DoDestroy();
    }
    private void BeginFade()
    {
        if (endEffect != null)
        {
            endEffect.SetActive(true);
        }
    }
    private void EndBegin()
    {
        if (endEffect != null && singEffect != null)
        {
            singEffect.SetActive(false);
        }
    }

    public override void Reset()
    {
        base.Reset();

        // Particles are cleared only when endEffect is set; both effects and their children are
        // cleared so a reused instance starts empty.
        if (endEffect != null)
        {
            if (singEffect != null)
            {
                ParticleSystem[] sysList = singEffect.GetComponents<ParticleSystem>();
                foreach (ParticleSystem sys in sysList)
                {
                    sys.Clear(true);
                }
                ParticleSystem[] sysList1 = singEffect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem sys in sysList1)
                {
                    sys.Clear(true);
                }
            }
            ParticleSystem[] sysList2 = endEffect.GetComponents<ParticleSystem>();
            foreach (ParticleSystem sys in sysList2)
            {
                sys.Clear(true);
            }
            ParticleSystem[] sysList3 = endEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem sys in sysList3)
            {
                sys.Clear(true);
            }
        }
        
        
        foreach (Animation ani in mAnimList)
        {
            // Rewinding, stopping and setting every state's time to 0 makes each animation start
            // from its first frame on the next use.
            ani.Rewind();
            ani.Stop();
            foreach (AnimationState state in ani)
            {
                state.time = 0;
            }
        }
        // Targets are cleared so a pooled instance does not aim at the last caster's target.
        StaticTarget = null;
        targetTrans = null;
        gameObject.SetActive(false);
    }

    private void PlayAudio()
    {
        if (gameObject.activeSelf)
        {
            audio.Play();
        }
    }

}
