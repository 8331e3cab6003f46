/*
 * Dialog for choosing how much energy to move into storage or take back out, depending on the type
 * passed to Init. The count is kept between 1 and GetMaxCount by the add, remove, min and max
 * buttons. Holding add or remove repeats the step, showing at most one limit tip per hold. OK
 * applies the change locally, sends CGStoragePhyiscal to the server and closes the dialog.
 */
using System;
using UnityEngine;

public class StoPhyiscalOperatorUI : MonoBehaviour 
{
    public UILabel mLabelCount;
    public UILabel mTips;
    public GameObject mAddBtn;
    public GameObject mDelBtn;
    public GameObject mCloseBtn;
    public GameObject mOkBtn;
    public GameObject mMinBtn;
    public GameObject mMaxBtn;

    /// <summary>
    /// Chooses the direction: StoragePhysical moves energy into storage, and GetPhysicalByStorage
    /// takes stored energy back.
    /// </summary>
    private CGStoragePhyiscal.CGStoragePhysicalType mMsgType = CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical;
    private int mnCount = 0;
    private bool bDelPress = false;
    private bool bAddPress = false;
    private float fDelTime = 0.00f;
    private float fAddTime = 0.00f;
    /// <summary>
    /// Whether the limit tip has already been shown during the current hold, so repeats don't show
    /// it again.
    /// </summary>
    private bool bDelTips = false;
    private bool bAddTips = false;

    /// <summary>
    /// Set by each repeat step. The click that arrives when the button is released, with a non-null
    /// object, then swallows one limit tip and clears it.
    /// </summary>
    private bool bClickTips = false;

    void OnEnable()
    {
        // Handlers are assigned with = rather than +=, so enabling the dialog again does not stack
        // duplicate callbacks.
        UIEventListener.Get(mAddBtn).onClick = OnClickAdd;
        UIEventListener.Get(mDelBtn).onClick = OnClickDel;
        UIEventListener.Get(mCloseBtn).onClick = OnClickClose;
        UIEventListener.Get(mOkBtn).onClick = OnClickOk;
        UIEventListener.Get(mMinBtn).onClick = OnClickMin;
        UIEventListener.Get(mMaxBtn).onClick = OnClickMax;

        UIEventListener.Get(mAddBtn).onPress = OnPressAdd;
        UIEventListener.Get(mDelBtn).onPress = OnPressDel;

        // Runs when the object becomes active. StoragePhyiscalUI calls Init and then activates the
        // dialog, so the count opens at the maximum even though Init sets it to 1.
        mnCount = GetMaxCount();
        mLabelCount.text = mnCount.ToString();
    }

    void Update()
    {
        if(bDelPress)
        {
            fDelTime += Time.deltaTime;
            if(fDelTime > 0.6f)
            {
                bClickTips = true;
                OnClickDel(null);
                // Restarting from 0.45 rather than 0 makes the first repeat come after 0.6 s of
                // holding and later ones about every 0.15 s.
                fDelTime = 0.45f;
            }
        }
        else
        {
            fDelTime = 0.00f;
            bDelTips = false;
        }

        if(bAddPress)
        {
            fAddTime += Time.deltaTime;
            if (fAddTime > 0.6f)
            {
                bClickTips = true;
                OnClickAdd(null);
                fAddTime = 0.45f;
            }
        }
        else
        {
            bAddTips = false;
            fAddTime = 0.00f;
        }
    }

    void OnPressAdd(GameObject obj, bool bPress)
    {
        bAddPress = bPress;
    }

    void OnPressDel(GameObject obj, bool bPress)
    {
        bDelPress = bPress;
    }

