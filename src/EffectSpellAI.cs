/*
 * Moves a pooled spell projectile straight toward its target's spell slot and returns itself to
 * BattleObjectCache when its lifetime ends. It spawns an optional out effect at launch and an
 * optional hit effect at the aim point. Unlike BulletAI, it has no random spread, keeps the
 * target's rotation for the hit effect and does not lengthen its flight on a miss.
 */
using System;
using UnityEngine;

public class EffectSpellAI : ShootAI
{
    private float mVelocity;
    private Vector3 mHitPos;
    private Quaternion mHitRot;
    private Vector3 mDirection;

    public GameObject outPrefab = null;
    public GameObject hitPrefab = null;

    public override void Init()
    {
        base.Init();

        // The aim point is the ShipAI spellSlot when there is one, otherwise the target's own
        // transform.
        if (mHitTarget != null)
        {
            ShipAI targetShipAI = mHitTarget.GetComponent<ShipAI>();
            if (targetShipAI != null)
            {
                if (targetShipAI.spellSlot != null)
                {
                    mHitPos = targetShipAI.spellSlot.position;
                    mHitRot = targetShipAI.spellSlot.rotation;
                }
                else
                {
                    mHitPos = mHitTarget.transform.position;
                    mHitRot = mHitTarget.transform.rotation;
                }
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

        // As in BulletAI, speed is distance over LifeTime, so the spell covers the distance to
        // mHitPos over the destroy timer's delay.
        mVelocity = Vector3.Distance(mHitPos, transform.position) / LifeTime;
        mDirection = Vector3.Normalize(mHitPos - transform.position);

        CustomTimer destroyTimer = new CustomTimer();
        destroyTimer.DelayTime = LifeTime;
        destroyTimer.CallBacks += DoDestroy;
        mTimerHandler.AddTimer(destroyTimer);

        if (outPrefab != null)
        {
            GameObject obj = BattleObjectCache.Inst.CreateInst(outPrefab);
            // The out effect is placed at mSpellOutEffect from the ShootAI base, not at the
            // projectile itself.
            obj.transform.position = mSpellOutEffect.position;
            obj.transform.rotation = mSpellOutEffect.rotation;

            ExplosionAI exp = obj.GetComponent<ExplosionAI>();
            exp.Init();

            LayerTool.SetLayer(obj, LayerMask.NameToLayer("Battle"));
        }
    }

    protected override void Update()
    {
        transform.Translate(mDirection * FixedDeltaTime * mVelocity, Space.World);
        base.Update();
    }

    public void DoDestroy()
    {
        if (hitPrefab != null)
        {
            GameObject obj = BattleObjectCache.Inst.CreateInst(hitPrefab);
            // The hit effect uses the position and rotation stored in Init, not the projectile's
            // final place, so it lands where the target was when the spell launched.
            obj.transform.position = mHitPos;
            obj.transform.rotation = mHitRot;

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
