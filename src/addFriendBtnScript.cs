/*
 * Button that sends a friend request for PlayerID. It is greyed and disabled while that player is
 * already a friend, and refreshes when PlayerID is set and on relation changes.
 */
using UnityEngine;

public class AddFriendBtnScript : MonoBehaviour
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
        bool alreadyIsFriend = RelationMgr.IsFriend(muPlayerID);
        gameObject.GetComponent<UIImageButton>().Enable(!alreadyIsFriend);
        GameTool.SetImgGray(gameObject.GetComponent<UIImageButton>().target, alreadyIsFriend);
    }

    /// <summary>
    /// After the request is processed, an extra relation update event is fired for other listeners.
    /// </summary>
    void OnClick()
    {
        RelationMgr.ProcessAddFriendUIEvent(muPlayerID);
        EventMgr.FireEvent(EventEnum.OnOnRelationUpdateEx);
    }
}
