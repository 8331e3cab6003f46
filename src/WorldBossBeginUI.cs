using UnityEngine;

/// <summary>
/// World boss start popup: every button only closes the popup.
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
        UIEventListener.Get(objBtnGo).onClick += OnClkBtnExit;
    }

    void OnClkBtnExit(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.WorldBossBeginUI);
    }

    void OnClkBtnGo(GameObject go)
    {
    }

    void OnClkBtnTransfer(GameObject go)
    {
    }
}
