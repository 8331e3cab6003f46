/*
 * Keeps an ordered list of skill effects for a battle. AddEffect appends an effect and returns the
 * same object, LastEffect reads the newest one or null when empty, and Clean empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BG_BattleRecord
{
    private List<BG_SkillEffect> m_Effect = new List<BG_SkillEffect>();

    public BG_BattleRecord()
    {
        Clean();
    }

    public BG_SkillEffect LastEffect
    {
        get
        {
            if (m_Effect.Count > 0)
                return  m_Effect[m_Effect.Count - 1];
            return  null;
        }
    }

    public void Clean()
    {
        m_Effect.Clear();
    }

    public BG_SkillEffect AddEffect(BG_SkillEffect effect)
    {
        m_Effect.Add(effect);

        return effect;
    }

    public List<BG_SkillEffect> Effects
    {
        get
        {
            return m_Effect;
        }
        // The setter swaps in the caller's list, so a later Clean clears that list too.
        set
        {
            m_Effect = value;
        }
    }
}
