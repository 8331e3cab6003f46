/*
 * Fills one row of the upgrade chain that EquiphandbookUI lists. The row shows either a
 * placeholder for a missing tier or the equipment's icon, grade text and up to three stat lines.
 * Init always runs Clear first, so no stale text remains. Stats are tried in a fixed order:
 * attack, miss, hit, defence, shield, speed, crit, crit damage, vampire. Each stat with a positive
 * base or fluctuation maximum takes the next free slot, which indexes both mBaseProList and
 * mTrendsProList.
 */
using UnityEngine;
using System.Collections.Generic;



public class EquiphandbookChildUI : MonoBehaviour 
{
    public    UISprite        mSprite                                 = null;             //图片
    public    UILabel         mLvLabel                                = null;             //等级
    public    UILabel         mBaseLabel                              = null;             //基础属性
    public    UILabel         mTrendsLabel                            = null;             //强化属性
    /// <summary>
    /// Shown only when Init gets a negative ID; mNullSpriteObjEx below is shown only after a real
    /// entry has been filled.
    /// </summary>
    public    GameObject      mNullSpriteObj                          = null;             //为空的时候只显示该物体

    public    GameObject      mNullSpriteObjEx                        = null;             //为空的时候只显示该物体
    /// <summary>
    /// Init writes slots 0 to 2, so this list and mTrendsProList need at least three labels.
    /// </summary>
    public    List<UILabel>   mBaseProList         = new List<UILabel>(); //基础属性
    public    List<UILabel>   mTrendsProList       = new List<UILabel>(); //强化属性

    //清除
    private void Clear()
    {
        // Hides both stat labels and both placeholder objects and blanks every text; Init turns on
        // only what the current entry needs.
        mBaseLabel.gameObject.SetActive(false);
        mTrendsLabel.gameObject.SetActive(false);
        mLvLabel.text = string.Empty;

        foreach (UILabel temLabel in mBaseProList)
        {
            temLabel.text = string.Empty;
        }

        foreach (UILabel temLabel in mTrendsProList)
        {
            temLabel.text = string.Empty;
        }
        mNullSpriteObj.SetActive(false);
        mNullSpriteObjEx.SetActive(false);
    }

