/*
 * Sends a shield projectile to a target ship, attaches it there, and switches it from an opening
 * effect to a steady shield. Init hides both effects, aims at a hit slot, computes a constant
 * speed so the shield arrives after LifeTime, and queues ArriveTarget at LifeTime and CheckAlive
 * at twice LifeTime. ArriveTarget parents the shield to the ship, scales it, records it as the
 * ship's mShield, stops movement and queues UpTheShield after ShieldOpenTime. The mMove flag,
 * shared by Update, ArriveTarget and CheckAlive, marks whether the shield is still in flight.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 子弹:护盾
/// </summary>
public class ShieldAI : ShootAI
{
    public Vector3 mHitOffset = new Vector3(0, 0, 0);

    private float mVelocity;
    private Vector3 mHitPos;
    private Vector3 mDirection;
    [SerializeField]
    private float ShieldOpenTime = 0.5f;
    [SerializeField] 
    private GameObject ShieldOpen;
    [SerializeField] 
    private GameObject ShieldEffect;
    /// <summary>
    /// True while flying; ArriveTarget sets it false once the shield is attached.
    /// </summary>
    private bool mMove = false;

    public override void Init()
    {

        base.Init();

        // Pooled instances may come back with an effect still active, so both are turned off
        // before reuse.
        if (ShieldEffect != null && ShieldEffect.activeSelf)
        {
            ShieldEffect.SetActive(false);
        }
        if (ShieldOpen != null && ShieldOpen.activeSelf)
        {
            ShieldOpen.SetActive(false);
        }

        if (mHitTarget != null)
        {
            ShipAI hitAI = mHitTarget.GetComponent<ShipAI>();
            if (hitAI != null)
            {
                Transform[] hitArr = hitAI.hitSlots;
                Transform targetHitSlot = hitArr[Random.Range(0, hitArr.Length-1)];
                mHitPos = targetHitSlot.position + new Vector3(Random.Range(-mHitOffset.x, mHitOffset.x), Random.Range(-mHitOffset.y, mHitOffset.y), Random.Range(-mHitOffset.z, mHitOffset.z));
                transform.LookAt(mHitPos);
                // After facing the target the shield is turned 60 degrees about its own forward
                // axis.
                transform.Rotate(new Vector3(0, 0, 60));
            }
            else
            {
                mHitPos = mHitTarget.transform.position;
                transform.LookAt(mHitPos);
                transform.Rotate(new Vector3(0, 0, 60));
            }
        }
        else
        {
            Debug.LogError("{The Target is Null}.{Maybe the target destoryed first}");
        }

        // Same constant-speed rule as the missile: distance divided by LifeTime, so it arrives
        // when ArriveTarget fires.
        mVelocity = Vector3.Distance(mHitPos, transform.position) / LifeTime;
        mDirection = Vector3.Normalize(mHitPos - transform.position);

        mMove = true;

        CustomTimer timer = new CustomTimer();
        timer.CallBacks += ArriveTarget;
        timer.DelayTime = LifeTime;
        mTimerHandler.AddTimer(timer);

        CustomTimer timer2 = new CustomTimer();
        timer2.CallBacks += CheckAlive;
        // A backup check at twice LifeTime destroys a shield that never attached.
        timer2.DelayTime = LifeTime*2;
        mTimerHandler.AddTimer(timer2);

        if (OutEffect != null)
        {
            GameObject InsEffect = BattleObjectCache.Inst.CreateInst(OutEffect);
            InsEffect.transform.position = mSpellOutEffect.position;
            InsEffect.transform.rotation = mSpellOutEffect.rotation;
            ExplosionAI ai = InsEffect.GetComponent<ExplosionAI>();
            ai.Init();
            LayerTool.SetLayer(InsEffect, LayerMask.NameToLayer("Battle"));
        }
    }

    protected override void Update()
    {
        if (mMove == true)
        {
            transform.Translate(mDirection * FixedDeltaTime * mVelocity, Space.World);
        }
        base.Update();
    }

    private void ArriveTarget()
    {
        // Runs only while the steady shield is still hidden, so a shield already raised is not
        // attached again.
        if (ShieldEffect != null && !ShieldEffect.activeSelf)
        {
            if (HitTarget != null && HitTarget.GetComponent<ShipAI>() != null)
            {
                gameObject.transform.parent = HitTarget.transform;
                // Once parented the shield sits at the ship's origin with no local rotation and
                // moves with the ship from then on.
                gameObject.transform.localPosition = Vector3.zero;
                gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                ShieldOpen.SetActive(true);
                ShipAI shipAi = HitTarget.GetComponent<ShipAI>();
                shipAi.mShield = gameObject;
                Vector3 localScale = gameObject.transform.localScale;
                // In alliance battles the scale is multiplied by both factors; e.g. scale 1,
                // AllianceBattleScale 2 and ShieldScale 1.5 give 3.
                if (BattleManager.BattleLogicType == BattleLogicType.BT_ALLIANCE)
                {
                    localScale = localScale * shipAi.AllianceBattleScale*shipAi.ShieldScale;
                }
                else
                {
                    localScale = localScale * shipAi.ShieldScale;
                }
                gameObject.transform.localScale = localScale;
                CustomTimer timer = new CustomTimer();
                timer.DelayTime = ShieldOpenTime;
                timer.CallBacks += UpTheShield;
                mTimerHandler.AddTimer(timer);

                // Stopping movement here also tells CheckAlive not to destroy the attached shield.
                mMove = false;
            }
            else
            {
                // If the target is gone or has no ShipAI there is nothing to attach to, so the
                // shield ends.
                DoDestroy();
            }
        }
    }

    /// <summary>
    /// 防止护盾一直生存着
    /// </summary>
    private void CheckAlive()
    {
        if (mMove)
        {
            DoDestroy();
        }
    }
    
    private void UpTheShield()
    {
        // Swaps the opening effect for the lasting shield effect after ShieldOpenTime.
        ShieldOpen.SetActive(false);
        ShieldEffect.SetActive(true);
    }

    /// <summary>
    /// 处理自己销毁时间
    /// </summary>
    public void DoDestroy()
    {
        if (HitEffect != null)
        {
            GameObject InsEffect = BattleObjectCache.Inst.CreateInst(HitEffect);
            // The hit effect appears wherever the shield is now, in flight or attached, rather
            // than at the original aim point.
            InsEffect.transform.position = transform.position;
            InsEffect.transform.rotation = transform.rotation;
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
