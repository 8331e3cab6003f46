using UnityEngine;

/// <summary>
/// World boss start popup: Go sails to the boss (its arrival opens WorldBossUI); the other buttons
/// only close the popup.
/// </summary>
public class WorldBossBeginUI : MonoBehaviour
{
    public GameObject objBtnExit;
    public GameObject objBtnTransfer;
    public GameObject objBtnGo;

    void Awake()
    {
        UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
        UIEventListener.Get(objBtnTransfer).onClick += OnClkBtnExit;
        UIEventListener.Get(objBtnGo).onClick += OnClkBtnGo;
    }

    void OnClkBtnExit(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.WorldBossBeginUI);
    }

    void OnClkBtnGo(GameObject go)
    {
        if (SpaceFlight.IsSpaceScene)
        {
            SpaceFlight.SailConfirm();
        }
        else
        {
            NavigateMap.SailConfirm();
        }
        OnClkBtnExit(go);
    }

    void OnClkBtnTransfer(GameObject go)
    {
    }
}
