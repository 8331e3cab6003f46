/*
 * A clickable team entry showing the commander head, the member count out of 5, the battle force
 * and the leader name. SetTeamInfo stores a GUID and callback, and OnClick passes that GUID back.
 * Each call prepends "0_" for the player's own team or the GUID otherwise to the object name, so
 * repeated calls keep adding prefixes.
 */
using UnityEngine;

public class FormationTeamInfoWidget : MonoBehaviour {
    public UISprite CmdHead;
    public UILabel TeamCount;
    public UILabel ForceLabel;
    public UILabel CommanderName;

    public GameObject OtherTeamBack;
    public GameObject MyTeamBack;

    public delegate void FormationTeamInfoCall(uint guid);
    private FormationTeamInfoCall mCallBack = null;
    private uint mGUID = 0;

    public void SetTeamInfo(UIAtlas uiAtlas, string spName, int curCount, uint battleForce, string LeaderName, uint guid, FormationTeamInfoCall newCbk, bool inTeam)
    {
        gameObject.SetActive(true);
        CmdHead.atlas = uiAtlas;
        CmdHead.spriteName = spName;
        TeamCount.text = curCount.ToString() + "/" + 5;
        ForceLabel.text = battleForce.ToString();
        CommanderName.text = LeaderName;
        mGUID = guid;
        mCallBack = newCbk;

        if (inTeam)
        {
            OtherTeamBack.SetActive(false);
            MyTeamBack.SetActive(true);
            gameObject.name = "0_" + gameObject.name;
        }
        else
        {
            OtherTeamBack.SetActive(true);
            MyTeamBack.SetActive(false);
            gameObject.name = guid.ToString() +"_"+ gameObject.name;
        }
    }

    /// <summary>
    /// Invoked by the UI's click message; nothing happens before SetTeamInfo has supplied a
    /// callback.
    /// </summary>
    void OnClick()
    {
        if (mCallBack != null)
        {
            mCallBack(mGUID);
        }
    }
}
