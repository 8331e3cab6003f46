/*
 * Shows the ship's texture for its current stage. It takes the LeadShipField row for the ship's
 * table ID, falling back to the main ship's type when no ID was set. That row's mCurStageLv then
 * indexes mTexture.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipMaterial : MonoBehaviour
{
	//材质组
	public List<Texture2D> mTexture = new List<Texture2D>();	
	
	/// <summary>
	/// -1 means unset. ShowMaterial then resolves it from the main ship archive.
	/// </summary>
	int mShipTabID = -1;	
	// Use this for initialization
	void Start () 
	{
		ShowMaterial();
	}

	/// <summary>
	/// Must be called before Start for the chosen ID to be used in the first ShowMaterial.
	/// </summary>
	public void SetShipTabID(int nShipTabID)
	{
		mShipTabID = nShipTabID;
	}
	
	//显示贴图
	public void ShowMaterial()
	{
		int nIndex = 0;
		
		if(mShipTabID == -1)
		{
			ShipArchive shipInfo = ShipInterface.GetShipArchive(Player.MainShipGuid);
			
			if(shipInfo != null)
			{
				mShipTabID = (int)shipInfo.muShipType;
			}
		}
		
		LeadShipField shipField = Table<LeadShipField>.GetField(mShipTabID);
		
		if(shipField != null)
		{
			// A missing table row leaves the index at 0. The stage level must be a valid index
			// into mTexture.
			nIndex = shipField.mCurStageLv;
		}
		
		gameObject.renderer.material.mainTexture = mTexture[nIndex];
	}
}
