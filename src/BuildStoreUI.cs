/*
 * Runs the home building shop panel: four category buttons pick a building group, and ShowBtnList
 * clones a template button for each level-1 table row in that group, hands each clone its row, and
 * lays the clones out in a scrollable table. The static mType carries the chosen category into
 * ShowBtnList, which then resets it to Idle. After each rebuild, category clicks are ignored until
 * the attached PanelLoader calls LoadSucc. Each frame the scroll arrows follow the scroll bar
 * position, and disabling the panel destroys the clones and restores the camera and input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class BuildStoreUI : MonoBehaviour
{
    public GameObject mArrowsLeft = null;
    public GameObject mArrowsRight = null;
    public GameObject mBtn = null;
    public Transform mTran = null;
    public UIScrollBar mBar = null;
    /// <summary>
    /// Category tab buttons, indexed by the BuildTypeBtn value; the current category's button is
    /// the one left disabled.
    /// </summary>
    public List<UIImageButton> mImageBtn = new List<UIImageButton>();
    public GameObject mCurMoneyLabel = null;
    public GameObject mCurOreLabel = null;
    public GameObject mCurSenOreLabel = null;
    public GameObject mCurTokenLabel = null;
    public GameObject mBaseBtn = null;
    public GameObject mMilitaryBtn = null;
    public GameObject mUsefulBtn = null;
    public GameObject mDecoratBtn = null;
    public GameObject mCloseBtn = null;
    public Vector3 mPos = new Vector3(0.0f, 0.0f, -110f);
    /// <summary>
    /// Per-category counters, indexed by BuildBigType values 0 to 3 in CanBuildingShow, so each
    /// list needs at least four entries.
    /// </summary>
    public List<UISprite> mCanBuildingSp = new List<UISprite>();
    public List<UILabel> mCanBuildingLa = new List<UILabel>();

    /// <summary>
    /// Button clones made by ShowBtnList; this list owns them and Clear destroys them.
    /// </summary>
    List<GameObject> mObjList = new List<GameObject>();

	/// <summary>
	/// Static, so the selected category is shared by every instance and outlives the panel.
	/// </summary>
	static BuildTypeBtn mType = BuildTypeBtn.BaseBuild;
	public static BuildTypeBtn Type
	{
		get{return mType;}
		set{mType = value;}
	}

    void Update()
    {
        UpdateUI();
    }

    void Start()
    {
        ///设置监听
        UIEventListener.Get(this.mBaseBtn).onClick = this.OnBase;
        UIEventListener.Get(this.mMilitaryBtn).onClick = this.OnMilitary;
        UIEventListener.Get(this.mUsefulBtn).onClick = this.OnUseful;
        UIEventListener.Get(this.mDecoratBtn).onClick = this.OnDecorat;
        UIEventListener.Get(this.mCloseBtn).onClick = this.OnClose;
        gameObject.transform.localPosition = mPos;
        // Puts the home camera in its no-action mode while the shop is open; OnDisable sets it
        // back to Idle.
        HomeCamera.Type = HomeCameraType.HomeCamera_NoDoing;
        // Builds the first list for the base category; mBLoadSucc starts true, so this first call
        // is not blocked.
        OnBase(null);

        CanBuildingShow();
    }

    void OnEnable()
    {
        // Paired with RecoverListener in OnDisable.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        // Leaves the overlook camera as it is; any other mode goes back to Idle.
        if (HomeCamera.Type != HomeCameraType.HomeCamera_Overlook)
        {
            HomeCamera.Type = HomeCameraType.HomeCamera_Idle;
        }
        Clear();
        GameInputEx.RecoverListener();
    }

    /// <summary>
    /// Cleared at the end of every ShowBtnList and set again by LoadSucc, so category clicks made
    /// while the panel loader is pending do nothing.
    /// </summary>
    private bool mBLoadSucc = true;
    void OnBase(GameObject obj)
    {
        if (!mBLoadSucc)
        {
            return;
        }
        mType = BuildTypeBtn.BaseBuild;
        ShowBtnList();
    }

    void OnMilitary(GameObject obj)
    {
        if (!mBLoadSucc)
        {
            return;
        }
        mType = BuildTypeBtn.MilitaryBuild;
        ShowBtnList();
    }

    void OnUseful(GameObject obj)
    {
        if (!mBLoadSucc)
        {
            return;
        }
        mType = BuildTypeBtn.UsefulBuild;
        ShowBtnList();
    }

    void OnDecorat(GameObject obj)
    {
        if (!mBLoadSucc)
        {
            return;
        }
        mType = BuildTypeBtn.DecorateBuild;
        ShowBtnList();
    }

    void OnClose(GameObject obj)
    {
        Clear();
        UIMgr.GetInstence().HideUI(PathConfig.HomeShopUI);
    }

    void ShowBtnList()
    {
        // Destroys the previous category's clones before new ones are made.
        Clear();

        foreach(UIImageButton var in mImageBtn)
        {
            var.Enable(true);
        }

        // Indexes the tab buttons by the enum value, before mType is reset to Idle further down.
        int nIndex = (int)mType;
        mImageBtn[nIndex].Enable(false);

        List<BulidField> tabList = new List<BulidField>();
        // Keeps only level-1 rows of the selected big type, in table order.
        foreach (BulidField tab in Table<BulidField>.GetElemAt())
        {
            if (tab.mBigType != (int)Type)
            {
                continue;
            }

            if (tab.mLevel != 1)
            {
                continue;
            }

            tabList.Add(tab);
        }

        // Reorders rows: first those at odd positions, then those at even ones, so a,b,c,d,e
        // becomes a,c,e,b,d.
        List<BulidField> OrderTobTabList = new List<BulidField>();
        for(int i = 0; i < tabList.Count; ++i)
        {
            if((i + 1) % 2 != 0)
            {
                OrderTobTabList.Add(tabList[i]);
            }
        }

        for(int i = 0; i < tabList.Count; ++i)
        {
            if((i + 1) % 2 == 0)
            {
                OrderTobTabList.Add(tabList[i]);
            }
        }

        foreach (BulidField tab in OrderTobTabList)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(mBtn);
            Transform tran = obj.transform;
            tran.parent = mTran;

            tran.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            tran.localScale = new Vector3(1, 1, 1);
            obj.SetActive(true);

            BuildUICreate btnUI = obj.GetComponent<BuildUICreate>();
            btnUI.Set(tab);
            mObjList.Add(obj);
        }

        mBar.scrollValue = 0.0f;
        UITable table1 = mTran.GetComponent<UITable>();
        table1.repositionNow = true;
        // Columns are half the count rounded up: 5 buttons give 2 + 1 = 3, 4 give 2 + 0 = 2, 1
        // gives 0 + 1 = 1.
        int nPlusValue = 0;
        if(mObjList.Count >= 2)
        {
            nPlusValue = (int)(mObjList.Count / 2);
        }
        table1.columns = mObjList.Count % 2 + nPlusValue;
        table1.Reposition();
        // Resets the category so Type reads Idle until a tab is clicked again.
        mType = BuildTypeBtn.Idle;

        mCurOreLabel.GetComponent<UILabel>().text  = "" + Player.PlayerBase.muOre;
        mCurMoneyLabel.GetComponent<UILabel>().text  = "" + Player.PlayerBase.muMoney;
        mCurSenOreLabel.GetComponent<UILabel>().text = "" + Player.PlayerBase.muSeniorOre;
        mCurTokenLabel.GetComponent<UILabel>().text = "" + Player.PlayerBase.muToken;

        // With four or fewer buttons dragging is turned off by a zero scale; otherwise the panel
        // drags horizontally only.
        if (mObjList.Count <= 4)
        {
            mTran.GetComponent<UIDraggablePanel>().scale = Vector3.zero;
        }
        else
        {
            mTran.GetComponent<UIDraggablePanel>().scale = new Vector3(1.0f, 0.0f, 0.0f);
        }

        // Reuses an existing PanelLoader or adds one; its callback reopens category clicks through
        // LoadSucc.
        if(this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
        this.gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mBLoadSucc = false;
    }

    void Clear()
    {
        // Deactivates each clone first, since Destroy only takes effect at the end of the frame.
        for(int i = 0; i < mObjList.Count; ++i)
        {
            mObjList[i].SetActive(false);
            GameObject.Destroy(mObjList[i]);
        }
        mObjList.Clear();
    }

    void UpdateUI()
    {

        bool leftActive = false;
        bool rightActive = false;   
        // Arrows: none with four or fewer buttons; only right at scroll 0.01 or below; only left
        // at 0.90 or above; both in between.
        if (mObjList.Count <= 4)
        {
            leftActive = false;
            rightActive = false;
        }
        else if((mBar.scrollValue <= 0.01f))
        {
            rightActive = true;
            leftActive = false;
        }
        else if(mBar.scrollValue >= 1.0f || mBar.scrollValue >= 0.90f)
        {
            rightActive = false;
            leftActive = true;
        }
        else if(mBar.scrollValue > 0.01f && mBar.scrollValue < 0.90f)
        {
            rightActive = true;
            leftActive = true;
        }

        mArrowsRight.SetActive(rightActive);
        mArrowsLeft.SetActive(leftActive);
    }

    void CanBuildingShow()
    {
        // Walks big types 0 to 3; a type whose buildable count is 0 or less hides its sprite and
        // label, though the label text is still set.
        for (BuildBigType iBigType = BuildBigType.BaseBuild; (int)iBigType < 4; ++iBigType )
        {
            bool bActive = false;
            int nCount = HomeData.GetBuildingMaxCountByType(iBigType);
            if (nCount > 0 )
            {
                bActive = true;
            }

            mCanBuildingSp[(int)iBigType].gameObject.SetActive(bActive);
            mCanBuildingLa[(int)iBigType].gameObject.SetActive(bActive);
            mCanBuildingLa[(int)iBigType].text = nCount.ToString();
        }
    }


    /// <summary>
    /// PanelLoader callback assigned in ShowBtnList.
    /// </summary>
    void LoadSucc()
    {
        mBLoadSucc = true;
    }
}
