/*
 * Shows one vitality task row. SetInfo must store the type before Start runs, because Start reads
 * the task row from it. The row shows progress as current/target, or the green score gained once
 * the target is reached, and shows a go-to button only when the row has a destination.
 */
using UnityEngine;

public class VitalityItem : MonoBehaviour {
	public GameObject objOkFlag;
	public UILabel labelDes;
	public UILabel labelCount;
	public GameObject objGoto;
	
	int miType;
	
    //////////////////////////////////////////////////////////////////////////
    ////接口
	public void SetInfo( int aiType )
	{
		miType = aiType;
	}
	
    /////////////////////////////////////////////////////////////////////////
	void Start () 
	{
		VitalityField fi = Table<VitalityField>.GetField(miType);
		labelDes.text = fi.mstrDes;
		int liCount = fi.miCount;
		
		int liCurType = VitalityMgr.GetCountByVitalityType( (VITALITY_TYPE)miType );
		if( liCurType < liCount )
		{
			labelCount.text = "[FFFFFF]"+liCurType+"/"+liCount;
			objOkFlag.SetActive(false);
		}
		else
		{
			labelCount.text = "[00FF00]+"+fi.miScore;
			objOkFlag.SetActive(true);
		}
		
		UIEventListener.Get(objGoto).onClick += OnClkGoto;
		objGoto.SetActive( fi.miGotoId > 0 );
	}
	void OnClkGoto( GameObject obj )
	{
		VitalityField fi = Table<VitalityField>.GetField(miType);
		//前往通用接口就行
		if( GoToDestination.Go( fi.miGotoId ) )
		{
			UIMgr.GetInstence().HideUI( PathConfig.VitalityUI );
		}
	}
}
