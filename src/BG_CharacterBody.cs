/*
 * Models one combatant in a battle simulation: it holds HP, alive state, team link, skill, buff
 * and equip-skill lists, and a layered set of attributes, and answers the combat code's queries
 * about them. Attribute reads go through GetPropertyByType, which rebuilds a cached final value
 * from the base, flat and percent layers only when that type's dirty bit is set, then adds
 * attribute buffs on every read. FlushEffect sets every dirty bit, so changes made through
 * SetPropertyRefix or CalcLinup show up only after the next flush. Damage flows OnDamage →
 * HealthDecrement → SetHp and, on a kill, SetDie → OnDie, writing flags and amounts into the
 * shared BG_EffectResult and the team's battle statistics. Skill modifiers are summed from buffs
 * filtered by skill group or event key, and AddBuff may bounce a buff back to its attacker instead
 * of applying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BG_CharacterBody : BG_GameBody
{
	protected bool						m_bAlive;
	protected long						m_GUID;
	/// <summary>
	/// Kept within 0..max HP by SetHp; SetDefaultHp and OnFlushEffected write it directly without
	/// that clamp.
	/// </summary>
	protected uint						m_CurHp;
	/// <summary>
	/// Chooses how SetDie records a loss: main ships are logged by GUID, troops by data ID.
	/// </summary>
	protected TeamRespon				m_TeamRespons;
	/// <summary>
	/// Row key used for ChildShipField and MonsterField lookups; uint.MaxValue after Clean marks it
	/// as unset.
	/// </summary>
	protected uint						m_DataID;

	protected BG_BodyTeam				m_pTeam;
	protected BG_BuffCache				m_pBuffCache;
	protected BG_CharacterBehaviour		m_pBehaviour;

	protected BG_CharSkillList			m_SkillList = new BG_CharSkillList();
	protected BG_CharBuffList			m_BuffList = new BG_CharBuffList();
	protected BG_CharEquipSkillList		m_EquipSkillList = new BG_CharEquipSkillList();
	protected BG_DamageAccumulate		m_DamageAcc = new BG_DamageAccumulate();

	/// <summary>
	/// One dirty bit per base property type; a set bit makes the next GetPropertyByType rebuild
	/// that entry in m_BodyPropFinal.
	/// </summary>
	protected BitFlag					m_AttrFlag = new BitFlag(32);
	/// <summary>
	/// Flat additions per property type, accumulated by SetPropertyRefix for types below
	/// ePROYERTY_NUMBER.
	/// </summary>
	protected BodyProperty				m_BodyPropValue = new BodyProperty();
	/// <summary>
	/// Percent additions per property type, filled by SetPropertyRefix for types at or above the
	/// split line after subtracting that offset.
	/// </summary>
	protected BodyProperty				m_BodyPropPercent = new BodyProperty();
	/// <summary>
	/// Cached result of base plus flat plus percent; it is only refreshed for types whose dirty bit
	/// is set, and buff effects are never stored here.
	/// </summary>
	protected BodyProperty				m_BodyPropFinal = new BodyProperty();
	protected BodyProperty				m_BaseProp = new BodyProperty();

	public BG_CharacterBody()
	{
		// Clean runs before the behaviour exists, and it does not touch m_pBehaviour, so resetting
		// a body later keeps the same behaviour object.
		Clean();

		m_pBehaviour = new BG_CharacterBehaviour(this);
	}

	public void Clean()
	{
		m_bAlive 		= false;
		// -1 and uint.MaxValue act as "no identity" markers until the body is filled in.
		m_GUID			= -1L;
        m_CurHp			= 0;
        m_TeamRespons	= TeamRespon.TEAMRS_TROOPS;
		m_DataID		= uint.MaxValue;
        
		// Clearing the dirty bits without clearing the cached finals means reads return the reset
		// (empty) finals until FlushEffect marks them dirty again.
		m_AttrFlag.Clear();
		m_BodyPropValue.ResetAttr();
		m_BodyPropPercent.ResetAttr();
		m_BodyPropFinal.ResetAttr();
		m_BaseProp.ResetAttr();

        m_pTeam = null;
        m_pBuffCache = null;
        m_SkillList.Clean();
        m_BuffList.Clean();
        m_EquipSkillList.Clean();

		m_DamageAcc.Clean();
     }
	
	public void SetTeam(BG_BodyTeam pTeam)
	{
		m_pTeam = pTeam;
	}

	public void ClearTeam()
	{
		m_pTeam = null;
	}

	public bool IsAlive()				{ return m_bAlive; }
	public long	GetGUID()				{ return m_GUID; }
	public uint GetDataID()				{ return m_DataID; }
	public uint GetTeamRespons()		{ return (uint)m_TeamRespons; }

	public BG_BodyTeam GetTeam()		
	{ 
		return m_pTeam; 
	}

	/// <summary>
	/// Compares against the property-derived max, which GetPropertyMaxHp never lets drop below 1,
	/// so a body at 0 HP never counts as full.
	/// </summary>
	public bool IsMaxHp()
	{
		return m_CurHp == GetMaxHp();
	}

	public virtual void SetDie( BG_CharacterBody pAttacker, BG_EffectResult pResult, BG_SkillDescribe desc )
	{
		// The self index and result flag 2 are written before OnDie so that overrides and the loss
		// check below can see them.
		pResult.m_SelfIndex = (byte)GetBodyID();
		pResult.AddResult( 2 );

		OnDie( pAttacker );

		BG_BodyTeam pTeam = GetTeam();
		if( pTeam != null )
		{
			BG_BattleStat pBattleStat = pTeam.GetBattleStat();

			// 统计战斗 损失
			if( pResult.HaveResult( 2 ) )
			{
				byte bTeamRespons = (byte)GetTeamRespons();
				if( bTeamRespons == (byte)TeamRespon.TEAMRS_MAINSHIP )
					pBattleStat.m_lossList.AddLossShip( (ulong)m_GUID );
				else if( bTeamRespons == (byte)TeamRespon.TEAMRS_TROOPS )
				{
					// Body slots 0..7 roll against the troop's mLostRate out of 1000; for example
					// a rate of 300 loses the troop when the roll is below 300, about three times
					// in ten. Slots 8 and up are counted lost with no roll.
					if( pResult.m_SelfIndex < 8 )
					{
						ChildShipField childShip = Table<ChildShipField>.GetField(m_DataID);
						int nLostRate = childShip.mLostRate;

						if( nLostRate > BG_BattleRand.Instance.GetRand( 0, 1000 ) )
						{
							// Flag 256 marks that this troop was lost by the roll, in addition to
							// flag 2 for the death itself.
							pResult.AddResult( 256 );
							pBattleStat.m_lossList.AddLossTroop( m_DataID );
						}
					}
					else
					{				
						pBattleStat.m_lossList.AddLossTroop( m_DataID );
					}
				}
			}
		}
	}

	public virtual int OnAttack( BG_SkillDescribe desc, BG_EffectResult pResult, int nAttack )
	{
		// Forwards to the behaviour, which gets the attacker and skill time from the describe;
		// pResult is not used here.
		return m_pBehaviour.OnAttack( desc.m_pAttacker, desc.m_Time, nAttack );
	}

	public virtual void OnDamage( BG_SkillDescribe desc, int damage, BG_EffectResult pResult )
	{
		// HP is changed first, so on a kill SetDie has already updated the loss statistics before
		// the damage totals below are added.
		HealthDecrement( damage, desc, pResult );

		BG_BodyTeam pTeam = GetTeam();
		if( pTeam != null )
		{
			BG_BattleStat pBattleStat = pTeam.GetBattleStat();

			if( pResult.m_Damage > 0 )
			{
				// m_Damage is the running total in pResult, which HealthDecrement has just
				// increased, while the accumulator gets the raw damage argument rather than the
				// clamped amount.
				pBattleStat.m_AllDamage += (uint)pResult.m_Damage;
				m_DamageAcc.AddDamage( damage );
			}
		}
	}

	public virtual void OnDamageBody( int damage, BG_CharacterBody target, uint skill )
	{

	}

    /// <summary>
    /// The base only clears the alive flag; SetDie calls this with the attacker so subclasses can
    /// react to the kill.
    /// </summary>
    public virtual void OnDie( BG_CharacterBody pAttacker )
    {
		m_bAlive = false;
    }

	/// <summary>
	/// GetHp plus a negative hp below zero is held at 0; SetHp then clamps the result to max HP.
	/// </summary>
	public void AddHp( int hp )
	{
		// Summing in long keeps uint HP plus int hp from wrapping; e.g. HP 50 with hp -80 gives
		// -30, which becomes 0.
		long nSum = (long)GetHp() + hp;
		uint nHp = nSum < 0 ? 0u : (uint)nSum;
		SetHp(nHp);
	}

	public virtual uint GetHp()
	{
		return m_CurHp;
	}

	public virtual void SetHp( uint hp )
	{
		// GetPropertyMaxHp is at least 1, so the cast never yields 0 and a clamp always leaves a
		// positive cap.
		uint nMaxHp = (uint)GetPropertyMaxHp();

		if( hp > nMaxHp )
			hp = nMaxHp;

		m_CurHp = hp;
	}

	/// <summary>
	/// Bypasses the max-HP clamp, so HP can sit above the current maximum until the next SetHp.
	/// </summary>
	public virtual void SetDefaultHp( uint hp )
	{
		m_CurHp = hp;
	}

	public virtual uint GetMaxHp()
	{
		return (uint)GetPropertyMaxHp();
	}

	public BG_CharSkillList GetSkillList()
	{
		return m_SkillList;
	}

	public BG_CharBuffList GetBuffList()
	{
		return m_BuffList;
	}

	public BG_CharEquipSkillList GetEquipSkillList()
	{
		return m_EquipSkillList;
	}

	public void ClearDamageAcc()
	{
		m_DamageAcc.Clean();
	}

	public BG_DamageAccumulate GetDamageAcc()
	{
		return m_DamageAcc;
	}

	/// <summary>
	/// Sums mShipSpllRand over every equipped spell whose mShipSpellBufID equals nBuf; a zero or
	/// negative nBuf returns 0 without scanning.
	/// </summary>
	public int GetShipSpellRandByEquipSpell( int nBuf )
	{
		if( nBuf <= 0 )
			return 0;

		int nRand = 0;

		BG_CharEquipSkillList pEquipSkillList = GetEquipSkillList();
		foreach( EquipSpellField pField in pEquipSkillList )
		{
			if( pField.mShipSpellBufID != nBuf )
				continue;

			nRand += pField.mShipSpllRand;
		}

		return nRand;
	}

    public virtual bool CanStartSkill(uint skill)
    {
        // IsActive comes from the base body; both checks must pass before the behaviour's own
        // spell gate is asked.
        if (!IsAlive() || !IsActive())
            return false;

        return m_pBehaviour.CanUseSpell();
    }

	/// <summary>
	/// Each buff logic reports its own rebound share for the incoming damage, and the shares are
	/// added; bodies with no such buffs return 0.
	/// </summary>
	public virtual int GetReboundDamage( int nCurDamage )
	{
		int nDamage = 0;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				continue;

			nDamage += pLogic.ReboundHurt( pInstance, nCurDamage );
		}

		return nDamage;
	}

	public virtual int GetReboundBuff( BG_BuffDescribe desc )
	{
		// Buffs from a body on the same team (including when both teams are null) are never
		// rebounded; int.MaxValue means "no rebound".
		if( desc.m_pAttacker.GetTeam() == GetTeam() )
			return int.MaxValue;

		int nBuffIDRebound = int.MaxValue;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				continue;

			// Each buff is asked in list order and the first one returning something other than
			// int.MaxValue decides the rebound buff ID.
			nBuffIDRebound = pLogic.RebountBuffID( pInstance, (int)desc.m_BuffID );
			if( nBuffIDRebound != int.MaxValue )
				break;
		}

		return nBuffIDRebound;
	}

	public virtual void OnSkillReleaseBegin( uint nSkillID, uint nTime )
	{
		// Both release begin and fire begin put the behaviour into the releasing state; only
		// OnSkillFireEnd moves it on to the idle cooldown state.
		m_pBehaviour.SetState( ChararStateType.CHARSTATE_RELEASEING );
	}

	public virtual void OnSkillReleaseEnd( uint nSkillID )
	{
	}

	public virtual void OnSkillFireBegin( uint nSkillID )
	{
		m_pBehaviour.SetState( ChararStateType.CHARSTATE_RELEASEING );
	}

	public virtual void OnSkillFireEnd( uint nSkillID )
	{
		m_pBehaviour.SetState( ChararStateType.CHARSTATE_IDLECD );
	}

	public virtual void ChangeState( ChararStateType eStateType )
	{
		m_pBehaviour.SetState( eStateType );
	}

	public bool CanSkillSelect()
	{
		if( false == IsAlive() || false == IsActive() )
			return false;

		return m_pBehaviour.CanBeSelect();
	}

	/// <summary>
	/// Scans the buff list for one matching the requested state: a shield logic, a lock-target
	/// logic whose lock type is snipe, or a common-state logic whose state is singing. Any other
	/// state value returns false.
	/// </summary>
	public bool IsHaveBodyState( uint nState )
	{
		bool bHave = false;

		BattleBodyState eBBState = (BattleBodyState)nState;
		switch( eBBState )
		{
			 // 护盾
			case BattleBodyState.eBTBODYST_SHIELD:
            {
                BG_CharBuffList pList = GetBuffList();
                foreach( BG_BuffInstance pInst in pList.BuffList )
                {
                    BG_BuffLogic pLogic = pInst.GetBuffLogic();
                    if( pLogic == null )
                        continue;
                    if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_SHIELD )
                        continue;

                    bHave = true;
                    break;
                }
            }
			break;

			// 锁定
			case BattleBodyState.eBTBODYST_LOCK_SNIPE:
            {
                BG_CharBuffList pList = GetBuffList();
                foreach( BG_BuffInstance pInst in pList.BuffList )
                {
                    BG_BuffLogic pLogic = pInst.GetBuffLogic();
                    if( pLogic == null )
                        continue;
                    if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_LOCK_TARGET )
                        continue;

                    // The logic ID alone is not enough; the cast must also succeed before the lock
                    // type can be read.
                    BG_BuffLogic007 pLockLogic = (pLogic as BG_BuffLogic007);
                    if( pLockLogic == null )
                        continue;
                    LockBuffType eType = pLockLogic.GetLockType( pInst );
                    if( eType != LockBuffType.eLOCK_SNIPE )
                        continue;

                    bHave = true;
                    break;
                }
            }
			break;

			 // 吟唱
			case BattleBodyState.eBTBODYST_SINGING:
            {
                BG_CharBuffList pList = GetBuffList();
                foreach( BG_BuffInstance pInst in pList.BuffList )
                {
                    BG_BuffLogic pLogic = pInst.GetBuffLogic();
                    if( pLogic == null )
                        continue;
                    if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_COMMON_STATE )
                        continue;

                    BG_BuffLogic009 pLockLogic = (pLogic as BG_BuffLogic009);
                    if( pLockLogic == null )
                        continue;
                    CharStateCommonType eType = pLockLogic.GetStateType( pInst );
                    if( eType != CharStateCommonType.eSINGING )
                    	continue;

                    bHave = true;
                    break;
                }
                break;
   			}
        }

        return bHave;
    }

	/// <summary>
	/// Returns the raw cooldown of the first skill whose ID matches, or 0 when the body has no such
	/// skill.
	/// </summary>
	private int GetSkillCDTime( ushort uSkillID )
	{
		BG_CharSkillList pList = GetSkillList();
		foreach( KeyValuePair<uint, BG_CharSkill> pPair in pList )
		{
			if( pPair.Value.GetID() != uSkillID )
				continue;			

			return (int)pPair.Value.GetCD();
		}

		return 0;
	}

	/// <summary>
	/// Sums the values of buffs that modify the given refix type for one skill. Lasting buffs count
	/// only if the skill's table field has their skill group; one-shot buffs count only if their
	/// event key matches uEventKey. A skill that is missing or has no field gives 0.
	/// </summary>
	public int GetSkillRefix( uint eRefixType, uint nSkillID, uint uEventKey )
	{
		BG_CharSkillList pList = GetSkillList();
		BG_CharSkill pCurSkill = null;
		foreach( KeyValuePair<uint, BG_CharSkill> pPair in pList )
		{
			if( pPair.Value.GetID() != nSkillID )
				continue;

			pCurSkill = pPair.Value;
			break;
		}

		if( pCurSkill == null )
			return 0;

		SpellField pField = pCurSkill.GetField();
		if( pField == null )
			return 0;				

		int nRefix = 0;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				return 0;

			int nRefixSkillType = pLogic.GetRefixSkillType( pInstance );
			// One-shot buffs are tied to a single triggering event, so they are matched by event
			// key instead of by skill group.
			if( pLogic.GetBaseType() != BuffBaseType.BUFF_ONCE )
			{
				if( !pField.HasSkillGroup( nRefixSkillType ) )
					continue;
			}
			else
			{
				if( uEventKey != pInstance.GetEventKey() )
					continue;
			}					

			if( pLogic.GetRefixType( pInstance ) != eRefixType )
				continue;						

			nRefix += pLogic.GetRefixValue( pInstance );
		}

		return nRefix;
	}

	/// <summary>
	/// Same filter and sum as GetSkillRefix, but only buffs whose logic is the one-shot
	/// target-property kind are considered.
	/// </summary>
	public int GetSkillRefixTarget( uint eRefixType, uint nSkillID, uint uEventKey )
	{
		BG_CharSkillList pList = GetSkillList();
		BG_CharSkill pCurSkill = null;
		foreach( KeyValuePair<uint, BG_CharSkill> pPair in pList )
		{
			if( pPair.Value.GetID() != nSkillID )
				continue;

			pCurSkill = pPair.Value;
			break;
		}

		if( pCurSkill == null )
			return 0;

		SpellField pField = pCurSkill.GetField();
		if( pField == null )
			return 0;				

		int nRefix = 0;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				return 0;

			if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_ONCE_TARGETPRO )
				continue;

			int nRefixSkillType = pLogic.GetRefixSkillType( pInstance );
			if( pLogic.GetBaseType() != BuffBaseType.BUFF_ONCE )
			{
				if( !pField.HasSkillGroup( nRefixSkillType ) )
					continue;
			}
			else
			{
				if( uEventKey != pInstance.GetEventKey() )
					continue;
			}					

			if( pLogic.GetRefixType( pInstance ) != eRefixType )
				continue;						

			nRefix += pLogic.GetRefixValue( pInstance );
		}

		return nRefix;
	}

	public virtual int GetPropertyAttack()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_ATTACK );
	}

	public virtual int GetPropertyDefence()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_DEFENCE );
	}

	public virtual int GetPropertyCure()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_CURE );
	}

	public virtual int GetPropertyBeCure()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_BE_CURE );
	}

	public virtual int GetPropertyHit()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_HIT );
	}

	public virtual int GetPropertyMiss()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_MISS );
	}

	/// <summary>
	/// A zero or negative computed max HP is raised to 1, so SetHp and IsMaxHp always have a
	/// positive cap.
	/// </summary>
	public virtual int GetPropertyMaxHp()
	{
		int nMaxHp = GetPropertyByType( (uint)BasePropertyType.ePROYERTY_MAX_HP );
		if( nMaxHp <= 0 )
			nMaxHp = 1;

		return nMaxHp;
	}

	public virtual int GetPropertyBeFuckRate()
	{
		// Raised to at least 1 instead of 0, unlike the other floored properties below, which stop
		// at 0.
		int nBeFuckRate = GetPropertyByType( (uint)BasePropertyType.ePROYERTY_BEFUCK_RATE );
        if (nBeFuckRate <= 0)
            nBeFuckRate = 1;

        return nBeFuckRate;
	}

	public virtual int GetPropertyAbsorb()
	{
		int nAbsorb = GetPropertyByType( (uint)BasePropertyType.ePROYERTY_ABSORB );
		if( nAbsorb < 0 )
			nAbsorb = 0;

		return nAbsorb;
	}

	public virtual int GetPropertyCritical()
	{
		int nCritical = GetPropertyByType( (uint)BasePropertyType.ePROYERTY_CRITICAL );
		if( nCritical < 0 )
			nCritical = 0;

		return nCritical;
	}

	public virtual int GetPropertyIgnoreMiss()
	{
		int nIgnoreMiss = GetPropertyByType( (uint)BasePropertyType.ePROYERTY_IGNORE_MISS );
		if( nIgnoreMiss < 0 )
			nIgnoreMiss = 0;

		return nIgnoreMiss;
	}

	public virtual int GetPropertyCritDamage()
	{
		int nCritDamage = GetPropertyByType( (uint)BasePropertyType.ePROYERTY_CRITDAMAGE );
		if( nCritDamage < 0 )
			nCritDamage = 0;

		return nCritDamage;
	}

	public virtual int GetPropertyDecDamge()
	{
		int nDecDamge = GetPropertyByType( (uint)BasePropertyType.ePROYERTY_DESCDAMAGE );
		if( nDecDamge < 0 )
			nDecDamge = 0;

		return nDecDamge;
	}

    public virtual int GetPropertySpeed()
    {
        return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_SPEED );
    }

	public int GetPropertyVampire()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_VAMPIRE );
	}

	public int GetPropertyDeepHurt()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERTY_DEEP_HURT );
	}

	public int GetPropertyHolyDamage()
	{
		return GetPropertyByType( (uint)BasePropertyType.ePROYERIY_HOLY_DAMAGE );
	}

	/// <summary>
	/// CD minus the percent cut minus the flat cut, with a floor of 500; e.g. CD 3000, rate 20,
	/// fixed 400 gives 3000 - 600 - 400 = 2000, while CD 800, rate 50, fixed 200 gives 200 and is
	/// raised to 500. A skill not on the body starts at 0 and so returns 500.
	/// </summary>
	public virtual int GetRefixSkillCD( ushort uSkillID, uint uEventKey )
	{
		int CDTime = GetSkillCDTime( uSkillID );

		// The flat part is taken raw from GetSkillRefix and is not floored, so a negative sum
		// lengthens the cooldown; only the rate is floored at 0.
		int nFixed = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_CD, uSkillID, uEventKey );
		int nRate = GetRefixSkillCDRate( uSkillID, uEventKey );

		CDTime = CDTime - CDTime * nRate / 100 - nFixed;
		if( CDTime < 500 )
			CDTime = 500;

		return CDTime;
	}

	/// <summary>
	/// Returns the sing time of the last matching skill as stored on the skill; no buff modifiers
	/// are applied and 0 means the skill was not found.
	/// </summary>
	public virtual uint GetRefixSkillSingTime( uint uSkillID, uint uEventKey )
	{
		uint uSingTime = 0;
		BG_CharSkillList pList = GetSkillList();
		foreach( KeyValuePair<uint, BG_CharSkill> pPair in pList )
		{
			if( pPair.Value.GetID() != uSkillID )
				continue;

			uSingTime = pPair.Value.GetSingTime();
		}

		return uSingTime;
	}

	public virtual int GetRefixSkillDamage( ushort uSkillID, uint uEventKey )
	{
		int nDamage = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_DAMAGE, uSkillID, uEventKey );

		if( nDamage < 0 )
			nDamage = 0;

		return nDamage;
	}

	public virtual int GetRefixSkillCure( ushort uSkillID, uint uEventKey )
	{
		int nCure = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_CURE, uSkillID, uEventKey );
		if( nCure < 0 )
			nCure = 0;

		return nCure;
	}

	public virtual int GetRefixSkillCount( ushort uSkillID, uint uEventKey )
	{
		int nCount = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_COUNT, uSkillID, uEventKey );
		if( nCount < 0 )
			nCount = 0;

		return nCount;
	}

	public virtual int GetRefixSkillShield( ushort uSkillID, uint uEventKey )
	{
		int nShield = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_SHIELD, uSkillID, uEventKey );
		if( nShield < 0 )
			nShield = 0;

		return nShield;
	}

	public virtual int GetRefixSkillDamageRate( ushort uSkillID, uint uEventKey )
	{
		int nDamageRate = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_DAMAGE_RATE, uSkillID, uEventKey );
		if( nDamageRate < 0 )
			nDamageRate = 0;

		return nDamageRate;
	}

	public virtual int GetRefixSkillDamageRateEx( ushort uSkillID, uint uEventKey )
	{
		int nDamageRateEx = GetSkillRefix( 	(uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_DAMAGE_RATEEX, 
											uSkillID, uEventKey );
		if( nDamageRateEx < 0 )
			nDamageRateEx = 0;

		return nDamageRateEx;
	}

	public virtual int GetRefixSkillCureRate( ushort uSkillID, uint uEventKey )
	{
		int nCureRate = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_CURE_RATE, uSkillID, uEventKey );
		if( nCureRate < 0 )
			nCureRate = 0;

		return nCureRate;
	}

	public virtual int GetRefixSkillCureRateEx( ushort uSkillID, uint uEventKey )
	{
		int nCureRateEx = GetSkillRefix(	(uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_CURE_RATEEX, 
											uSkillID, uEventKey );
		if( nCureRateEx < 0 )
			nCureRateEx = 0;

		return nCureRateEx;
	}

	public virtual int GetRefixSkillShieldRate( ushort uSkillID, uint uEventKey )
	{
		int nShieldRate = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_SHIELD_RATE, uSkillID, uEventKey );
		if( nShieldRate < 0 )
			nShieldRate = 0;

		return nShieldRate;
	}

	public virtual int GetRefixSkillShieldRateEx( ushort uSkillID, uint uEventKey )
	{
		int nShieldRateEx = GetSkillRefix(	(uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_SHIELD_RATEEX, 
											uSkillID, uEventKey );
		if( nShieldRateEx < 0 )
			nShieldRateEx = 0;

		return nShieldRateEx;
	}

	public virtual int GetRefixSkillAbsHp( ushort uSkillID, uint uEventKey )
	{
		int nAbsHp = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_ABSHP, uSkillID, uEventKey );
		if( nAbsHp < 0 )
			nAbsHp = 0;

		return nAbsHp;
	}

	/// <summary>
	/// Adds the critical bonus of every buff whose logic ID is the shield kind and whose logic is a
	/// BG_BuffLogic002.
	/// </summary>
	public virtual int GetRefixSkillCritical()
	{
		int nCritical = 0;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				continue;

			if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_SHIELD )
				continue;

			BG_BuffLogic002 pAttributeLogic = pLogic as BG_BuffLogic002;
			if( pAttributeLogic == null )
				continue;

			nCritical += pAttributeLogic.GetCirtica( pInstance );
		}

		return nCritical;
	}

	public virtual int GetRefixSkillCriticalDamage()
	{
		int nCriticalDamage = 0;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				continue;

			if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_SHIELD )
				continue;

			BG_BuffLogic002 pAttributeLogic = pLogic as BG_BuffLogic002;
			if( pAttributeLogic == null )
				continue;

			nCriticalDamage += pAttributeLogic.GetCirticaDamage( pInstance );
		}

		return nCriticalDamage;
	}

	public virtual int GetRefixSkillCDRate( ushort uSkillID, uint uEventKey )
	{
		int nCDRate = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_CD_RATE, uSkillID, uEventKey );
		if( nCDRate < 0 )
			nCDRate = 0;

		return nCDRate;
	}

	public virtual int GetRefixSkillAutoBlast( ushort uSkillID, uint uEventKey )
	{
		int nAutoBlast = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_AUTO_BLAST, uSkillID, uEventKey );
		if( nAutoBlast < 0 )
			nAutoBlast = 0;

		return nAutoBlast;
	}

	public virtual int GetRefixBuffContinueTime( ushort uSkillID, uint uEventKey )
	{
		int nTime = GetSkillRefix( (uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_TIME, uSkillID, uEventKey );
		
		if( nTime < 0 )
			nTime = 0;

		return nTime;
	}

	/// <summary>
	/// Goes through GetSkillRefixTarget, so only one-shot target-property buffs can affect this
	/// value.
	/// </summary>
	public virtual int GetRefixSkillTargetDef( ushort uSkillID, uint uEventKey )
	{
		int nTargetDef = GetSkillRefixTarget(	(uint)SKillPropertyRfixType.ePROYERTY_RFIX_SKILL_DEF, 
												uSkillID, uEventKey );

		if( nTargetDef < 0 )
			nTargetDef = 0;

		return nTargetDef;
	}

	/// <summary>
	/// Dead bodies are skipped entirely, so neither the dirty bits nor the HP refill in
	/// OnFlushEffected apply to them.
	/// </summary>
	public virtual void FlushEffect()
	{
		if( false == IsAlive() )
			return;

		for( uint i = 0; i < (int)BasePropertyType.ePROYERTY_NUMBER; ++i )
			m_AttrFlag.SetBit( (int)i, true );

		OnFlushEffected();
	}

	/// <summary>
	/// Types below ePROYERTY_NUMBER add into the flat layer; larger types are shifted down by
	/// PROPERTY_TYPE_SPLIT_LINE and add into the percent layer. The dirty bit is not set here, so
	/// FlushEffect must run before the change is read.
	/// </summary>
	public virtual void SetPropertyRefix( uint iPropType, int iPropValue )
	{
		int liType = (int)iPropType;

		if( liType < (int)BasePropertyType.ePROYERTY_NUMBER )
		{
			// Adds to the existing value rather than replacing it, so repeated calls accumulate.
			m_BodyPropValue.SetAttr( liType, m_BodyPropValue.GetAttr( liType ) + iPropValue );
		}
		else
		{			
			if( liType < GameDefine.PROPERTY_TYPE_SPLIT_LINE )
				Debug.LogError("ERROR! SetPropertyRefix liType < GameDefine.PROPERTY_TYPE_SPLIT_LINE; liType=" + liType);

			liType -= GameDefine.PROPERTY_TYPE_SPLIT_LINE; //100偏移
			
			if( liType >= (int)BasePropertyType.ePROYERTY_NUMBER )
				Debug.LogError("ERROR! SetPropertyRefix liType >= BasePropertyType.ePROYERTY_NUMBER; liType=" + liType);
			
			m_BodyPropPercent.SetAttr( liType, m_BodyPropPercent.GetAttr( liType ) + iPropValue );
		}
	}

	/// <summary>
	/// Either applies the buff to this body or, when one of this body's buffs names a rebound buff,
	/// applies that rebound buff to the attacker instead and returns null. The rebound copy is
	/// flagged m_bRebound, which blocks it from bouncing back a second time.
	/// </summary>
	public BG_BuffInstance AddBuff( BG_BuffDescribe rDesc )
	{
		BG_BuffLogic pLogic = rDesc.m_pLogic;
		if( pLogic == null )
			return null;

		// buf 返反
		bool bRebound = false;
		if( false == rDesc.m_bRebound && false == rDesc.m_pBuffInfo.mbIgnoreRebound )
		{
			int nReBoundID = GetReboundBuff( rDesc );
			// Values of zero or below, or int.MaxValue, mean no rebound; a missing table row or
			// logic also falls through to applying the original buff.
			if( nReBoundID > 0 && nReBoundID != int.MaxValue )
			{
				BuffField pField = Table<BuffField>.GetField( (uint)nReBoundID );
				if( pField != null )
				{
					BG_BuffLogic pLogicT = rDesc.m_pBuffLogicManager.GetBuffLogicByID( (int)pField.mBuffLogic );
					if( pLogicT != null )
					{
						BG_BuffDescribe pBuffDescTmp = new BG_BuffDescribe();
						pBuffDescTmp.Clean();

						pBuffDescTmp.m_BuffID		= (uint)nReBoundID;
						// Attacker and target are swapped so the rebound buff lands on the
						// original caster with this body as its source.
						pBuffDescTmp.m_pAttacker	= rDesc.m_pTarget;
						pBuffDescTmp.m_pTarget		= rDesc.m_pAttacker;
						pBuffDescTmp.m_Time			= rDesc.m_Time;
						pBuffDescTmp.m_pLogic		= pLogicT;
						pBuffDescTmp.m_pBuffInfo	= pField;
						pBuffDescTmp.m_bRebound		= true;
						pBuffDescTmp.m_pBuffLogicManager = rDesc.m_pBuffLogicManager;

						pBuffDescTmp.m_pTarget.AddBuff( pBuffDescTmp );
						bRebound = true;
					}
				}
			}
		}

		// buf 添加
		BG_BuffInstance pInstance = null;
		if( false == bRebound )
		{
			// The behaviour is told before and after the logic creates the instance, so its hooks
			// see the buff both as a request and as a live instance.
			m_pBehaviour.BeforBuffAdd( rDesc );
			pInstance = pLogic.AddBuff( this, m_pBuffCache, rDesc );
			if( pInstance == null )
				return null;

			m_pBehaviour.OnBuffAdd( pInstance );

			// 添加战报
			// 持续性buf
			if(    rDesc.m_pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_ONCE_HIIELDHURT 
				&& rDesc.m_Time > 0
				&& rDesc.m_Time != uint.MaxValue )
			{
				BG_BattleManager pBattleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
				pBattleManager.BuffArchive.OnAddBuff( rDesc.m_BuffID, rDesc.m_pAttacker.GetBodyID(), rDesc.m_pTarget.GetBodyID(), rDesc.m_Time );
			}
		}

		return pInstance;
	}

	/// <summary>
	/// Removes every buff whose end time is strictly before nTime, so a buff ending exactly at
	/// nTime survives this call. IDs are gathered first and removed afterwards so the list isn't
	/// changed while the foreach walks it.
	/// </summary>
	public void CheckClearOverTimeBuff( uint nTime )
	{
		BG_CharBuffList pBuffList = GetBuffList();
		List<uint> pKeyList = new List<uint>();
		foreach( BG_BuffInstance pBuffIns in pBuffList.BuffList )
		{			
			if( nTime > pBuffIns.GetEndTime() )
				pKeyList.Add(pBuffIns.GetBuffID());
		}

		foreach( uint key in pKeyList )
			RemoveBuff( key, nTime );
	}

	/// <summary>
	/// Removes only the first instance with the given ID, after IDs that Validatable rejects are
	/// skipped; the removal is logged to the battle archive, the behaviour is notified, and the
	/// instance is handed back to the buff cache.
	/// </summary>
	public void RemoveBuff( uint nID, uint nBattleTime)
	{
		if( false == Validatable.IsValid( nID ) )
			return;

		BG_CharBuffList pBuffList = GetBuffList();
		// Holds at most one entry because of the break below; removal happens after the scan so
		// the list isn't changed during enumeration.
		Dictionary<uint, BG_BuffInstance> pBuffRemoveList = new Dictionary<uint, BG_BuffInstance>();
		foreach( BG_BuffInstance pBuffIns in pBuffList.BuffList )
		{
			if( pBuffIns.GetBuffID() == nID )
			{
				pBuffRemoveList.Add( nID, pBuffIns );

				//添加战报 start
				BG_BuffInstance pBuffInstance = pBuffIns;
				BG_BattleManager pBattleManager = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
				pBattleManager.BuffArchive.OnRemoveBuff( pBuffInstance.GetBuffID(), GetBodyID(), nBattleTime );

				//添加战报 end
				break;
			}
		}

		foreach( KeyValuePair<uint, BG_BuffInstance> pPair in pBuffRemoveList )
		{
			uint key = pPair.Key;

			pBuffList.Remove( key );
			m_pBehaviour.OnBuffRemove( pPair.Value );
			m_pBuffCache.FreeObjCache( pPair.Value ); 
		}
	}

	/// <summary>
	/// Out-of-range types log an error and return 0. For a dirty type the final is rebuilt as (base
	/// + flat) plus that sum times percent / 100; e.g. base 100, flat 20, percent 50 gives 120 + 60
	/// = 180. Attribute buffs then apply on every read without being cached.
	/// </summary>
	public virtual int GetPropertyByType( uint aiType )
	{
		if( aiType >= (uint)BasePropertyType.ePROYERTY_NUMBER )
		{
			Debug.LogError("Error! GetPropertyByType aiType < BasePropertyType.ePROYERTY_NUMBER; aiType:" + aiType);
			return 0;
		}

		if( m_AttrFlag.IsSetBit( (int)aiType ) )
		{
			int nBaseValue = m_BaseProp.GetAttr( (int)aiType );
			nBaseValue += m_BodyPropValue.GetAttr( (int)aiType );
			nBaseValue += nBaseValue * m_BodyPropPercent.GetAttr( (int)aiType ) / 100;

			m_BodyPropFinal.SetAttr( (int)aiType, nBaseValue );

			// Clearing the bit makes later reads reuse the cached final until FlushEffect sets it
			// again.
			m_AttrFlag.SetBit( (int)aiType, false );
		}

		int nAttrValueBase = m_BodyPropFinal.GetAttr( (int)aiType );

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffInstance pBuffInstance = pInstance;

			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				continue;

			if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_ATTRIBUTE )
				continue;

			BG_BuffLogic003 pAttributeLogic = pLogic as BG_BuffLogic003;
			if( pAttributeLogic == null )
				continue;

			List<int> propList = new List<int>();
			List<int> valueList = new List<int>();

			int nTotalProp = pAttributeLogic.GetPropTypeList( pBuffInstance, propList );
			int nTotalValue = pAttributeLogic.GetPropValueList( pBuffInstance, valueList );

			// A buff whose type and value lists differ in length is ignored entirely rather than
			// paired up partly.
			if( nTotalProp != nTotalValue )
				continue;

			for( int i = 0; i < nTotalProp; ++i )
			{
				int nPropType = propList[i];

				// A buff entry matches either the plain type (a flat add) or the type plus the
				// split line (a percent multiply).
				if( nPropType != aiType && nPropType != aiType + GameDefine.PROPERTY_TYPE_SPLIT_LINE )
					continue;

				int nPropValue = valueList[i];

				// Entries apply in buff-list order with integer division, so order matters; from
				// 180, +10 then +20% gives 228, while +20% then +10 gives 226.
				if( nPropType < GameDefine.PROPERTY_TYPE_SPLIT_LINE )
					nAttrValueBase += nPropValue;
				else
					nAttrValueBase = nAttrValueBase * ( nPropValue + 100 ) / 100;
			}
		}

		return nAttrValueBase;
	}

	/// <summary>
	/// For each one-shot add-target-property buff matching uEventKey, reads a property of the
	/// target and adjusts it by the buff's value; the results are summed and floored at 0.
	/// </summary>
	public virtual int GetTarGetProInHurt( BG_CharacterBody pTarget, uint uEventKey )
	{
		int nTarGet = 0;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffInstance pBuffInstance = pInstance;

			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				continue;

			if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_ONCE_ADDTARPROHURT )
				continue;

			if( pBuffInstance.GetEventKey() != uEventKey )
					continue;
			int nPropType = pLogic.GetRefixType( pBuffInstance );

			// The unshifted type is kept so the choice between a flat add and a percent scale
			// below uses the type as the buff gave it.
			int nResv = nPropType;

			if( nPropType < 0 )
				continue;

			if( nPropType > GameDefine.PROPERTY_TYPE_SPLIT_LINE )
				nPropType -= GameDefine.PROPERTY_TYPE_SPLIT_LINE;
			if( nPropType < 0 || nPropType >= (int)BasePropertyType.ePROYERTY_NUMBER )
				continue;

			int nCurValue = pTarget.GetPropertyByType((uint)nPropType);
			// For max HP the target's current HP is used instead, and boss monsters are skipped;
			// e.g. current HP 5000 with a percent value of 10 adds 500.
			if( nPropType == (int)BasePropertyType.ePROYERTY_MAX_HP )
			{
				if( pTarget.GetBodyType() == BG_BodyType.eBODY_MONSTER )
				{
					MonsterField pMonsterField = Table<MonsterField>.GetField(pTarget.GetDataID());
					if( pMonsterField != null && pMonsterField.muType == (uint)MonsterType.Boss)
						continue;
				}

				nCurValue = (int)pTarget.GetHp();
			}

			int RefixID = pLogic.GetRefixValue( pBuffInstance );

			if( nResv < GameDefine.PROPERTY_TYPE_SPLIT_LINE )
				nCurValue += RefixID;
			else
				nCurValue = nCurValue * RefixID / 100;

			nTarGet += nCurValue;
		}

		if( nTarGet < 0 )
			nTarGet = 0;

		return nTarGet;
	}

	/// <summary>
	/// Sums the values of one-shot shield-hurt buffs whose event key matches, floored at 0.
	/// </summary>
	public virtual int GetRefixSkillShieldDamage( ushort uSkillID, uint uEventKey )
	{
		int nRefix = 0;

		BG_CharBuffList pBuffList = GetBuffList();
		foreach( BG_BuffInstance pInstance in pBuffList.BuffList )
		{
			BG_BuffInstance pBuffInstance = pInstance;

			BG_BuffLogic pLogic = pInstance.GetBuffLogic();
			if( pLogic == null )
				continue;

			if( pLogic.GetLogicID() != BuffLogicType.eBUFFLGC_ONCE_HIIELDHURT )
				continue;

			if( pBuffInstance.GetEventKey() != uEventKey )
				continue;

			nRefix += pLogic.GetRefixValue( pBuffInstance );
		}

		if( nRefix < 0 )
			nRefix = 0;

		return nRefix;
	}

	/// <summary>
	/// Applies this body's lineup bonuses from the team's deploy field: the body ID mod 8 picks the
	/// slot, and up to three type/value pairs are added, skipping zero entries. Like any
	/// SetPropertyRefix change, it needs a later FlushEffect to take effect.
	/// </summary>
	public virtual void CalcLinup()
	{
		BG_BodyTeam pTeam = GetTeam();
		if( pTeam == null )
			return;

		DeployField field = pTeam.GetLineUp();
		if( field == null )
			return;

		uint nID = GetBodyID();
		nID %= 8;

		for( int i = 0; i < 3; ++i )
		{
			int iAttrType = field.m_LinePair[nID].m_AttPair[i].m_PropType;
			if( iAttrType == 0 )
				continue;

			int iAttrValue = field.m_LinePair[nID].m_AttPair[i].m_PropValue;
			if( iAttrValue == 0 )
				continue;			

			SetPropertyRefix( (uint)iAttrType, iAttrValue );
		}
	}

	#region 虚函数
	/// <summary>
	/// Called from FlushEffect, so only a living body with 0 HP is refilled to its current max.
	/// </summary>
	public virtual void OnFlushEffected()
	{
		if( m_CurHp <= 0 )
		{
			m_CurHp = (uint)GetPropertyMaxHp();
		}
	}
	#endregion

	#region 内部函数
	/// <summary>
	/// Applies damage (negative values heal), clamps the new HP to 0..max, and records the change
	/// in pResult. m_HardDamage gets the full requested amount whenever clamping occurs, while the
	/// returned and m_Damage amount is the HP actually changed.
	/// </summary>
	protected int HealthDecrement( int damage, BG_SkillDescribe desc, BG_EffectResult pResult )
    {
        int damageValue	= damage;
        int nOldHp = (int)GetHp();
		int nMaxHp = (int)GetMaxHp();
		int nNewHp = nOldHp - damage;
	
		// Overkill: HP 300 and damage 500 gives -200, so the applied damage is 300, HP becomes 0
		// and m_HardDamage still adds 500.
		if( nNewHp < 0 )
		{
			pResult.m_HardDamage += damage;
		    damageValue = nOldHp;
		    nNewHp = 0;
		}
		else if( nNewHp >= nMaxHp )
		{
			// Overheal or exact fill: HP 900, max 1000 and damage -300 gives 1200, so the applied
			// amount is 900 - 1000 = -100 and HP becomes 1000.
			pResult.m_HardDamage += damage;
            
			damageValue	= nOldHp - nMaxHp;
			nNewHp		= nMaxHp;
		}
		else
		{
            pResult.m_HardDamage += damageValue;
		}
                                
		// 设置new血量
		SetHp( (uint)nNewHp );
		// Death only fires on a transition from positive HP to 0; damaging a body already at 0
		// just records flag 1.
		if( nOldHp > 0 && nNewHp <= 0 )	// 杀死
		{	
			SetDie( desc.m_pAttacker, pResult, desc );
			// Flag 1 is skipped on a kill when flag 32 was set, including by anything SetDie or an
			// override added.
			if( !pResult.HaveResult( 32 ) )
				pResult.AddResult( 1 );
		}
		else
		{
			pResult.AddResult( 1 );
		}

		pResult.m_Damage += damageValue;	
		
		pResult.m_SelfIndex		= (byte)GetBodyID();	
		
        return damageValue;
    }

	private bool IsPercentProperty( uint nProperty )
	{
		if( nProperty >= (uint)BasePropertyType.ePROYERTY_NUMBER )
			Debug.LogError("ERROR! IsPercentProperty; nProperty >= BasePropertyType.ePROYERTY_NUMBER;nProperty:" + nProperty);
		return true;
	}
	#endregion
	#region Debug
	/// <summary>
	/// Debug dump of the four property layers in flat, percent, final, base order.
	/// </summary>
	public override string ToString()
	{
		string str = string.Empty;
		str += "[Value]";
		str += m_BodyPropValue.ToString();
		str += "\n[Precent]";
		str += m_BodyPropPercent.ToString();
		str += "\n[Final]";
		str += m_BodyPropFinal.ToString();
		str += "\n[Base]";
		str += m_BaseProp.ToString();
		
		return str;
	}

	/// <summary>
	/// Adds the four layers' CRCs, so the result does not depend on which layer a given
	/// contribution comes from.
	/// </summary>
	public uint GetCRC()
	{
		uint nCRC = 0;
		nCRC += m_BodyPropValue.GetCRC();
		nCRC += m_BodyPropPercent.GetCRC();
		nCRC += m_BodyPropFinal.GetCRC();
		nCRC += m_BaseProp.GetCRC();

		return nCRC;
	}
	#endregion
}
