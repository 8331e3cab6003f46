/*
 * Fires a beam from the source ship's first shoot slot to a hit slot on the target, drawn by a
 * two-point LineRenderer. Init picks the hit point, hides the beam, and queues three timers: start
 * running after gatherTime, show the hit effect after gatherTime + moveTime, and self-destroy at
 * LifeTime. While running, Update re-reads both ends each frame so the beam follows moving ships,
 * grows toward the target over moveTime, scrolls its texture, and fades its "_TintColor" alpha in
 * and out. DoDestroy hands the object back to BattleObjectCache and Reset clears the shared
 * per-shot state so a pooled instance can be fired again.
 */
using UnityEngine;

/// <summary>
/// 子弹:击光
/// </summary>
public class LaserAI : ShootAI
{
    

    public float audioTime = 1.0f;

    public float moveTime = 0.1f;
    public float gatherTime;
    public float fadeTime = 0.2f;
    public float velocity = 1.0f;             //动画速度

    /// <summary>
    /// 充能特效
    /// </summary>
    public GameObject beginEffect;
    /// <summary>
    /// 命中特效
    /// </summary>
    public GameObject endEffect;

    private Vector3 mHitPos;
    /// <summary>
    /// Hit slot index chosen once in Init and reused every Update, so the beam keeps hitting the
    /// same slot while the target moves.
    /// </summary>
    private int mHitIndex = 0;

    private bool mRun = false;
    /// <summary>
    /// Seconds elapsed since DoRun, advanced by FixedDeltaTime only while mRun is true; it drives
    /// the growth and the alpha fades.
    /// </summary>
    private float mDeltaTime = 0;

    private LineRenderer mLineRenderer;

    private Animation anim;

