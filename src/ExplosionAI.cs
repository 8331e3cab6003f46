/*
 * Plays a pooled explosion for lifetime units of play-speed-scaled battle time, then clears and
 * deactivates it and returns it to BattleObjectCache. Init registers the pause, continue and clean
 * battle events, queues the end timer and activates the object, while Update advances the timer by
 * Time.deltaTime times BattlePlayer.PlaySpeed. Pause freezes particle systems and disables
 * emitters and animations on the object and its children, continue restores them, and a player
 * clean destroys the object. Callers spawn it through BattleObjectCache, position it, then call
 * Init.
 */
using UnityEngine;

public class ExplosionAI : MonoBehaviour
{
    /// <summary>
    /// Read only in Init, so a change after Init takes effect at the next reuse.
    /// </summary>
    public float lifetime = 1;

    /// <summary>
    /// Each instance owns its handler, and because only Update drives it, the timer stops while the
    /// object is inactive or PlaySpeed is 0.
    /// </summary>
    private CustomTimerHandler tmHandler = new CustomTimerHandler();
    private CustomTimer explosionTimer = new CustomTimer();

    public void Init()
    {
        // Every Init registers again; the OnDisable triggered when Reset deactivates the object
        // removes these handlers before the next reuse.
        EventMgr.RegisterEvent(EventEnum.OnBattlePause, OnBattlePause);
        EventMgr.RegisterEvent(EventEnum.OnBattleContinue, OnBattleContinue);
        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerClean, OnBattlePlayerClean);

        explosionTimer.DelayTime = lifetime;
        explosionTimer.CallBacks += ExplosionEnd;
        tmHandler.AddTimer(explosionTimer);

        gameObject.SetActive(true);
    }

    void Update()
    {
        tmHandler.UpdateProc(BattlePlayer.PlaySpeed * Time.deltaTime);
    }

    /// <summary>
    /// Unregistering here as well as in OnDisable covers both the pooled path, where Reset
    /// deactivates, and OnBattlePlayerClean, where the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePause, OnBattlePause);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue, OnBattleContinue);
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerClean, OnBattlePlayerClean);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePause, OnBattlePause);
        EventMgr.UnRegisterEvent(EventEnum.OnBattleContinue, OnBattleContinue);
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerClean, OnBattlePlayerClean);
    }

    /// <summary>
    /// Particle systems are paused in place, while ParticleEmitter and Animation components are
    /// disabled instead; OnBattleContinue reverses each step.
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
            // Play(true) resumes from where Pause(true) left off, children included.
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
    /// Reset runs before FreeObject here, so the object is already cleared and deactivated when the
    /// cache takes it back.
    /// </summary>
    void ExplosionEnd()
    {
        Reset();
        BattleObjectCache.Inst.FreeObject(gameObject);
    }

    private void Reset()
    {
        tmHandler.Clear();
        // A new timer replaces the old one, so the ExplosionEnd callback added with += in Init is
        // not attached twice on the next reuse.
        explosionTimer = new CustomTimer();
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

        // Deactivating triggers OnDisable, which unregisters the battle events.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys the object instead of pooling it; CancelInvoke stops any Invoke calls still pending
    /// on this component.
    /// </summary>
    private void OnBattlePlayerClean(EventArgEx arg)
    {
        CancelInvoke();
        Destroy(gameObject);
    }
}
