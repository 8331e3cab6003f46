/*
 * One help menu entry, showing an optional icon, a title and a description. A click on ClickBtn
 * reports the entry's ID to the callback given to SetInfo. Each setter returns quietly when its
 * widget is unassigned. DarkItem greys the icon and both texts.
 */
using UnityEngine;

public class HelpMenuBar : MonoBehaviour
{
    public UISprite Icon;
    public UILabel TitleLb;
    public UILabel DescLb;
    public GameObject ClickBtn;

    /// <summary>
    /// Read at click time, so SetInfo may run before or after Start; when null, clicks do nothing.
    /// </summary>
    private ParamCallBack mCallBack;
    private int mID;

    public void SetInfo(int id, HelpMenuInfo info, ParamCallBack callBack)
    {
        mID = id;
        mCallBack = callBack;
        // Both SetInfo overloads pass makePixel as false.
        SetIcon(info.mAtlas, info.mSprite, false);
        SetTitleLabel(info.mTitle);
        SetDescLabel(info.mDesc);
    }

    public void SetInfo(int id, string szTitle, string szDesc, string szAtlas, string szSprite, ParamCallBack callBack)
    {
        mID = id;
        mCallBack = callBack;
        SetIcon(szAtlas, szSprite, false);
        SetTitleLabel(szTitle);
        SetDescLabel(szDesc);
    }

    public void DarkItem()
    {
        GameTool.SetImgGray(this.Icon, true);
        if (TitleLb != null)
        {
            TitleLb.color = Color.gray;
        }
        if (DescLb != null)
        {
            DescLb.color = Color.gray;
        }
    }

    void Start()
    {
        if (null != ClickBtn)
        {
            UIEventListener.Get(this.ClickBtn).onClick = OnBtnClick;
        }
    }

    private void OnBtnClick(GameObject go)
    {
        if (null != mCallBack)
        {
            mCallBack(mID);
        }
    }

    private void OnClick()
    {
    }

    private void SetDescLabel(string szDesc)
    {
        if (this.DescLb == null)
        {
            return;
        }
        this.DescLb.text = szDesc;
    }

    private void SetTitleLabel(string szTitle)
    {
        if (this.TitleLb == null)
        {
            return;
        }
        this.TitleLb.text = szTitle;
    }

    private void SetIcon(string strAtlas, string strSprite, bool makeP)
    {
        if (this.Icon == null)
        {
            return;
        }
        // An empty atlas or sprite name clears the icon. Otherwise an added SpriteLoader component
        // does the loading.
        if (string.IsNullOrEmpty(strAtlas) || string.IsNullOrEmpty(strSprite))
        {
            this.Icon.atlas = null;
            this.Icon.spriteName = string.Empty;
        }
        else
        {
            SpriteLoader spriteLoader = this.Icon.gameObject.AddComponent<SpriteLoader>();
            spriteLoader.atlasPath = strAtlas;
            spriteLoader.spriteName = strSprite;
            spriteLoader.makePixel = makeP;
        }
    }
}
