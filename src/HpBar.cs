/*
 * Drives a health slider. Init stores the max hp, and ModifyHpBar subtracts an amount as a
 * fraction of it, so negative amounts raise the bar and a max hp of 0 changes nothing. Init with a
 * current value applies the missing hp as damage: for example, 200 max and 150 current lowers a
 * full slider by 0.25.
 */
using UnityEngine;

public class HpBar : MonoBehaviour {

    public UISlider mSlider;
    private int mMaxHp = 0;

    public void Init(int maxHp)
    {
        mMaxHp = maxHp;
    }

    public void Init(int maxHp, int curHp)
    {
        Init(maxHp);

        int modifyValue = maxHp - curHp;

        ModifyHpBar(modifyValue);
    }

    public void ModifyHpBar(int amount)
    {
        if (mMaxHp > 0)
        {
            mSlider.sliderValue -= (float) amount / (float) mMaxHp;
        }
    }
}
