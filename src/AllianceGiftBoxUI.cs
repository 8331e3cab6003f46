/*
 * Displays one alliance gift box entry, marks unmet requirements in red and sends the claim
 * request. Set binds the entry to an AllianceGiftBoxField row through nTabIndex, which the click
 * handlers and SetLabel use to look the row up again. Events registered in Awake and removed in
 * OnDestroy keep the labels current. A gift success refreshes every entry's labels, but only the
 * matching entry disables its button and asks AllianceUI to redraw its gift panel when that panel
 * is open. The item tooltip is shown on an icon click and hidden on a drag or a claim.
 */
using UnityEngine;

public class AllianceGiftBoxUI : MonoBehaviour
{
    public UISprite mSprite;
    public UILabel mNameLabel;
    public UILabel mBuildLvTisp;
    public UILabel mNeedBuildLvLa;
    public UILabel mPointTips;
    public UILabel mNeedPointLabel;
    public GameObject mGetGiftBtnObj;
    public UISprite mBtnSprite;

    /// <summary>
    /// The value is -1 until Set assigns the table index.
    /// </summary>
    public int nTabIndex = -1;

    void Start()
    {
        UIEventListener.Get(mGetGiftBtnObj).onClick = OnClickGetGift;
        UIEventListener.Get(mSprite.gameObject).onClick = OnClickItem;
        UIEventListener.Get(this.gameObject).onDrag = OnDragCloseTips;

    }
    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnAllianceGiftSucc, UpDateUI);
        EventMgr.RegisterEvent(EventEnum.OnDonationReady, OnDonationReady);
        
    }
    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceGiftSucc, UpDateUI);
        EventMgr.UnRegisterEvent(EventEnum.OnDonationReady, OnDonationReady);
    }
    void OnClickGetGift(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        AllianceGiftBoxField field = Table<AllianceGiftBoxField>.GetField(nTabIndex);
        AllianceMsg.AllianceGiftBox(field);

    }
    void OnClickItem(GameObject obj)
    {
        AllianceGiftBoxField field = Table<AllianceGiftBoxField>.GetField(nTabIndex);
        ItemToolTip.ShowToolTip((int)field.m_nItemID);
    }
    void OnDragCloseTips(GameObject obj, Vector2 dis)
    {
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
    }
    void UpDateUI(EventArgEx arg)
    {
        SetLabel();
        // Labels refresh before the index filter, so every box updates. Only the box whose index
        // equals argument 0 grays its button.
        if ((int)arg.Get(0) != nTabIndex)
        {
            return;
        }
        SetBtnShow(false);
        
        GameObject ui = UIMgr.GetInstence().GetUIObject(PathConfig.AllianceUIPath);
        GameObject GiftUI = ui.GetComponent<AllianceUI>().mAllianceGiftUIObj;
        if (GiftUI.activeSelf)
        {
            ui.GetComponent<AllianceUI>().UpdateGiftUI();
        }
    }
    void OnDonationReady(EventArgEx arg)
    {
        SetLabel();
    }
    public void Set(AllianceGiftBoxField tab, int nBuildLv)
    {
        nTabIndex = tab.mIndex;
        this.mNeedBuildLvLa.text = tab.m_uBuildLv.ToString();
        this.mNeedPointLabel.text = tab.m_nAlliancePoint.ToString();
        // A building level requirement above the player's highest alliance building level gets the
        // red prefix on both the value and the tip; met requirements turn both white.
        if (tab.m_uBuildLv > nBuildLv)
        {
            this.mNeedBuildLvLa.text = GameTool.GetRedText() + this.mNeedBuildLvLa.text;
            this.mBuildLvTisp.text = GameTool.GetRedText() + this.mBuildLvTisp.text;
        }
        else
        {
            this.mNeedBuildLvLa.color = Color.white;
            this.mBuildLvTisp.color = Color.white;
        }
        // The same rule applies to points, compared against the player's own member points; for
        // example, needing 300 with 250 held shows red.
        if (tab.m_nAlliancePoint > AllianceManager.GetAllianceData().mSelfMember.m_uPoint)
        {
            this.mNeedPointLabel.text = GameTool.GetRedText() + this.mNeedPointLabel.text;
            this.mPointTips.text = GameTool.GetRedText() + this.mPointTips.text;
        }
        else
        {
            this.mNeedPointLabel.color = Color.white;
            this.mPointTips.color = Color.white;
        }
        ItemField field = Table<ItemField>.GetField(tab.m_nItemID);
        mNameLabel.text = field.mItemName;
        LoadSprite(this.mSprite, field.mItemAltasName, field.mImageName, true);

        // One bit of the player parameter at the gift box index, at bit offset m_uMDbyte, records
        // whether this box was claimed; a nonzero value disables the button.
        int dayTime = Player.PlayerBase.GetPlayerParam(GameMD.MD_ALLIANCE_GIFTBOX_BEGIN.mIndex,
                    (int)tab.m_uMDbyte, 1);

        SetBtnShow((dayTime > 0) ? false : true);
    }
    void SetLabel()
    {
        int nBuildLv = HomeData.GetBuildHighestLvByType((byte)BuildType.BUILD_ALLIANCE);
        AllianceGiftBoxField tab = Table<AllianceGiftBoxField>.GetField(nTabIndex);
        this.mNeedBuildLvLa.text = tab.m_uBuildLv.ToString();
        this.mNeedPointLabel.text = tab.m_nAlliancePoint.ToString();
        if (tab.m_uBuildLv > nBuildLv)
        {
            this.mNeedBuildLvLa.text = GameTool.GetRedText() + this.mNeedBuildLvLa.text;
            this.mBuildLvTisp.text = GameTool.GetRedText() + this.mBuildLvTisp.text;
        }
        else
        {
            this.mNeedBuildLvLa.color = Color.white;
            this.mBuildLvTisp.color = Color.white;
            // TrimStart strips any leading characters found in the red prefix, not the prefix as
            // one string. The value labels were just rewritten from numbers, but the tip labels
            // keep their text between calls, so this removes a prefix added while the requirement
            // was unmet.
            this.mNeedBuildLvLa.text = this.mNeedBuildLvLa.text.TrimStart(GameTool.GetRedText().ToCharArray());
            this.mBuildLvTisp.text = this.mBuildLvTisp.text.TrimStart(GameTool.GetRedText().ToCharArray());
        }
        if (tab.m_nAlliancePoint > AllianceManager.GetAllianceData().mSelfMember.m_uPoint)
        {
            this.mNeedPointLabel.text = GameTool.GetRedText() + this.mNeedPointLabel.text;
            this.mPointTips.text = GameTool.GetRedText() + this.mPointTips.text;
        }
        else
        {
            this.mNeedPointLabel.color = Color.white;
            this.mPointTips.color = Color.white;
            this.mNeedPointLabel.text = this.mNeedPointLabel.text.TrimStart(GameTool.GetRedText().ToCharArray());
            this.mPointTips.text = this.mPointTips.text.TrimStart(GameTool.GetRedText().ToCharArray());
        }
    }
    void SetBtnShow(bool bRet)
    {
        mGetGiftBtnObj.GetComponent<BoxCollider>().enabled = bRet;
        GameTool.SetImgGray(this.mBtnSprite, !bRet);
    }
    void LoadSprite(UISprite sp, string atlas, string name, bool bMake)
    {
        // Each call adds a SpriteLoader to the icon and sets its atlas path, sprite name and pixel
        // flag, then activates the icon object.
        sp.gameObject.AddComponent<SpriteLoader>();
        sp.gameObject.GetComponent<SpriteLoader>().atlasPath = atlas;
        sp.gameObject.GetComponent<SpriteLoader>().spriteName = name;
        sp.gameObject.GetComponent<SpriteLoader>().makePixel = bMake;
        sp.gameObject.SetActive(true);
    }
}
