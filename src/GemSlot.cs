/*
 * A selectable gem entry in a compose list. Show fills the icon, name and level from the item and
 * gem tables, and sets the new flag from ItemOperate.CheckCamGemComposeByID. A click asks the
 * parent GemCoposeUI to take the gem, and the highlight is shown only when that call returns true.
 */
using UnityEngine;

public class GemSlot : MonoBehaviour
{
    public UISprite Icon;
    public UILabel Name;
    public UILabel Level;
    public GameObject newFlag;
    public GameObject Select;
    public GemCoposeUI ParentUI;

    private int mGemId;
    public bool IsSelect
    {
        get { return Select.activeSelf; }
    }

    void OnDisable()
    {
        // Disabling clears the highlight, so IsSelect reads false after the slot is hidden.
        Select.SetActive(false);
    }

    public void Show(int nGemID, bool bSelect)
    {
        mGemId = nGemID;
        ItemField pField = Table<ItemField>.GetField(mGemId);

        // A SpriteLoader that no PanelLoader has applied yet is reused with this gem's icon.
        {
            SpriteLoader loader = Icon.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = Icon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = pField.mItemAltasName;
            loader.spriteName = pField.mImageName;

        }

        Name.text = pField.mItemName;

        GemInfoField pInfo = Table<GemInfoField>.GetField(mGemId);
        Level.text = pInfo.mLevel.ToString();

        if (ItemOperate.CheckCamGemComposeByID(mGemId))
        {
            newFlag.SetActive(true);
        }
        else
        {
            newFlag.SetActive(false);
        }

        // The highlight is cleared before bSelect is applied. This way OnClick's early return for
        // a selected slot cannot skip the parent call.
        Select.SetActive(false);

        if (bSelect)
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        // A selected slot ignores further clicks, so the parent is not asked twice for the same
        // gem.
        if (Select.activeSelf)
        {
            return;
        }

        if (ParentUI.FlushGem(mGemId, this))
        {
            Select.SetActive(true);
        }
    }

    public void CancleSelect()
    {
        Select.SetActive(false);
    }

    public void UpDateFlag()
    {
        if (ItemOperate.CheckCamGemComposeByID(mGemId))
        {
            newFlag.SetActive(true);
        }
        else
        {
            newFlag.SetActive(false);
        }
    }
}
