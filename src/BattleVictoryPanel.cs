/*
 * Fills the victory screen with both sides' names and combat power, then with experience rewards
 * and battle drops. It reuses a fixed set of money and item slots and hides the unused ones. Enemy
 * name and power come from the map deploy table, except in endless and PvP defend battles, which
 * take them from their managers and show no rewards. Exp values come from the monster team table
 * with the commander exp bonus applied, and drops come from BattleManager.Drops.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleVictoryPanel : MonoBehaviour {
	public BattleVictoryItemBar[] mItemBars;
	public BattleVictoryMoney[] mMoneyBars;
	public UILabel mMyPower;
	public UILabel mEnemyPower;
	public UILabel mMyName;
	public UILabel mEnemyName;
	public GameObject mNothingDrop;
	/// <summary>
	/// Only the first maxDropShow drops are scanned for equipment; merged item drops are not
	/// limited by it.
	/// </summary>
	public int maxDropShow = 5;

	/// <summary>
	/// 显示
	/// </summary>
	public void Show()
	{	
		if( !gameObject.activeSelf )
			gameObject.SetActive( true );


		//设置战斗力
		string strForce = StrDicField.GetStr(STRDIC_TYPE.BattleForce);
        // The stored name is replaced by the default name unless m_bResetName is 1.
        mMyName.text = Player.PlayerBase.mszName;
        if (Player.PlayerBase.m_bResetName != 1)
        {
            mMyName.text = StrDicField.GetStr(STRDIC_TYPE.PlayerdefaultName);
        }
		mMyPower.text = strForce + BattleManager.MyPower.ToString(); 
		mEnemyPower.text = strForce + BattleManager.EnemyPower.ToString();
		
		mEnemyName.text = Table<MapDeployField>.GetField(BattleManager.Deploy).DeployName;

        // These types return early after hiding all slots, leaving mNothingDrop as it was.
        if(BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS 
            || BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
        {
            if (BattleManager.BattleLogicType == BattleLogicType.BT_PVPDEFEND)
            {
                mEnemyName.text = Singleton<PvpFubenMgr>.Instance().GetBattleName();
                mEnemyPower.text = strForce + Singleton<PvpFubenMgr>.Instance().GetBattleValue();
            }
            else if (BattleManager.BattleLogicType == BattleLogicType.BT_ENDLESS)
            {
                EndlessArchive endlessArchive = Singleton<EndlessMarchMgr>.Instance().GetEndlessArchive();
                mEnemyName.text = endlessArchive.mSimpleArenaData.mszName;
                mEnemyPower.text = strForce + endlessArchive.mSimpleArenaData.mBattleValue;
            }

            for (int i = 0; i < mMoneyBars.Length; ++i)
                mMoneyBars[i].Hide();

            for (int i = 0; i < mItemBars.Length; ++i)
                mItemBars[i].Hide();

            return;
        }

        // Type 2 (arena) shows no rewards or drops, so slots from an earlier call are hidden.
        if (BattleManager.Balance.mBattleType == 2)
		{
            for (int i = 0; i < mMoneyBars.Length; ++i)
                mMoneyBars[i].Hide();
            for (int i = 0; i < mItemBars.Length; ++i)
                mItemBars[i].Hide();
            mNothingDrop.SetActive(false);
	        
		}
		else
		{
            // Needs at least two money bars: slot 0 gets battle exp and slot 1 fleet exp with the
            // commander sprite.
            int iMoneySlot = 0;
            
            MapDeployField pMapDeploy = Table<MapDeployField>.GetField(BattleManager.Deploy);
            MonsterTeamField monsterTeamField = Table<MonsterTeamField>.GetField( pMapDeploy.MonsterTeamID );

		    mMoneyBars[iMoneySlot].Show();
            // unCommanderExp is a percent bonus applied with integer division; SystemParamRate is
            // then applied as a percent to battle exp only. Example: Exp 100 with bonus 20 gives
            // 100 + 2000/100 = 120, and rate 150 gives 180. Exp 15 with bonus 10 gives 15 + 1 = 16
            // after truncation.
            uint unCommanderExp = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_EXP);
            uint unExp = (uint)monsterTeamField.Exp + (uint)(monsterTeamField.Exp * unCommanderExp) / 100;
            unExp = (unExp * BattleManager.SystemParamRate) / 100;
            mMoneyBars[iMoneySlot++].SetData(unExp.ToString(), false);
		    
		    mMoneyBars[iMoneySlot].Show();
            uint unFleetExp = (uint)monsterTeamField.CommanderExp + (uint)(monsterTeamField.CommanderExp * unCommanderExp) / 100;
            mMoneyBars[iMoneySlot++].SetData(unFleetExp.ToString(), true);

                for (int i = iMoneySlot; i < mMoneyBars.Length; ++i)
                    mMoneyBars[i].Hide();

            // Item drops are merged by ID with their counts summed, so two drops of the same item
            // take one slot.
            Dictionary<int, int> dic = new Dictionary<int,int>();
		    //开始显示战斗掉落
		    foreach( BattleDrop iter in BattleManager.Drops )
		    {
			    if( iter == null )
				    continue;

			    if( iter.mDropType == DROP_TYPE.DROP_ITEM ) 
			    {
                    if (dic.ContainsKey(iter.mDropID))
                    {
                        dic[iter.mDropID] += iter.mDropNum;
                    }
                    else
                    {
                        dic.Add(iter.mDropID, iter.mDropNum);
                    }
			    }
		    }

		    int allCount = BattleManager.Drops.Count;
		    int slot = 0;
		    // Equipment takes slots first, one per drop in list order. The index stops at both
		    // mItemBars.Length and maxDropShow, and null or non-equipment entries are skipped
		    // without using a slot.
		    for( int i = 0;  i < mItemBars.Length; ++i )
		    {
			    if( i < allCount && i < maxDropShow )
			    {
				    BattleDrop drop =  BattleManager.Drops[i];
				    if( drop != null && drop.mDropType == DROP_TYPE.DROP_EQUIP )
				    {
					    BattleVictoryItemBar bar = mItemBars[slot++];
					    EquipField itemInfo  = Table<EquipField>.GetField( drop.mDropID );

					    bar.SetInfo(  itemInfo.mEquipName, drop.mDropNum,itemInfo.mEquipAltasName,  itemInfo.mImageName, drop.mDropID, drop.mEuipGUID, DROP_TYPE.DROP_EQUIP );						
					    bar.Show();
				    }
			    }
		    }

            foreach (KeyValuePair <int,int>iter in dic)
            {
                // slot grows with each merged item ID; items beyond mItemBars.Length are not shown.
                if (slot >= mItemBars.Length)
                    break;
                BattleVictoryItemBar bar = mItemBars[slot++];
                ItemField itemInfo = Table<ItemField>.GetField(iter.Key);
                bar.SetInfo(itemInfo.mItemName, iter.Value, itemInfo.mItemAltasName, itemInfo.mImageName, iter.Key, 0, DROP_TYPE.DROP_ITEM);
                bar.Show();
            }

            // Slots after the last filled one are hidden so a shorter list does not leave bars
            // from an earlier call.
            for (int i = slot; i < mItemBars.Length; ++i)
            {
                mItemBars[i].Hide();
            }

            // The empty-drop marker depends on the raw Drops count, so a list holding only null
            // entries still hides it.
            if (allCount <= 0)
            {
                mNothingDrop.SetActive(true);
            }
            else
            {
                mNothingDrop.SetActive(false);
            }
        }
	}

	/// <summary>
	/// 隐藏
	/// </summary>
	public void Hide()
	{
		if( gameObject.activeSelf )
			gameObject.SetActive( false );
	}  

	public void HideItemList()
	{
	}

	public void ShowItemList()
	{
	}
}
