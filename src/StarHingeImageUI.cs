/*
 * One ship card in the ship list. It holds a sprite, name, count and level labels, a lock label,
 * and buttons to dismiss troops or open ship tips. The parent list calls SetSprite, SetLabel and
 * then SetAlpha. Every card subscribes in Awake to OnDismissTroops and OnShipTipsOpen and
 * unsubscribes in OnDestroy. Each card receives each event and acts only when the event matches
 * its mTabIndex or click flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StarHingeImageUI : MonoBehaviour
{

    /// <summary>
    /// Table ID of the ship shown. The parent list assigns it, and events and troop lookups use it
    /// as the key.
    /// </summary>
    public int mTabIndex = -1;

    public UISprite mSprite;

    public UISprite mBackSprite;

    public UILabel mNameLabel;
    public UILabel mCountLabel;
    public UILabel mLevelLabel;

    public UISprite mLevelSprite;
    public UILabel mNoOpenLabel;


    public GameObject mBackground;

    public GameObject mDismissBtn;

    public GameObject mTipsBtn;

    public DismissTroopsUI mDismissUI;

    /// <summary>
    /// OnShipTipsOpen acts only while this is true and clears it after one use.
    /// </summary>
    bool mClickTipsBtn = false;

    //  注册
    void Start()
    {
        UIEventListener.Get(mDismissBtn).onClick = OnDismiss;
        UIEventListener.Get(mTipsBtn).onClick = OnTips;
    }
     
    //  事件响应
    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnDismissTroops, OnDismissTroops);
        EventMgr.RegisterEvent(EventEnum.OnShipTipsOpen, OnShipTipsOpen);
    }

    //  移除监听
    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnDismissTroops, OnDismissTroops);
        EventMgr.UnRegisterEvent(EventEnum.OnShipTipsOpen, OnShipTipsOpen);
    }

    //  响应解散按钮
    void OnDismiss(GameObject obj)
    {
        mDismissUI.ShowDismissUI( mTabIndex );
    }

    //  响应显示信息按钮
    void OnTips(GameObject obj)
    {
        // Reuses an already open ship tip window. Otherwise it opens one for this card's troop
        // type.
        GameObject tipUI = UIMgr.GetInstence().GetUIObject(PathConfig.ShipTips);
        if (null != tipUI)
        {
            tipUI.GetComponent<FormationTip>().ShowTip((int)TroopInterface.GetTroopTypeByTabID((uint)mTabIndex), false, -1);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, 0, (int)TroopInterface.GetTroopTypeByTabID((uint)mTabIndex), false, -1);
        }
    }

    void OnDismissTroops(EventArgEx arg)
    {
        int index = (int)arg.Get(0);
        // Dismiss events carry a table ID, and events for other cards are ignored.
        if (index != mTabIndex)
        {
            return;
        }

        uint count = 0;
        TroopsArchive troop = TroopInterface.GetTroopByTabID((uint)mTabIndex);
        if (null != troop)
        {
            count = troop.muTroopsNum;
        }
        // Shows the new count when the card is unlocked, or when it is locked but troops remain.
        // For example, a locked card with count 0 hides its count.
        if (!mNoOpenLabel.gameObject.activeSelf || mNoOpenLabel.gameObject.activeSelf && count > 0)
        {
            SetCountLabel("x" + count);
        }
        else
        {
            mCountLabel.gameObject.SetActive(false);
        }
    }

    void OnShipTipsOpen(EventArgEx arg)
    {
        if (!mClickTipsBtn)
        {
            return;
        }
        mClickTipsBtn = false;

        GameObject tipUI = UIMgr.GetInstence().GetUIObject(PathConfig.ShipTips);
        if (tipUI)
        {
            tipUI.GetComponent<FormationTip>().ShowTip((int)TroopInterface.GetTroopTypeByTabID((uint)mTabIndex), false, -1);
        }
    }

    public void SetLabel(string name, uint count, uint level)
    {
        // Hides all three indicators first. The count is shown again only when it is above 0, and
        // the level only when it is above 0. The text is always set.
        mLevelSprite.gameObject.SetActive(false);
        mCountLabel.gameObject.SetActive(false);
        mLevelLabel.gameObject.SetActive(false);
        if (count > 0)
        {
            mCountLabel.gameObject.SetActive(true);
        }
        if (level > 0)
        {
            mLevelSprite.gameObject.SetActive(true);
            mLevelLabel.gameObject.SetActive(true);
        }
        SetNameLabel(name);
        SetCountLabel("x" + count);
        SetLvelLabel(StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + level);
    }

    public void SetNameLabel(string name)
    {
        mNameLabel.text = name;
    }


    public void SetCountLabel(string name)
    {
        mCountLabel.text = name;
    }


    public void SetLvelLabel(string level)
    {
        mLevelLabel.text = level;
    }

    
    public void SetSprite(string atlas, string name)
    {
        // Atlas path and sprite name are handed to a SpriteLoader added to the sprite object.
        mSprite.gameObject.AddComponent<SpriteLoader>();
        mSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = atlas;
        mSprite.gameObject.GetComponent<SpriteLoader>().spriteName = name;
        mSprite.gameObject.SetActive(true);
    }
    
    public void SetAlpha(float alpha)
    {
        bool bactive = true;
        // Alpha 0 marks the card as locked: the lock label shows and level and count are hidden.
        if (alpha == 0)
        {
            bactive = false;
        }
 
        mNoOpenLabel.gameObject.SetActive(!bactive);
        mLevelSprite.gameObject.SetActive(bactive);
        mCountLabel.gameObject.SetActive(bactive);
        mLevelLabel.gameObject.SetActive(bactive);
        // The value is written into the red channel of both sprites. Their alpha channel is kept.
        mSprite.color = new Color(alpha, mSprite.color.g, mSprite.color.b, mSprite.color.a);
        mBackSprite.color = new Color(alpha, mBackSprite.color.g, mBackSprite.color.b, mBackSprite.color.a);
    }

    public void SetmBackgroundRot(int nIndex)
    {
        Vector3 vRot = new Vector3(0, 0, 0);
        int navigtion = 0;
        // Indices 0 and 1 keep their value with navigtion 0. Larger indices become index % 2, with
        // navigtion (index / 2) % 2. Traced: 0 gives (0,180,0), 1 gives (0,0,180), 2 gives
        // (0,0,180) and 3 gives (0,180,180). From 4 the pattern repeats.
        if ((nIndex + 1) <= 2)
        {
            navigtion = 0;
        }
        else
        {
            navigtion = nIndex / 2 % 2;
            nIndex    = nIndex % 2;
        }
        if (nIndex == 0)
        {
            if (navigtion == 0)
            {
                vRot = new Vector3(0, 180, 0);
            }
            else
            {
                vRot = new Vector3(0, 0, 180);
            }
        }
        else if (nIndex == 1)
        {
            if (navigtion == 0)
            {
                vRot = new Vector3(0, 0, 180);
            }
            else
            {
                vRot = new Vector3(0, 180, 180);
            }
        }
        else if (nIndex == 2)
        {
            if (navigtion == 0)
            {
                vRot = new Vector3(0, 180, 180);
            }
            else
            {
                vRot = new Vector3(0, 0, 180);
            }
        }
        else
        {
            if (navigtion == 0)
            {
                vRot = new Vector3(0, 0, 0);
            }
            else
            {
                vRot = new Vector3(0, 180, 180);
            }
        }
        mBackground.transform.localEulerAngles = vRot;
    }


    /// <summary>
    /// Waits for the atlas asset to load, then assigns its UIAtlas and sprite name and resizes the
    /// sprite to pixel size.
    /// </summary>
    private IEnumerator SetAtlasAsync(string atlas, string name)
    { 
        AssetLoader al = new AssetLoader();
        yield return StartCoroutine(al.Load(atlas));
        mSprite.atlas = (al.obj as GameObject).GetComponent<UIAtlas>();
        mSprite.spriteName = name; 
        mSprite.MakePixelPerfect();
    }
}
