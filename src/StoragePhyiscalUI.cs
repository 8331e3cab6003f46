/*
 * Storage window that shows stored energy against capacity and opens StoPhyiscalOperatorUI for
 * storing or retrieving. Each button checks first that energy or stored energy exists and that
 * storage is not full before it initialises and activates the operator dialog. Input is held while
 * the window is enabled and released when it is disabled.
 */
using System;
using UnityEngine;

public class StoragePhyiscalUI : MonoBehaviour 
{
    public UILabel mBarLabel;
    public UILabel mLabelTips;
    public GameObject mStoragBtn;
    public GameObject mGetBtn;
    public GameObject mCloseUIBtn;
    public GameObject mOperatorUI;
    
	void Start () 
    {
        UIEventListener.Get(mStoragBtn).onClick = OnClickStorag;
        UIEventListener.Get(mGetBtn).onClick = OnClickGet;
        UIEventListener.Get(mCloseUIBtn).onClick = OnClickClose;
	}

    void OnEnable()
    {
        // Paired with RecoverListener in OnDisable; every enable must be matched by a disable to
        // restore input.
        GameInputEx.HoldListener();
        ShowUI();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void OnClickClose(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.StoragePhyiscalUI);
    }

    /// <summary>
    /// Refuses when there is no energy to store or storage is already at capacity; otherwise it
    /// opens the operator in store mode.
    /// </summary>
    void OnClickStorag(GameObject obj)
    {
        if (PhysicalInterface.GetPhy() <= 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotStorageEnergy).mStrContent);
            return;
        }
        UInt32 tMaxCount = HomeData.GetStoPhyiscalCount();
        if(Player.PlayerBase.muStoragePhysicalCount >= tMaxCount)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.FullStorageEnergy).mStrContent);
            return;
        }
        // Init runs before SetActive, so the operator's OnEnable sees the new direction.
        mOperatorUI.GetComponent<StoPhyiscalOperatorUI>().Init(CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical);
        mOperatorUI.SetActive(true);
    }

    void OnClickGet(GameObject obj)
    {
        if (Player.PlayerBase.muStoragePhysicalCount <= 0)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NotGetEnergy).mStrContent);
            return;
        }
        mOperatorUI.GetComponent<StoPhyiscalOperatorUI>().Init(CGStoragePhyiscal.CGStoragePhysicalType.GetPhysicalByStorage);
        mOperatorUI.SetActive(true);
    }

    void ShowUI()
    {
        mLabelTips.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.EnergyUITips).mStrContent;
    }

    /// <summary>
    /// Rebuilt every frame so the stored/max text follows changes made by the operator dialog, e.g.
    /// "&lt;label text&gt;20/50".
    /// </summary>
    void Update()
    {
        UInt32 tMaxCount = HomeData.GetStoPhyiscalCount();
        mBarLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.EnergyMaxCount).mStrContent + Player.PlayerBase.muStoragePhysicalCount.ToString() + "/" + tMaxCount.ToString();
    }
}
