/*
 * List of eight BG_CharacterPtrList slots, each null after construction, so indices 0 to 7 work at
 * once.
 */
using System.Collections.Generic;

public class BG_FightCharptrList : List<BG_CharacterPtrList> 
{
    public BG_FightCharptrList() 
    {
        Capacity = 1 << 3;
        Clear();
        for (int nIndex = 0; nIndex < Capacity; nIndex++)
        {
            Add(null);
        }
    }
}
