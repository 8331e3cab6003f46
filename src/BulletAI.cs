/*
 * Moves a pooled projectile in a straight line toward a hit point on its target, then spawns a
 * pooled hit effect and returns itself to BattleObjectCache. Init picks the hit point and speed
 * and queues the destroy timer, using the ShootAI base for the target, hit flag, lifetime and
 * timer handler. Update moves the projectile each frame.
 */
using System;
using UnityEngine;

public class BulletAI : ShootAI
{
    private float mVelocity;
    private Vector3 mHitPos;
    private Vector3 mDirection;

    /// <summary>
    /// Half-size per axis of the random box around the chosen hit slot; for example, (1,0,0)
    /// spreads the hit point by up to ±1 along world x.
    /// </summary>
    public Vector3 mHitOffset;

    public override void Init()
    {
        base.Init();

        if (mHitTarget != null)
        {
            ShipAI targetShipAI = mHitTarget.GetComponent<ShipAI>();
            if (targetShipAI != null)
            {
                Transform[] mHitPosList = targetShipAI.hitSlots;
                // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1
                // can be picked; an empty hitSlots array throws.
                Transform mHitTransform = mHitPosList[UnityEngine.Random.Range(0, mHitPosList.Length)];
                mHitPos = mHitTransform.position + new Vector3(UnityEngine.Random.Range(-mHitOffset.x, mHitOffset.x), UnityEngine.Random.Range(-mHitOffset.y, mHitOffset.y), UnityEngine.Random.Range(-mHitOffset.z, mHitOffset.z));

                transform.LookAt(mHitPos);
                transform.Rotate(new Vector3(0, 0, 60));
            }
            else
            {
                mHitPos = mHitTarget.transform.position;
                transform.LookAt(mHitPos);
                //调整方向，让炮弹头对准目标
                transform.Rotate(new Vector3(0, 0, 60));
            }
        }
        else
        {
            Debug.LogError("{The Target is Null}.{Maybe the target destoryed first}");
        }


        // Speed is distance over LifeTime, computed before LifeTime is doubled below; for example,
        // 10 units over 0.5 gives 20 per unit time.
        mVelocity = Vector3.Distance(mHitPos, transform.position) / LifeTime;
        mDirection = Vector3.Normalize(mHitPos - transform.position);

        // On a miss the destroy timer waits twice as long, so the bullet keeps its speed and flies
        // on past the hit point before DoDestroy.
        if (!mHit)
            LifeTime *= 2;

        CustomTimer destroyTimer = new CustomTimer();
        destroyTimer.DelayTime = LifeTime;
        destroyTimer.CallBacks += DoDestroy;
        mTimerHandler.AddTimer(destroyTimer);
    }

    protected override void Update()
    {
        // mDirection was computed in world space, so Translate is told to use world space.
        transform.Translate(mDirection * FixedDeltaTime * mVelocity, Space.World);
        base.Update();
    }

    public void DoDestroy()
    {
        // The hit effect spawns where the bullet is and faces the same way; on a miss, that point
        // is beyond the target.
        if (HitEffect != null)
        {
            GameObject obj = BattleObjectCache.Inst.CreateInst(HitEffect);
            obj.transform.position = transform.position;
            obj.transform.rotation = transform.rotation;
            ExplosionAI exp = obj.GetComponent<ExplosionAI>();
            exp.Init();

            LayerTool.SetLayer(obj, LayerMask.NameToLayer("Battle"));
        }
        BattleObjectCache.Inst.FreeObject(gameObject);
        Reset();
    }

    private void Reset()
    {
        gameObject.SetActive(false);
    }
}
