/*
 * Runs the gift box panel. SetTabOrObj stores the table row, indexes and chest object. TweenRot
 * then opens the first clicked slot in this order: log the click to friend, alliance or own home
 * data, play its tween, remove the chest, add the item and broadcast. TweenRotEnd then reveals the
 * item.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftBoxUI : MonoBehaviour
{	
	public GiftBoxItemUI mItemUI;

	public List<TweenRotation> mTweenRotList = new List<TweenRotation>();
	public List<GiftBoxItemUI> mGiftBoxItemUI = new List<GiftBoxItemUI>();
	
	public int mTabID = -1;
	public int mnRanIndex = -1;
	public byte mByetIndex = 255;
	public GameObject mBoxObj = null;

	public GameObject objInfo;
    
    /// <summary>
    /// Stays -1 until a slot opens and is never reset, so after that TweenRot ignores further slot
    /// clicks.
    /// </summary>
    private int mClickIndex = -1;
    private bool mbRunCall = false;
    
    void Start()
    {
        UIEventListener.Get(objInfo).onClick += OnClkExit;
	}

    void OnDestroy()
    {
        UIMgr.GetInstence().HideUI(PathConfig.BoxInfo);
    }
	
   
    void OnClkExit(GameObject obj)
    {
       UIMgr.GetInstence().ShowUI(PathConfig.BoxInfo);
    }

    void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }
    void Update()
    {

        // Calls HomeUIBase.RunCallBack once, on the first Update.
        if (!mbRunCall)
        {
            mbRunCall = true;
            HomeUIBase.RunCallBack();
        }
    }

    public void SetTabOrObj(int nTab, int nRanIndex, byte nByet,GameObject obj)
	{
		mTabID = nTab;
		mnRanIndex = nRanIndex;
		mByetIndex = nByet;
        mBoxObj = obj;
    }

    public void TweenRot(int nClickIndex)
	{
        // Index 10 closes the panel, even after a slot has opened, and clears the chest's mbClick.
        if (nClickIndex == 10)
        {
            if (mBoxObj)
            {
                mBoxObj.GetComponent<TreChestModel>().mbClick = false;
            }
            
            UIMgr.GetInstence().HideUI(PathConfig.GiftBoxUI);
            return;
        }

		if(mClickIndex != -1)
		{
			return;
		}

        // A full pack still lets the slot open, but isAdd then skips AddNewItem.
        bool isAdd = false;
        FlyBuildField trechest = Table<FlyBuildField>.GetField(mTabID);
        //如果发现装不递给玩家,

        if (!ItemOperate.CanAddItem((uint)trechest.mItemList[nClickIndex], 1))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PackFullSendMail));               
            isAdd = true;
        }
		//友家宝箱
        if(HomeDataSource.InFriendAndIsFinish())
        {
            HomeData.mFriendRef.AddClick(CLICKEVENT_TYPE.LONGTRECHEST, (uint)mnRanIndex, mByetIndex);
        }
		//联盟成员;
        else if(HomeDataSource.IsAllianceMemberIsFinish())
        {
            HomeData.mAllianceRef.AddClick(CLICKEVENT_TYPE.LONGTRECHEST, (uint)mnRanIndex, mByetIndex);
        }
        else if (HomeDataSource.IsInSelfHome())
        {
            HomeData.mRefresh.AddClick(CLICKEVENT_TYPE.LONGTRECHEST, (uint)mnRanIndex, mByetIndex);
        }
        else
        {
            // Outside these three home contexts nothing happens, and mClickIndex stays -1.
            return;
        }

        TweenRotation rot = mTweenRotList[nClickIndex];
        rot.eventReceiver = gameObject;
		rot.callWhenFinished = "TweenRotEnd";
		rot.enabled = true;
		rot.Reset();
		rot.Play(true);
        mClickIndex = nClickIndex;

        mBoxObj.GetComponent<TreChestModel>().DelTreChestObj(CLICKEVENT_TYPE.LONGTRECHEST);

        //添加道具;
        if(!isAdd)
            ItemOperate.AddNewItem((uint)trechest.mItemList[mClickIndex], 1);

        //广播;
        HomeLogic.ClickEventMsg(mnRanIndex, mTabID, mByetIndex, trechest.mItemList[mClickIndex]);
    }
	
    void TweenRotEnd()
	{
        mTweenRotList[mClickIndex].gameObject.SetActive(false);
        mGiftBoxItemUI[mClickIndex].Show(mTabID, mClickIndex);
        mItemUI.Show(mTabID, mClickIndex);
    }
	
	void Del()
	{
        if (mBoxObj)
        {
            mBoxObj.GetComponent<TreChestModel>().mbClick = false;
            mBoxObj = null;
        }
	}
}
