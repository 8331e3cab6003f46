/*
 * Makes a VIP sprite open the top-up screen on click, falling back to this object's own UISprite
 * when none is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipLevelImage : MonoBehaviour
{
    public UISprite mVIPSprite;
    public List<string> mVipSpriteName = new List<string>();

    void Start()
    {
        if (mVIPSprite == null)
        {
            mVIPSprite = this.GetComponent<UISprite>();
        }
        // With no sprite found, the error is logged and no click handler is attached.
        if (mVIPSprite == null)
        {
            Debug.LogError("VIP等级显示未挂载Sprite控件");
            return;
        }
        UIEventListener.Get(mVIPSprite.gameObject).onClick = OnClickVipSprite;
    }
    private void UpdateVIPInfo()
    {
        int vipLevel = Player.GetVIPLevel();
        mVIPSprite.spriteName = mVipSpriteName[vipLevel];
    }
    private void OnClickVipSprite(GameObject go)
    {
        Singleton<TopUpMgr>.Ins.RequestOpenState(true);
    }
}
