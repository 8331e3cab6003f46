/*
 * Sorted map of battle events, kept in ascending uint key order.
 */
using System.Collections.Generic;

public class BG_BattleEventMap : SortedDictionary<uint, BG_BattleEvent> 
{
    public BG_BattleEventMap() {}
}