    //设置显示
    public void Init(int nTabId)
    {
        Clear();

        //没有值显示设计图
        if (nTabId < 0)
        {
            // EquiphandbookUI passes -1 once the upgrade chain has ended. The row then shows only
            // this placeholder and the stat labels stay hidden.
            mNullSpriteObj.SetActive(true);
            return;
        }

        EquipField tableElement             = Table<EquipField>.GetField(nTabId);
        // Init adds a new SpriteLoader component each time it fills a real entry; that component
        // loads the atlas and sprite set here.
        SpriteLoader temSpriteLoader        = mSprite.gameObject.AddComponent<SpriteLoader>();
        temSpriteLoader.atlasPath           = tableElement.mEquipAltasName;
        temSpriteLoader.spriteName          = tableElement.mImageName;
        mLvLabel.text                       = tableElement.mEquipGradeLv;

        //基础属性
        string strBase                      = StrDicField.GetStr(STRDIC_TYPE.AllMember);
        int nbase_pro_num                   = 0;
        // Caps the stats shown at three; later stats in the order are dropped even when positive.
        // An item with attack, defence, shield and speed shows only the first three.
        int nbase_pro_maxnum                = 3;

        //攻击
        int attack      = tableElement.mAttack;
        // A stat with base 0 but fluctuation 20 still shows, as "0 - 20".
        if (attack > 0 || tableElement.mAttackFluctuate.mMaxValue > 0)             
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strAttack        = strBase + StrDicField.GetStr(STRDIC_TYPE.Attack);
                mBaseProList[nbase_pro_num].text = strAttack;
                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + attack;

                // The trends label gets only the stat name; the numeric range goes into the base
                // label.
                mTrendsProList[nbase_pro_num].text = strAttack;
                int attack_fluctuate            = tableElement.mAttackFluctuate.mMaxValue;
                // The range runs from base to base plus the fluctuation maximum: attack 100 with
                // fluctuation 25 gives "100 - 125".
                mBaseProList[nbase_pro_num].text = strAttack + ": " + attack + " - " + (attack + attack_fluctuate);
                nbase_pro_num++;
            }
        }

        //闪避
        int miss        = tableElement.mMiss;
        if (miss > 0 || tableElement.mMissFluctuate.mMaxValue > 0)
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strMiss = strBase + StrDicField.GetStr(STRDIC_TYPE.Miss);
                mBaseProList[nbase_pro_num].text = strMiss;
                // Miss is divided by 10 and rounded up, and so is its fluctuation. For example,
                // miss 125 with fluctuation 40 gives 13 and 4, shown as "13% - 17%".
                int miss_num = Mathf.CeilToInt(miss / 10f);
                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + miss_num.ToString() + "%";

                mTrendsProList[nbase_pro_num].text = strMiss;
                int miss_fluctuate_num = Mathf.CeilToInt(tableElement.mMissFluctuate.mMaxValue / 10f);
                mBaseProList[nbase_pro_num].text = strMiss + ": " + miss_num + "% - " + (miss_num + miss_fluctuate_num).ToString() + "%";
                nbase_pro_num++;
            }
        }

        //命中
        int shoot       = tableElement.mShoot;
        if (shoot > 0 || tableElement.mShootFluctuate.mMaxValue > 0)
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strHit = strBase + StrDicField.GetStr(STRDIC_TYPE.Hit);
                mBaseProList[nbase_pro_num].text = strHit;
                // Hit uses the same divide-by-ten, round-up scaling as miss.
                int shoot_num = Mathf.CeilToInt(shoot / 10f);
                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + shoot_num.ToString() + "%";

                mTrendsProList[nbase_pro_num].text = strHit;
                int shoot_fluctuate_num = Mathf.CeilToInt(tableElement.mShootFluctuate.mMaxValue / 10f);
                mBaseProList[nbase_pro_num].text = strHit + ": " + shoot_num + "% - " + (shoot_num + shoot_fluctuate_num).ToString() + "%";
                nbase_pro_num++;
            }
        }

        //防御
        int defence     = tableElement.mDefence;
        if( defence > 0 || tableElement.mDefenceFluctuate.mMaxValue > 0 )
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strDefence = strBase + StrDicField.GetStr(STRDIC_TYPE.Defence);
                mBaseProList[nbase_pro_num].text = strDefence;
                // Defence, shield and speed are shown as raw numbers with no percent sign.
                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + defence.ToString();

                mTrendsProList[nbase_pro_num].text = strDefence;
                int defence_fluctuate = tableElement.mDefenceFluctuate.mMaxValue;
                mBaseProList[nbase_pro_num].text = strDefence + ": " + defence + " - " + (defence + defence_fluctuate).ToString();
                nbase_pro_num++;
            }
        }
               
        //盾牌
        int shield      = tableElement.mShield;
        if( shield > 0 || tableElement.mShieldFluctuate.mMaxValue > 0 )
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strShield = strBase + StrDicField.GetStr(STRDIC_TYPE.Shield);
                mBaseProList[nbase_pro_num].text = strShield;
                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + shield.ToString();

                mTrendsProList[nbase_pro_num].text = strShield;
                int shield_fluctuate = tableElement.mShieldFluctuate.mMaxValue;
                mBaseProList[nbase_pro_num].text = strShield + ": " + shield + " - " + (shield + shield_fluctuate).ToString();
                nbase_pro_num++;
            }
        }
                       
        //速度
        int speed       = tableElement.mSpeed;
        if( speed > 0 || tableElement.mSpeedFluctuate.mMaxValue > 0 )
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strSpeed = strBase + StrDicField.GetStr(STRDIC_TYPE.Speed);
                mBaseProList[nbase_pro_num].text = strSpeed;
                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + speed.ToString();

                mTrendsProList[nbase_pro_num].text = strSpeed;
                int speed_fluctuate = tableElement.mSpeedFluctuate.mMaxValue;
                mBaseProList[nbase_pro_num].text = strSpeed + ": " + speed + " - " + (speed + speed_fluctuate).ToString();
                nbase_pro_num++;
            }
        }
                       
        //暴击
        int crit        = tableElement.mCrit;
        if( crit > 0 || tableElement.mCritFluctuate.mMaxValue > 0  )
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strCrit = strBase + StrDicField.GetStr(STRDIC_TYPE.Critical);
                mBaseProList[nbase_pro_num].text = strCrit;
                // Crit, crit damage and vampire get a percent sign but, unlike miss and hit, are
                // not divided by 10.
                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + crit.ToString() + "%";

                mTrendsProList[nbase_pro_num].text = strCrit;
                int crit_fluctuate = tableElement.mCritFluctuate.mMaxValue;
                mBaseProList[nbase_pro_num].text = strCrit + ": " + crit + "% - " + (crit + crit_fluctuate).ToString() + "%";
                nbase_pro_num++;
            }
        }
                       
        //暴击伤害
        int crit_damage     = tableElement.mCritDamage;
        if( crit_damage > 0 || tableElement.mCritDamageFluctuate.mMaxValue > 0 )
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strCritDamage = strBase + StrDicField.GetStr(STRDIC_TYPE.CritDamage);
                mBaseProList[nbase_pro_num].text = strCritDamage;

                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + crit_damage.ToString() + "%";
                mTrendsProList[nbase_pro_num].text = strCritDamage;
                int crit_damage_fluctuate = tableElement.mCritDamageFluctuate.mMaxValue;
                mBaseProList[nbase_pro_num].text = strCritDamage + ": " + crit_damage + "% - " + (crit_damage + crit_damage_fluctuate).ToString() + "%";
                nbase_pro_num++;
            }
        }
                        
        //吸血
        int vampire     = tableElement.mVampire;
        if( vampire > 0 || tableElement.mVampireFluctuate.mMaxValue > 0 )
        {
            if (nbase_pro_num < nbase_pro_maxnum)
            {
                string strVampire = strBase + StrDicField.GetStr(STRDIC_TYPE.Vampire);
                mBaseProList[nbase_pro_num].text = strVampire;

                mBaseProList[nbase_pro_num].text = mBaseProList[nbase_pro_num].text + ": " + vampire.ToString() + "%";
                mTrendsProList[nbase_pro_num].text = strVampire;
                int vampire_fluctuate = tableElement.mVampireFluctuate.mMaxValue;
                mBaseProList[nbase_pro_num].text = strVampire + ": " + vampire + "% - " + (vampire + vampire_fluctuate).ToString() + "%";
                nbase_pro_num++;
            }
        }
       
        // Reached only for a real entry; both stat labels and the secondary object become visible.
        mBaseLabel.gameObject.SetActive(true);
        mTrendsLabel.gameObject.SetActive(true);
        mNullSpriteObjEx.SetActive(true);
    }
}
