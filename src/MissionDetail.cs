/*
 * Shows one mission's name and detail text in a panel, plus a go-to button that forwards to the
 * owning MissionChildUI. The button appears only for unfinished missions whose table row sets
 * muGoToBtnType above zero.
 */
using UnityEngine;

public class MissionDetail : MonoBehaviour
{
	void Start()
	{
		UIEventListener.Get (gotobtn).onClick = OnGotoBtnClick;
	}

    public UILabel uiDetail;
	public UILabel uiTitle;
	
	public GameObject gotobtn;
	
	MissionUI mMainUI;
	MissionChildUI mChildUI;

    public void ShowDetail(MissionUI mainUI,MissionField tab,MissionChildUI childui)
	{
		mMainUI = mainUI;
		mChildUI = childui;

        uiDetail.text = tab.mszDetail;
		uiTitle.text = tab.mName;
		
		gameObject.SetActive (true);
		if(MissionData.GetMissionByID ((ushort)tab.mIndex).m_Finish==0)
		{
			if(tab.muGoToBtnType>0)
			{
				gotobtn.SetActive(true);
			}
			else
            { gotobtn.SetActive(false); }
		}
		else
            { gotobtn.SetActive(false); }
	}


	/// <summary>
	/// Clicking the panel clears the main UI's selection and hides the panel; ShowDetail must have
	/// set mMainUI first.
	/// </summary>
	void OnClick()
	{
		mMainUI.ClearSelect ();
		HideUI ();
	}
	
	public void HideUI()
	{
		gameObject.SetActive (false);
	}

    void OnGotoBtnClick(GameObject go)
    {
        mChildUI.OnClickGo(null);
    }
}
