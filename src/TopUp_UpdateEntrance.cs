/*
 * Chooses between two entrance labels from one player param, keyed by mMD of top-up table row 1.
 * The first label shows while that value is zero or less, the other once it is positive. The
 * choice is made at start and again on each trade-ready event until the object is destroyed.
 */
using UnityEngine;
using ProtoBuf;

public class TopUp_UpdateEntrance : MonoBehaviour 
{
	public UILabel FirstConsumeLb;
	public UILabel NormalConsumeLb;

	void Start()
	{
		UpdateLabel();
		
		EventMgr.RegisterEvent(EventEnum.OnTopUpTradeReady, OnTopUpTradeReady);
	}
	
	void OnDestroy() {
		EventMgr.UnRegisterEvent(EventEnum.OnTopUpTradeReady, OnTopUpTradeReady);
	}
	
	void OnTopUpTradeReady(EventArgEx arg)
	{
		UpdateLabel();
	}
	
	void UpdateLabel()
	{
		// Both labels are required, since each branch toggles both.
		if(FirstConsumeLb == null || NormalConsumeLb == null)
			return;
		
		TopUpField topField = Table<TopUpField>.GetField(1);		
		int tcount = Player.PlayerBase.GetPlayerParam(topField.mMD);
		
		if(tcount > 0){
			FirstConsumeLb.gameObject.SetActive(false);
			NormalConsumeLb.gameObject.SetActive(true);
		}else{
			FirstConsumeLb.gameObject.SetActive(true);
			NormalConsumeLb.gameObject.SetActive(false);
		}
	}
	
	
}
