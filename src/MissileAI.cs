/*
 * Flies a missile in a straight line at constant speed from where it spawns to a chosen hit point,
 * then spawns a hit effect and returns to the pool. Init picks the hit point, computes speed and
 * direction, and sets one timer that runs DoDestroy when the flight ends. Update moves it every
 * frame.
 */
using UnityEngine;

/// <summary>
/// 子弹:导弹
/// </summary>
public class MissileAI : ShootAI
{
    public Vector3 mHitOffset = new Vector3(0, 0, 0);

    private float mVelocity;
    
    private Vector3 mHitPos;
    private Quaternion mHitRot;

    private Vector3 mDirection;
    
    public override void Init()
    {
        base.Init();

        if (mHitTarget != null)
        {
            ShipAI hitAI = mHitTarget.GetComponent<ShipAI>();
            if (hitAI != null)
            {
                Transform[] hitArr = hitAI.hitSlots;
                Transform targetHitSlot = hitArr[Random.Range(0, hitArr.Length)];
                // Each axis gets its own random jitter within plus or minus mHitOffset; the
                // default zero offset hits the slot exactly.
                mHitPos = targetHitSlot.position + new Vector3(Random.Range(-mHitOffset.x, mHitOffset.x), Random.Range(-mHitOffset.y, mHitOffset.y), Random.Range(-mHitOffset.z, mHitOffset.z));
                mHitRot = targetHitSlot.rotation;
            }
            else
            {
                mHitPos = mHitTarget.transform.position;
                mHitRot = mHitTarget.transform.rotation;
            }
        }
        else
        {
            Debug.LogError("{The Target is Null}.{Maybe the target destoryed first}");
        }

        // Speed is computed from the unscaled LifeTime so the missile reaches the hit point just
        // as LifeTime ends; e.g. 30 units over 1.5 s gives 20 units per second.
        mVelocity = Vector3.Distance(mHitPos, transform.position) / LifeTime;
        mDirection = Vector3.Normalize(mHitPos - transform.position);

        if (!mHit)
        {
            // On a miss the lifetime grows by half after the speed is fixed, so the missile flies
            // 50% past the hit point before it is destroyed.
            LifeTime = LifeTime * 1.5f;
        }

        CustomTimer timer = new CustomTimer();
        timer.DelayTime = LifeTime;
        timer.CallBacks += DoDestroy;
        mTimerHandler.AddTimer(timer);
    }

    protected override void Update()
    {
        transform.Translate(mDirection * Time.deltaTime * mVelocity, Space.World);
        base.Update();
    }

    /// <summary>
    /// 处理自己销毁时间
    /// </summary>
    public void DoDestroy()
    {
        if (HitEffect != null)
        {
            GameObject InsEffect = BattleObjectCache.Inst.CreateInst(HitEffect);
            // The hit effect is placed at the chosen hit point with the slot's rotation, whether
            // the missile hit or missed.
            InsEffect.transform.position = mHitPos;
            InsEffect.transform.rotation = mHitRot;
            ExplosionAI ai = InsEffect.GetComponent<ExplosionAI>();
            ai.Init();
            LayerTool.SetLayer(InsEffect, LayerMask.NameToLayer("Battle"));
        }
        BattleObjectCache.Inst.FreeObject(gameObject);
        Reset();
    }

    /// <summary>
    /// 处理重置回池
    /// </summary>
    private void Reset()
    {
        gameObject.SetActive(false);
    }
}
