/*
 * One row in the star investigation list. It shows the star's name and greys out and disables the
 * investigate button when asked; a click sails to that star and hides the list.
 */
using UnityEngine;

public class StarRsListTemplate : MonoBehaviour
{
    public int mStarID;
    public UILabel StarName;
    public GameObject InvestigateBtn;
	public UISprite BtnSprite;
    // Use this for initialization
    void Start ()
    {
        UIEventListener.Get(InvestigateBtn).onClick = OnClickInvestigateBtn;
    }

    public void Init(int nStarID, bool bGray)
    {
        mStarID = nStarID;
        MapDeployField mapDeploy = Table<MapDeployField>.GetField(nStarID);
        StarName.text = mapDeploy.DeployName;
		// The grey look and the enabled state are set from the same flag, so the button's look and
		// state match.
		GameTool.SetImgGray(BtnSprite, bGray);
		InvestigateBtn.GetComponent<UIImageButton>().Enable(!bGray);
    }

    void OnClickInvestigateBtn(GameObject go)
    {
        MapDeployField mapDeploy = Table<MapDeployField>.GetField(mStarID);
         SpaceFlight.Sail(mapDeploy.ID);

        UIMgr.GetInstence().HideUI(PathConfig.StarInvestigateListUI);
    }
}
