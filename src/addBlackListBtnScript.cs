/*
 * Button that adds PlayerID to the blacklist. It is greyed and disabled while that player is
 * already blacklisted, and refreshes when PlayerID is set and on relation changes.
 */
using UnityEngine;

public class AddBlackListBtnScript : MonoBehaviour
{
    private uint muPlayerID = 0;
    public uint PlayerID
    {
        get
        {
            return muPlayerID;
        }
        // Setting the id refreshes at once, so the button state matches the new player before any
        // event arrives.
        set
        {
            muPlayerID = value;
            Refresh();
        }
    }

    void Start()
    {
        EventMgr.RegisterEvent(EventEnum.OnRelationChange, Refresh);
        Refresh();
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnRelationChange, Refresh);
    }

    private void Refresh(EventArgEx arg)
    {
        Refresh();
    }

    private void Refresh()
    {
        bool alreadyInBlackList = RelationMgr.IsBlackList(muPlayerID);
        gameObject.GetComponent<UIImageButton>().Enable(!alreadyInBlackList);
        GameTool.SetImgGray(gameObject.GetComponent<UIImageButton>().target, alreadyInBlackList);
    }

    /// <summary>
    /// Called by NGUI's click message on this object.
    /// </summary>
    void OnClick()
    {
        RelationMgr.ProcessAddBlackListUIEvent(muPlayerID);
    }
}
