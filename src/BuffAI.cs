/*
 * Drives a pooled buff effect through show, keep and fade stages. Init registers the pause,
 * continue and clean battle events and shows the show effect. A timer advanced by
 * play-speed-scaled time then switches to the keep effect after ShowTime. Fade switches to the
 * fade effect and chains FadeDone onto the same timer with FadeTime. FadeDone returns the object
 * to BattleObjectCache, and Reset clears timers, particles and animation times and deactivates it
 * for reuse.
 */
using UnityEngine;

public class BuffAI : MonoBehaviour
{
    public GameObject ShowEffect;
    public GameObject FadeEffect;
    public GameObject KeepEffect;
    public float ShowTime = 0.5f;
    public float FadeTime = 1.0f;

    /// <summary>
    /// The handler owns the buff timer and only advances in Update, so its timers stop while the
    /// object is inactive or BattlePlayer.PlaySpeed is zero.
    /// </summary>
    private CustomTimerHandler tmHandler = new CustomTimerHandler();
    private CustomTimer buffTimer = new CustomTimer();

    public void Init()
    {
        RegEvents();

        PlayShowEffect();
    }

    void Update()
    {
        // The elapsed amount is Time.deltaTime times PlaySpeed; for example, a 0.02 s frame at
        // speed 2 advances the timers by 0.04.
        tmHandler.UpdateProc(BattlePlayer.PlaySpeed * Time.deltaTime);
    }

    void OnDestroy()
    {
        UnRegEvents();
    }

    /// <summary>
    /// Events are unregistered on disable as well as destroy, because Reset deactivates pooled
    /// buffs rather than destroying them; Init registers them again on reuse.
    /// </summary>
    void OnDisable()
    {
        UnRegEvents();
    }

    private void RegEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnBattlePause, OnBattlePause);
        EventMgr.RegisterEvent(EventEnum.OnBattleContinue, OnBattleContinue);
        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerClean, OnBattlePlayerClean);
    }

    private void UnRegEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePause, OnBattlePause);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue, OnBattleContinue);
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerClean, OnBattlePlayerClean);
    }

    /// <summary>
    /// Pause(true) also pauses child particle systems. GetComponentsInChildren returns this
    /// object's own components as well as its children's.
    /// </summary>
    private void OnBattlePause(EventArgEx arg)
    {
        ParticleSystem[] particlesystems = GetComponents<ParticleSystem>();
        foreach (ParticleSystem p in particlesystems)
        {
            p.Pause(true);
        }
        ParticleSystem[] particlesystemsInChildren = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particlesystemsInChildren)
        {
            p.Pause(true);
        }
        // Legacy ParticleEmitter and Animation components are frozen by disabling them, and
        // OnBattleContinue enables them again.
        ParticleEmitter[] particleEmitters = GetComponents<ParticleEmitter>();
        foreach (ParticleEmitter p in particleEmitters)
        {
            p.enabled = false;
        }
        ParticleEmitter[] particleEmittersInChildren = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter p in particleEmittersInChildren)
        {
            p.enabled = false;
        }
        Animation[] animations = GetComponents<Animation>();
        foreach (Animation a in animations)
        {
            a.enabled = false;
        }
        Animation[] animationsInChildren = GetComponentsInChildren<Animation>();
        foreach (Animation a in animationsInChildren)
        {
            a.enabled = false;
        }
    }

    private void OnBattleContinue(EventArgEx arg)
    {
        ParticleSystem[] particlesystems = GetComponents<ParticleSystem>();
        foreach (ParticleSystem p in particlesystems)
        {
            // Play(true) resumes paused systems, children included; it also starts any system that
            // was stopped when the pause arrived.
            p.Play(true);
        }
        ParticleSystem[] particlesystemsInChildren = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particlesystemsInChildren)
        {
            p.Play(true);
        }
        ParticleEmitter[] particleEmitters = GetComponents<ParticleEmitter>();
        foreach (ParticleEmitter p in particleEmitters)
        {
            p.enabled = true;
        }
        ParticleEmitter[] particleEmittersInChildren = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter p in particleEmittersInChildren)
        {
            p.enabled = true;
        }
        Animation[] animations = GetComponents<Animation>();
        foreach (Animation a in animations)
        {
            a.enabled = true;
        }
        Animation[] animationsInChildren = GetComponentsInChildren<Animation>();
        foreach (Animation a in animationsInChildren)
        {
            a.enabled = true;
        }
    }

    /// <summary>
    /// Cleaning the battle player destroys the buff instead of returning it to the pool, and
    /// OnDestroy then unregisters the events.
    /// </summary>
    private void OnBattlePlayerClean(EventArgEx arg)
    {
        CancelInvoke();
        Destroy(gameObject);
    }

    //以下功能用时间缓存在Update中实现
    void PlayShowEffect()
    {
        // Only the show stage is visible at first, and the timer calls PlayKeepEffect once
        // ShowTime of scaled time has passed.
        ShowEffect.SetActive(true);
        FadeEffect.SetActive(false);
        KeepEffect.SetActive(false);
        buffTimer.DelayTime = ShowTime;
        buffTimer.CallBacks += PlayKeepEffect;
        tmHandler.AddTimer(buffTimer);

        // Activation comes after the timer is queued, so a pooled object that Reset deactivated
        // reappears in its show stage.
        gameObject.SetActive(true);
    }

    void PlayKeepEffect()
    {
        ShowEffect.SetActive(false);
        FadeEffect.SetActive(false);
        KeepEffect.SetActive(true);
    }

    /// <summary>
    /// Reuses buffTimer, the timer PlayShowEffect added to tmHandler: its delay becomes FadeTime
    /// and FadeDone joins PlayKeepEffect among its callbacks.
    /// </summary>
    public void Fade()
    {
        ShowEffect.SetActive(false);
        FadeEffect.SetActive(true);
        KeepEffect.SetActive(false);

        buffTimer.DelayTime = FadeTime;
        buffTimer.CallBacks += FadeDone;
    }

    void FadeDone()
    {
        // The object goes back to BattleObjectCache before Reset deactivates it; ExplosionAI does
        // these two steps in the opposite order.
        BattleObjectCache.Inst.FreeObject(gameObject);
        Reset();
    }

    void Reset()
    {
        // A fresh CustomTimer replaces buffTimer, so the callbacks added with += in PlayShowEffect
        // and Fade do not pile up on the next reuse.
        tmHandler.Clear();
        buffTimer = new CustomTimer();

        ParticleSystem[] particlesystems = GetComponents<ParticleSystem>();
        foreach (ParticleSystem p in particlesystems)
        {
            p.Clear(true);
        }
        ParticleSystem[] particlesystemsInChildren = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particlesystemsInChildren)
        {
            p.Clear();
        }
        Animation[] animationsInChildren = GetComponentsInChildren<Animation>();
        foreach (Animation p in animationsInChildren)
        {
            // Rewinding every animation state to time 0 makes a reused buff start its animations
            // from the beginning.
            foreach (AnimationState state in p)
            {
                state.time = 0;
            }
        }
        gameObject.SetActive(false);
    }
}