    void OnClickAdd(GameObject obj)
    {
        // Going past the maximum shows a tip instead, with one tip per hold and none on the
        // release click that ends a repeat.
        if (mnCount + 1 > GetMaxCount())
        {
            if(obj != null && bClickTips)
            {
                bClickTips = false;
                return;
            }
            if(bAddPress && bAddTips)
            {
                return;
            }
            if(bAddPress)
            {
                bAddTips = true;
            }
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MaxEnergyCount).mStrContent);
            return;
        }
        ++mnCount;
        mLabelCount.text = mnCount.ToString();
    }

    void OnClickDel(GameObject obj)
    {
        // The floor is 1; a step that would reach 0 shows the minimum tip instead.
        if (mnCount - 1  <= 0)
        {
            if (obj != null && bClickTips)
            {
                bClickTips = false;
                return;
            }
            if (bDelPress && bDelTips)
            {
                return;
            }
            if (bDelPress)
            {
                bDelTips = true;
            }
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MinEnergyCount).mStrContent);
            return;
        }
        --mnCount;
        mLabelCount.text = mnCount.ToString();
    }

    void OnClickClose(GameObject obj)
    {
        this.gameObject.SetActive(false);
    }

    void OnClickOk(GameObject obj)
    {
        // The count is checked again against the current maximum, and in each direction against
        // the actual source amount, before anything changes.
        if(mnCount <= 0 || mnCount > GetMaxCount())
        {
            return;
        }
        string strTips = string.Empty;
        if (mMsgType == CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical)
        {
            if(mnCount > PhysicalInterface.GetPhy())
            {
                return;
            }
            PhysicalInterface.ReducePhy(mnCount);
            // Local state is updated before the message is sent, with the count narrowed to
            // ushort.
            Player.PlayerBase.muStoragePhysicalCount += (ushort)mnCount;
            strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.StorageEnergySucc).mStrContent;
        }
        else if (mMsgType == CGStoragePhyiscal.CGStoragePhysicalType.GetPhysicalByStorage)
        {
            if (mnCount > Player.PlayerBase.muStoragePhysicalCount)
            {
                return;
            }
            Player.PlayerBase.muStoragePhysicalCount -= (ushort)mnCount;
            PhysicalInterface.AddPhy(mnCount);
            strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.GetStorageEnergySucc).mStrContent;
        }
        if(!string.IsNullOrEmpty(strTips))
        {
            CommonTip.PushMsg(strTips);
        }
        Player.SendMessage(new CGStoragePhyiscal() {Type = (byte)mMsgType, SendTime = Player.GetCurServerTime(), PhyiscalCount = (ushort)mnCount});
        // A logic ID is reported to CRCOperator after the storage message for the same operation.
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_STORAGE_PHYSICAL);
        this.gameObject.SetActive(false);

        // Lets other UI refresh the energy amount it shows.
        EventMgr.FireEvent(EventEnum.OnMoneyChange);
    }

    void OnClickMin(GameObject obj)
    {
        if(mnCount <= 1)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MinEnergyCount).mStrContent);
            return;
        }
        mnCount = 1;
        mLabelCount.text = mnCount.ToString();
    }

    void OnClickMax(GameObject obj)
    {
        if (mnCount >= GetMaxCount())
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MaxEnergyCount).mStrContent);
            return;
        }
        mnCount = GetMaxCount();
        mLabelCount.text = mnCount.ToString();
    }

    /// <summary>
    /// Retrieving allows at most what is stored. Storing allows the free capacity, clamped to 0 and
    /// to current energy; e.g. capacity 50, stored 20 and energy 12 give 30, then 12.
    /// </summary>
    int GetMaxCount()
    {
        if (mMsgType == CGStoragePhyiscal.CGStoragePhysicalType.GetPhysicalByStorage)
        {
            return Player.PlayerBase.muStoragePhysicalCount;
        }
        int tCount = (int)HomeData.GetStoPhyiscalCount() - Player.PlayerBase.muStoragePhysicalCount;
        if(tCount <= 0)
        {
            return 0;
        }
        if (tCount > PhysicalInterface.GetPhy())
        {
            return PhysicalInterface.GetPhy();
        }
        return tCount;
    }

    /// <summary>
    /// Must be called before activation so that GetMaxCount and the tips use the right direction.
    /// </summary>
    public void Init(CGStoragePhyiscal.CGStoragePhysicalType type)
    {
        mMsgType = type;
        mnCount = 0;
        mnCount = 1;
        mLabelCount.text = mnCount.ToString();

        string tips = string.Empty;
        if (type == CGStoragePhyiscal.CGStoragePhysicalType.StoragePhysical)
        {
            tips = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.CanStorageEnergyCount).mStrContent, GetMaxCount());
        }
        else if(type == CGStoragePhyiscal.CGStoragePhysicalType.GetPhysicalByStorage)
        {
            tips = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.CanGetStorageEnergyCount).mStrContent, Player.PlayerBase.muStoragePhysicalCount);
        }
        mTips.text = tips;
    }
}
