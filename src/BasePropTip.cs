/*
 * Builds the multi-line base-stat tooltip for one piece of equipment and sizes its background to
 * fit. Show reads the equipment's table row and adds a potential-grade line from the saved
 * archive, looked up in the package or on the ship. It then adds one line per stat that has a base
 * value or a fluctuation chance, each formatted through GetDesc. A line counter drives
 * SetBackGroundSize, which stretches the background sprite's Y scale. Hide only deactivates the
 * object, and Show reactivates it after the text is set.
 */
using UnityEngine;

public class BasePropTip : MonoBehaviour
{
    public UILabel basePropDesc;
    public UISprite backGround;

    /// <summary>
    /// Height padding added once to the background, in the same units as the Y scale set by
    /// SetBackGroundSize.
    /// </summary>
    public float BoarderWidth = 3.0f;
    /// <summary>
    /// Height added for each counted row.
    /// </summary>
    public float LabelHeight = 24.0f;

    /// <summary>
    /// Fills the tooltip only when equipID is positive; for zero or negative IDs nothing changes
    /// and the object is not activated. isPackage picks whether uEquipGUID is looked up among bag
    /// items or among ship-mounted items.
    /// </summary>
    public void Show(int equipID,long uEquipGUID,bool isPackage)
    {

        EquipField equipField = Table<EquipField>.GetField(equipID);

        if (equipID > 0)
        {
            // Row counter that starts at 1 and grows by one per line appended; it is passed to
            // SetBackGroundSize.
            int col = 1;
            string desc = string.Empty;

            EquipArchive equipData = null;

            if( isPackage )
                equipData = ItemOperate.GetEquipArchiveByGUID(uEquipGUID);
            else
                equipData = ItemOperate.GetShipEquipArchiveByGUID(uEquipGUID);

            // With no archive for this GUID, the grade line comes from the table alone: arena
            // equipment shows grade "S", and other equipment uses a separate string with no grade
            // letter.
            if (equipData == null)
            {
                if (equipField.mIsArenaequip == 1)
                {
                    string format = StrDicField.GetStr(STRDIC_TYPE.EquipPotentialValue);
                    desc += string.Format(format, "S");
                    desc += "\n";
                    col++;
                }
                else
                {
                    desc += StrDicField.GetStr(STRDIC_TYPE.EquipPotentialValueEx);
                    desc += "\n";
                    col++;
                }
            }
            else
            {
                // With an archive, the grade letter comes from the level-up capacity value mapped
                // through GetEquipCapableAtlas; the icon and name outputs are not used here.
                int capable = ItemOperate.GetEquipLvUpCapable(equipData);
                string tipIndex = string.Empty;
                string tipName = string.Empty;
                string letter = string.Empty;
                ItemOperate.GetEquipCapableAtlas(capable, out tipIndex, out tipName, out letter);

                string format = StrDicField.GetStr(STRDIC_TYPE.EquipPotentialValue);
                desc += string.Format(format, letter);
                desc += "\n";
                col++;

            }


            // A stat row appears when either its base value or its fluctuation probability is
            // positive. The range runs from the base to the base plus the fluctuation maximum, so
            // attack 50 with a maximum fluctuation of 20 shows 50 to 70.
            if (equipField.mAttackFluctuate.mProbability > 0 || equipField.mAttack > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_ATTACK, equipField.mAttack, (equipField.mAttack + equipField.mAttackFluctuate.mMaxValue));
                desc += "\n";
                col++;
            }


            if (equipField.mMissFluctuate.mProbability > 0 || equipField.mMiss > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_MISS, equipField.mMiss, equipField.mMiss + equipField.mMissFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            if (equipField.mShootFluctuate.mProbability > 0 || equipField.mShoot > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_HIT, equipField.mShoot, equipField.mShoot + equipField.mShootFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            if (equipField.mDefenceFluctuate.mProbability > 0 || equipField.mDefence > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_DEFENCE, equipField.mDefence, equipField.mDefence + equipField.mDefenceFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            if (equipField.mShieldFluctuate.mProbability > 0 || equipField.mShield > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_MAX_HP, equipField.mShield, equipField.mShield + equipField.mShieldFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            if (equipField.mSpeedFluctuate.mProbability > 0 || equipField.mSpeed > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_SPEED, equipField.mSpeed, equipField.mSpeed + equipField.mSpeedFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            if (equipField.mCritFluctuate.mProbability > 0 || equipField.mCrit > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_CRITICAL, equipField.mCrit, equipField.mCrit + equipField.mCritFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            if (equipField.mCritDamageFluctuate.mProbability > 0 || equipField.mCritDamage > 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_CRITDAMAGE, equipField.mCritDamage, equipField.mCritDamage + equipField.mCritDamageFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            if (equipField.mVampireFluctuate.mProbability > 0 || equipField.mVampire> 0)
            {
                desc += GetDesc(BasePropertyType.ePROYERTY_VAMPIRE, equipField.mVampire, equipField.mVampire + equipField.mVampireFluctuate.mMaxValue);
                desc += "\n";
                col++;
            }

            // Example: a grade line plus two stat rows leave col at 4, so with the default sizes
            // the background height becomes 3 + 24 × 4 = 99.
            basePropDesc.text = desc;
            SetBackGroundSize(col);

            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Formats one stat row. The first format argument is the shared prefix string plus the
    /// attribute name, and the next two are the min and max values.
    /// </summary>
    string GetDesc(BasePropertyType propType,int minValue, int maxValue)
    {
        int min = minValue;
        int max = maxValue;

        // Miss and hit values are divided by 10 and rounded up for display, so a range of 25 to 40
        // shows as 3 to 4.
        if (propType == BasePropertyType.ePROYERTY_MISS || propType == BasePropertyType.ePROYERTY_HIT)
        {
            min = Mathf.CeilToInt(minValue / 10f);
            max = Mathf.CeilToInt(maxValue / 10f);
        }

        string format = string.Empty;

        // Hit, miss, crit, crit damage and vampire rows use the alternate format string; attack,
        // defence, max HP and speed use the plain one.
        if (propType == BasePropertyType.ePROYERTY_HIT 
            || propType == BasePropertyType.ePROYERTY_MISS
            || propType == BasePropertyType.ePROYERTY_CRITICAL
            || propType == BasePropertyType.ePROYERTY_CRITDAMAGE
            || propType == BasePropertyType.ePROYERTY_VAMPIRE)
        {
            format = StrDicField.GetStr(STRDIC_TYPE.BasePropTipEx);
        }
        else
        {
            format = StrDicField.GetStr(STRDIC_TYPE.BasePropTip);
        }

        format = string.Format(format, StrDicField.GetStr(STRDIC_TYPE.AllMember) + PlayerInterface.GetAttrNameByID(propType), min.ToString(), max.ToString());
        return format;
    }

    /// <summary>
    /// Only the Y scale of the background transform changes; X and Z keep their current values.
    /// </summary>
    void SetBackGroundSize(int col)
    {
        Vector3 locaclScale = backGround.transform.localScale;
        locaclScale.y = BoarderWidth + LabelHeight * col;
        backGround.transform.localScale = locaclScale;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