    public override void Init()
    {
        base.Init();

        if (mHitTarget != null)
        {
            ShipAI hitAI = mHitTarget.GetComponent<ShipAI>();
            if (hitAI != null)
            {
                // The int overload of Random.Range excludes the upper bound, so any index of
                // hitSlots can be picked.
                mHitIndex = Random.Range(0, hitAI.hitSlots.Length);
                Transform targetHitSlot = hitAI.hitSlots[mHitIndex];
                mHitPos = targetHitSlot.position;
            }
            else
            {
                mHitPos = mHitTarget.transform.position;
            }
        }
        else
        {
            Debug.LogError("{The Target is Null}.{Maybe the target destoryed first}");
        }

        mLineRenderer = gameObject.GetComponent<LineRenderer>();
        if (mLineRenderer != null)
        {
            // Both ends start at the beam's own position, a zero-length line, until Update places
            // them.
            mLineRenderer.SetPosition(0, transform.position);
            mLineRenderer.SetPosition(1, transform.position);

            Color c = mLineRenderer.material.GetColor("_TintColor");
            // Alpha 0 keeps the beam invisible during the gather phase before Update fades it in.
            c.a = 0;
            mLineRenderer.material.SetColor("_TintColor", c);
        }
        if (endEffect != null)
        {
            endEffect.SetActive(false);
            endEffect.transform.position = mHitPos;
            LayerTool.SetLayer(endEffect, LayerMask.NameToLayer("Battle"));
        }

        // DoRun at gatherTime starts the beam, DoMove at gatherTime + moveTime shows endEffect
        // when the beam has reached the target, and DoDestroy at LifeTime ends it.
        CustomTimer timer = new CustomTimer();
        timer.DelayTime = gatherTime;
        timer.CallBacks += DoRun;
        mTimerHandler.AddTimer(timer);

        CustomTimer timer1 = new CustomTimer();
        timer1.DelayTime = gatherTime + moveTime;
        timer1.CallBacks += DoMove;
        mTimerHandler.AddTimer(timer1);

        CustomTimer timer2 = new CustomTimer();
        timer2.DelayTime = LifeTime;
        timer2.CallBacks += DoDestroy;
        mTimerHandler.AddTimer(timer2);
        // Delayed through Invoke, so Reset must CancelInvoke or a recycled instance could still
        // play the sound.
        Invoke("PlayAudio", audioTime);
    }
    protected override void Update()
    {
        // When the source ship is gone the shot ends at once through the else branch.
        if (mSourceTarget != null)
        {
            Vector3 sourcePos = mSourceTarget.transform.position;
            ShipAI shipAi = mSourceTarget.GetComponent<ShipAI>();
            if (shipAi != null)
            {
                sourcePos = shipAi.shootSlots[0].position;
            }
            if (beginEffect != null)
            {
                beginEffect.transform.position = sourcePos;
                float color;
                if (mDeltaTime < gatherTime)
                {
                    color = mDeltaTime / gatherTime;
                }
                else if (mDeltaTime > (LifeTime - gatherTime - fadeTime))
                {
                    color = (LifeTime - gatherTime - mDeltaTime) / fadeTime;
                }
                else
                {
                    color = 1;
                }
                Color c = mLineRenderer.material.GetColor("_TintColor");
                c.a = color;
                mLineRenderer.material.SetColor("_TintColor", c);
            }
            // Nothing below runs until the DoRun timer sets mRun.
            if (mRun)
            {
                if (mHitTarget == null || mSourceTarget == null)
                {
                    DoDestroy();
                    return;
                }
                mDeltaTime += FixedDeltaTime;

                Vector3 hitPos = mHitTarget.transform.position;
                ShipAI hitAi = mHitTarget.GetComponent<ShipAI>();
                if (hitAi != null)
                {
                    Transform targetHitSlot = hitAi.hitSlots[mHitIndex];
                    hitPos = targetHitSlot.position;
                }
                if (shipAi != null)
                {
                    sourcePos = shipAi.shootSlots[0].position;
                }

                if (mLineRenderer != null)
                {
                    mLineRenderer.SetPosition(0, sourcePos);
                }

                // Growth phase: move runs 0 to 1 over moveTime; e.g. moveTime 0.1 and mDeltaTime
                // 0.05 give move 0.5, putting the end point halfway to the target and stretching
                // the texture to half width.
                if (mDeltaTime <= moveTime)
                {
                    if (mLineRenderer != null)
                    {
                        float move = mDeltaTime / moveTime;
                        mLineRenderer.SetPosition(1, sourcePos * (1 - move) + hitPos * move);

                        mLineRenderer.material.mainTextureScale = new Vector2(move, 1);
                    }
                }
                else
                {
                    // After the growth phase the end point is pinned to the target's current hit
                    // slot, and the hit effect follows it there.
                    if (endEffect != null)
                    {
                        endEffect.transform.position = hitPos;
                    }
                    if (mLineRenderer != null)
                    {
                        mLineRenderer.SetPosition(1, hitPos);
                    }
                }

                //文理偏移
                if (mLineRenderer != null)
                {
                    Vector2 offset = mLineRenderer.material.mainTextureOffset;
                    // Each frame shifts the texture by FixedDeltaTime * velocity so the pattern
                    // flows along the beam.
                    offset.x -= FixedDeltaTime * velocity;
                    mLineRenderer.material.mainTextureOffset = offset;
                }

                //材质变化
                float color;
                // Fade in over fadeTime, fade out over the last fadeTime before LifeTime -
                // gatherTime; e.g. LifeTime 2, gatherTime 0.5, fadeTime 0.2: the fade-out starts
                // after 1.3, and at 1.4 alpha is (2 - 0.5 - 1.4) / 0.2 = 0.5.
                if (mDeltaTime < fadeTime)
                {
                    color = mDeltaTime / fadeTime;
                }
                else if (mDeltaTime > (LifeTime - gatherTime - fadeTime))
                {
                    color = (LifeTime - gatherTime - mDeltaTime) / fadeTime;
                }
                else
                {
                    color = 1;
                }
                Color c = mLineRenderer.material.GetColor("_TintColor");
                c.a = color;
                mLineRenderer.material.SetColor("_TintColor", c);
            }
        }
        else
        {
            DoDestroy();
        }
        base.Update();
    }

    public void DoRun()
    {
        mRun = true;
    }
    public void DoMove()
    {
        if (endEffect != null)
        {
            endEffect.SetActive(true);
        }
    }
    public void DoDestroy()
    {
        // Returns the object to the pool first, then Reset clears its state.
        BattleObjectCache.Inst.FreeObject(gameObject);
        Reset();
    }

    private void Reset()
    {
        gameObject.SetActive(false);
        // Clearing the timers stops any pending DoRun, DoMove or DoDestroy callback from firing on
        // the pooled instance.
        mTimerHandler.Clear();

        mDeltaTime = 0;
        mRun = false;

        if (beginEffect != null)
        {
            ParticleSystem[] sysList = beginEffect.GetComponents<ParticleSystem>();
            foreach (ParticleSystem sys in sysList)
            {
                // Clearing the particles keeps leftover particles from showing when the instance
                // is reused.
                sys.Clear(true);
            }
        }
        if (endEffect != null)
        {
            ParticleSystem[] sysList = endEffect.GetComponents<ParticleSystem>();
            foreach (ParticleSystem sys in sysList)
            {
                sys.Clear(true);
            }
        }
        CancelInvoke();
    }

    private void PlayAudio()
    {
        // Skips the sound if the shot was already disabled before the delayed call.
        if (gameObject.activeSelf)
        {
            audio.Play();
        }
    }
}
