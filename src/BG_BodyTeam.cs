/*
 * Holds one side's bodies, keyed in the order they were added (0, 1, 2...), along with its lineup
 * and battle statistics. Add assigns the next key and links the body back to the team. Lookups by
 * position, leader or liveness scan these bodies.
 */
using System.Collections.Generic;
using UnityEngine;

public class BG_BodyTeam : Dictionary<uint, BG_CharacterBody> 
{
    public virtual void Clean()
    {
        m_BattleStat.Clean();
        m_pLineup = null;
        Clear();
    }

    public virtual void OnAdd(BG_CharacterBody pBody)
    {
        if (pBody == null)
        {
            Debug.LogError("ERROR! OnAdd pBody == null!");
        }
        pBody.SetTeam(this);
    }

	public DeployField GetLineUp(  )
	{
		return m_pLineup;
	}

	public bool UpdateTeamEffect(  )
	{
		// Index loops read keys 0 to Count-1, which exist only while bodies come in through
		// Add(BG_CharacterBody); a gap makes the indexer throw KeyNotFoundException.
		for( uint i = 0; i < Count; i++ )
		{
			BG_CharacterBody it = this[i];
			if( null == it )
			{
				continue;
			}
			it.FlushEffect(  );
		}
		return true;
	}

	public BG_CharacterBody GetLeader()
	{
		for( uint i = 0; i < Count; i++ )
		{
			BG_CharacterBody it = this[i];
			if( null == it )
			{
				continue;
			}
			// Responsibility 0 is what BG_BtEnvironment gives the main ship; troops and monsters
			// get 1.
			if( 0u == it.GetTeamRespons(  ) )
			{
				return it;
			}
		}
		return null;
	}

	public BG_CharacterBody GetCharByPos( uint nPos )
	{
		for( uint i = 0; i < Count; i++ )
		{
			BG_CharacterBody it = this[i];
			if( null == it )
			{
				continue;
			}
			uint pos = it.GetPos(  );
			if( nPos == pos )
			{
				return it;
			}
		}
		return null;
	}

	public BG_BattleStat GetBattleStat(  )
	{
		return m_BattleStat;
	}

	public bool IsEveryOneLive(  )
	{
		// Returns true as soon as one body is alive; an empty team gives false.
		foreach( KeyValuePair< uint, BG_CharacterBody > it in this )
		{
			if( null == it.Value )
			{
				continue;
			}
			if( it.Value.IsAlive(  ) )
			{
				return true;
			}
		}
		return false;
	}

	public bool IsPlayerTeam(  )
	{
		foreach( KeyValuePair< uint, BG_CharacterBody > it in this )
		{
			if( null == it.Value )
			{
				continue;
			}
			if( BG_BodyType.eBODY_PlAYER == it.Value.GetBodyType(  ) )
			{
				return true;
			}
		}
		return false;
	}

	public void SetLineup( DeployField bgLineUp )
	{
		// A null lineup leaves the previous one in place.
		if( null != bgLineUp )
		{
			m_pLineup = bgLineUp;
		}
	}

	public void Add( BG_CharacterBody newBody )
	{
		// The key is the count before adding, so keys stay 0 to Count-1 in insertion order.
		Add( (uint)Count, newBody );
		newBody.SetTeam( this );
	}

	public uint GetCRC(  )
	{
		uint retCRC = 0u;
		for( uint i = 0; i < Count; i++ )
		{
			BG_CharacterBody it = this[i];
			if( null == it )
			{
				continue;
			}
			retCRC += it.GetCRC(  );
		}
		return retCRC;
	}

	private DeployField m_pLineup;

	private BG_BattleStat m_BattleStat = new BG_BattleStat(  );
}
