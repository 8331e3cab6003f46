/*
 * Marks a ship reaching its formation slot: Arrived passes the ship data to the Formation, records
 * the ship id in that team slot and destroys the marker.
 */
using UnityEngine;
using System. Collections;
public class FlyToTarget:MonoBehaviour
{
	public int targetPos;
	public int targetBaseID;
	public Formation form;
	
	private void Arrived()
    {
		ShipData table = form.GetShipDataByType(targetBaseID);
		if( table!=null)
        	form.FlayArrived(targetPos,table );
        BattleManager.NeedFly=false;
        // The troop slot is written even when no ship data was found.
        Player.Team.Troop[targetPos] = (uint)targetBaseID;
		GameObject.Destroy(this.gameObject);
	}
}

/// <summary>
/// 编队界面战舰数
/// </summary>

public class ShipData
{
    public int mTableID;
    public int mNum;
    public int mOut;
    public bool mMain;

    public int LeftNum
    {
        get
        {
            return mNum - mOut;
        }
    }
}
