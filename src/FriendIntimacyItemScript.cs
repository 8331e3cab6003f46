/*
 * Shows one intimacy level row. SetInfo must store the level id before Start, which loads that
 * level, the level 0 row as the comparison baseline and the next level if it exists, then
 * RefreshUI renders the name, range and bonus labels.
 */
using UnityEngine;

public class FriendIntimacyItemScript : MonoBehaviour
{
    public UISprite spriteIcon;
    public UILabel labelName;
    public UILabel labelIntimacy;
    public GameObject objPhysicalFlag;
    public GameObject objMagicFlag;
    public UILabel labelPhysical;
    public UILabel labelMagic;

    private int mID = 0;    
    private IntimacyDegreeField mCurTab = null;
    /// <summary>
    /// Holds level 0, not the level just before this one; it stays null for level 0 itself.
    /// </summary>
    private IntimacyDegreeField mPreTab = null;
    /// <summary>
    /// Stays null for the last level, which then shows an "above" text instead of a range.
    /// </summary>
    private IntimacyDegreeField mNextTab = null;
    
    public void SetInfo(int aiID)
    {
        mID = aiID;
    }
	void Start ()
    {
        mCurTab = Table<IntimacyDegreeField>.GetField(mID);
        //只有第二阶段以后的亲密度有“+”显示
        if (mID != 0)
        {
            mPreTab = Table<IntimacyDegreeField>.GetField(0);
        }
        //没有下一阶段，说明这是最后的亲密度了
        if (Table<IntimacyDegreeField>.IsHaveField(mID + 1))
        {
            mNextTab = Table<IntimacyDegreeField>.GetField(mID + 1);
        }

        RefreshUI();
	}

    void RefreshUI()
    {
        spriteIcon.spriteName = mCurTab.mstrImg;
        labelName.text = mCurTab.mstrName;
        //最高阶段亲密度
        if (mNextTab == null)
        {
            labelIntimacy.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.AboveString), mCurTab.miIntimacy);
        }
        else
        {
            // Example: this level at 100 and the next at 200 show "100~199".
            labelIntimacy.text = "" + mCurTab.miIntimacy + "~" + (mNextTab.miIntimacy - 1);
        }
        //第一阶段的亲密度没有与其他的比
        //根据相对第一阶段的值提高或不变，设置是否隐藏“+”显示
        if (mPreTab == null)
        {
            objPhysicalFlag.SetActive(false);
            labelPhysical.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.DotString), mCurTab.miPhysical);
            objMagicFlag.SetActive(false);
            labelMagic.text = "" + mCurTab.miMagicValue + "%";
        }
        else
        {
            // Bonuses are shown as the gain over level 0; for example, physical 50 against 30
            // shows "+" with 20, and magic 15 against 10 shows "+5%". No gain hides the flag and
            // shows "-".
            if (mCurTab.miPhysical > mPreTab.miPhysical)
            {
                labelPhysical.text = "+" + string.Format(StrDicField.GetStr(STRDIC_TYPE.DotString), (mCurTab.miPhysical - mPreTab.miPhysical));
            }
            else
            {
                objPhysicalFlag.SetActive(false);
                labelPhysical.text = "-";
            } 
            if (mCurTab.miMagicValue > mPreTab.miMagicValue)
            {
                labelMagic.text = "+" + (mCurTab.miMagicValue - mPreTab.miMagicValue) + "%";
            }
            else
            {
                objMagicFlag.SetActive(false);
                labelMagic.text = "-";
            }
        }
    }
    
  
}
