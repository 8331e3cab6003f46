/*
 * One seal stage entry in the list. SetFubenMapID stores the map config, its index and the select
 * callback, then refreshes the owned/required count of the entry item. The select button reports
 * the index to the parent, which calls SetSelect so that only the selected entry shows its panel
 * and can be entered. Enter checks item sufficiency and FubenMgr.CheckCanEnterFuben before it
 * opens StageBuffUI with the instance, stage and transfer IDs.
 */
using UnityEngine;

public class SealStageUI_Item : MonoBehaviour
{    
    public GameObject objEnter;
    public GameObject objSelBtn;
    public GameObject objSelPanel;

    public UILabel labelCount;

    private FubenConfigField mFubenConfigTab;
    private SealStageUI.CallbackClk mCallBack;
    private int miFubenMapID = -1;
    /// <summary>
    /// Once RefreshUI sets this false it stays false for this object, since nothing here sets it
    /// back to true.
    /// </summary>
    private bool mbItemIsOk = true;

    private int miCurIdx = -1;
    void Start()
    {   
        UIEventListener.Get(objEnter).onClick += OnClkEnter;
        UIEventListener.Get(objSelBtn).onClick += OnClkSel;
    }

    public void SetFubenMapID(int aiMapID, int idx, SealStageUI.CallbackClk aCallBack)
    {
        miFubenMapID = aiMapID;
        mCallBack = aCallBack;
        miCurIdx = idx;
        mFubenConfigTab = Table<FubenConfigField>.GetField(miFubenMapID);

        RefreshUI();
    }

    public void SetSelect(bool abSel)
    {
        objSelPanel.SetActive(abSel);
        objSelBtn.GetComponent<UIImageButton>().Enable(!abSel);
        objEnter.GetComponent<UIImageButton>().Enable(abSel);
    }
   
    // 挑战界面的按钮
    private void OnClkEnter(GameObject obj)
    {
        if (false == mbItemIsOk)
        {
            CommonTip.PushMsg(STRDIC_TYPE.SealFuben_ItemNotEnough);
            return;
        }

        if( false == FubenMgr.CheckCanEnterFuben(mFubenConfigTab.miFubenID, mFubenConfigTab.miFubenStageID, mFubenConfigTab.miTransferID))
        {
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, mFubenConfigTab.miFubenID, mFubenConfigTab.miFubenStageID, mFubenConfigTab.miTransferID);
    }

    // 选择界面的按钮
    private void OnClkSel(GameObject obj)
    {
        mCallBack(miCurIdx);
    }

    private void RefreshUI()
    {
        // Every refresh starts the entry unselected; the parent selects one afterwards through
        // OnSel.
        SetSelect(false);
       
        EnterFubenCostField costTab = Table<EnterFubenCostField>.GetField( mFubenConfigTab.ID);
        int ownNum = ItemOperate.GetItemNumByItemId((uint)costTab.miCostItemType);

        // For example, needing 3 while owning 1 counts as short.
        bool overFlow = costTab.miCostItemNum > ownNum;
        if (overFlow)
        {
            Color oldColor = labelCount.color;
            labelCount.color = GameTool.StringToColor("FF4C4C");
            // Builds an NGUI color tag from the label's previous color, so the text after the
            // owned count goes back to that color while the count stays red; a white label gives
            // "1[FFFFFF]/3".
            string adjColor = string.Format("[{0:X2}{1:X2}{2:X2}]", (int)(oldColor.r * 255), (int)(oldColor.g * 255), (int)(oldColor.b * 255));
            labelCount.text = string.Empty + ownNum + adjColor
                + "/" + costTab.miCostItemNum;

            mbItemIsOk = false;
        }
        else
        {
            labelCount.text = string.Empty + ownNum
                + "/" + costTab.miCostItemNum;
        }
    }
}
