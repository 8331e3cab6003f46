/*
 * Single reward slot: Init stores the reward's type, ID and count, shows the count and points a
 * SpriteLoader at the icon's atlas and sprite. A click opens the tooltip that matches the type.
 */
using UnityEngine;

public class LEDRankRewardItemUIEx : MonoBehaviour
{
    public GameObject mSprite;
    public UILabel mLable;
    public GameObject mBtn;
  
    int mtype = -1;
    int mid = -1;
    int mcount;
    public bool mMakePixel = true;
    void Start()
    {
        UIEventListener.Get(mBtn).onClick = OnClickBtn;
    }
    void OnClickBtn(GameObject obj)
    {
        // Type 0 is a currency, whose tooltip also needs the count; 1 is an item and 2 is
        // equipment.
        if (mtype == 0)
        {
            ItemToolTip.ShowCurrencyTip(mid, mcount);
        }
        else if (mtype == 1)
        {
            ItemToolTip.ShowToolTip(mid);
        }
        else if (mtype == 2)
        {
            EquipToolTip.ShowToolTip(mid);
        }
    }
    public void Init(string path, string name, int type, int id, int count)
    {
        mtype = type;
        mid = id;
        mcount = count;
        mLable.text = "" + count;
        mSprite.AddComponent<SpriteLoader>();
        mSprite.GetComponent<SpriteLoader>().atlasPath = path;
        mSprite.GetComponent<SpriteLoader>().spriteName = name;
        mSprite.GetComponent<SpriteLoader>().makePixel = mMakePixel;  
    }
}
