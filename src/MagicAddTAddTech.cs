/*
 * Shows one magic-add tech as a clickable row: its icon, a level badge and a label pair for each
 * non-zero stat. A click reports the row's id back through a callback. SetInfo stores the id,
 * callback and filter flag, and always resets the row to unselected. RefreshUI takes the level
 * from the id's last two digits, reads the table row and fills the labels through SetAttrInfo. The
 * owning panel moves the highlight with SetSel.
 */
using UnityEngine;

public class MagicAddTAddTech : MonoBehaviour
{
    /// <summary>
    /// Receives the same full row id that was given to SetInfo, level digits included.
    /// </summary>
    public delegate void CallBackFun(int aiTechId);

    public UISprite spriteIcon;

    public UILabel labellv;

    public GameObject objImg;

    /// <summary>
    /// Used in pairs with labelAttrValue by index, so the value array must be at least as long as
    /// this one.
    /// </summary>
    public UILabel[] labelAttrName;

    public UILabel[] labelAttrValue;

    public GameObject objBgSel;

    public GameObject objBgNoSel;

    private int miTechId;

    private MagicAddTAddTech.CallBackFun mFun;

    private bool mbFilterStr;

    /// <summary>
    /// The id here is the full row id, whose last two digits are the level; when abFilterStr is
    /// true the fleet prefix (AllMember) of each stat name is dropped.
    /// </summary>
    public void SetInfo(int aiTechId, MagicAddTAddTech.CallBackFun fun, bool abFilterStr)
    {
        this.miTechId = aiTechId;
        this.mFun = fun;
        this.mbFilterStr = abFilterStr;
        // An inactive row skips the redraw here; OnEnable redraws it once it is shown, so SetInfo
        // may safely be called before SetActive(true).
        if (base.gameObject.activeSelf)
        {
            this.RefreshUI();
        }
        this.SetSel(false);
    }

    public void SetInfo(int aiTechId, MagicAddTAddTech.CallBackFun fun)
    {
        this.SetInfo(aiTechId, fun, false);
    }

    public void SetSel(bool abSel)
    {
        // Either background may be left unassigned in the prefab; the null checks let a row work
        // with one of them or with neither.
        if (this.objBgSel != null)
        {
            this.objBgSel.SetActive(abSel);
        }
        if (this.objBgNoSel != null)
        {
            this.objBgNoSel.SetActive(!abSel);
        }
    }

    public void OnClick()
    {
        // mFun is not null-checked, so SetInfo must have run before the row can receive a click.
        this.mFun(this.miTechId);
    }

    private void OnEnable()
    {
        this.RefreshUI();
    }

    private void RefreshUI()
    {
        // For example, id 1203 gives level 3 and shows the badge; an id ending in 00 gives level 0
        // and hides both the label and objImg.
        int techLv = this.miTechId % 100;
        if (techLv > 0)
        {
            this.labellv.text = string.Empty + techLv;
            this.labellv.gameObject.SetActive(true);
            this.objImg.SetActive(true);
        }
        else
        {
            this.labellv.gameObject.SetActive(false);
            this.objImg.SetActive(false);
        }
        // The table is keyed by the full id, so every level has its own row, icon and stat values.
        MagicAddField field = Table<MagicAddField>.GetField(this.miTechId);
        UIResHelper.SetSpriteImg(this.spriteIcon, field.mstrImgSet, field.mstrImg);
        this.ClearTechAttrInfo();
        // idx is the next free label row and only advances for non-zero stats; attrIdx is the stat
        // kind and always advances, so each stat keeps its fixed name and colour however many are
        // skipped.
        int idx = 0;
        int attrIdx = 0;
        if (field.miHit != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miHit);
        }
        attrIdx++;
        if (field.miMiss != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miMiss);
        }
        attrIdx++;
        if (field.miAttack != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miAttack);
        }
        attrIdx++;
        if (field.miDefence != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miDefence);
        }
        attrIdx++;
        if (field.miMaxHp != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miMaxHp);
        }
        attrIdx++;
        if (field.miSpeed != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miSpeed);
        }
        attrIdx++;
    }

    private void ClearTechAttrInfo()
    {
        for (int i = 0; i < this.labelAttrName.Length; i++)
        {
            this.labelAttrName[i].text = string.Empty;
            this.labelAttrValue[i].text = string.Empty;
        }
    }

    private void SetTechAttrInfo(int idx, int attridx, int attrvalue)
    {
        this.SetAttrInfo(this.labelAttrName, this.labelAttrValue, idx, attridx, attrvalue);
    }

    private void SetAttrInfo(UILabel[] nameLabelArr, UILabel[] valueLabelArr, int idx, int attrIdx, int nvalue)
    {
        string attrName = string.Empty;
        string unit = string.Empty;
        float value = (float)nvalue * 1f;
        STRDIC_TYPE stringtype = STRDIC_TYPE.CommonLimitTime;
        BasePropertyType propertytype = BasePropertyType.ePROYERTY_INVALID;
        // attrIdx picks the name string, colour and unit. Cases 0 to 4 take consecutive
        // STRDIC_TYPE entries counted from Hit, so those entries must stay adjacent and in this
        // order. Any index outside 0 to 8 keeps CommonLimitTime and the invalid property type.
        switch (attrIdx)
        {
            case 0:
                // Hit and miss are stored at ten times the shown percentage and rounded up. For
                // example, 25 becomes 2.5 and then 3%, and -25 becomes -2.5 and then -2%.
                value = (float)Mathf.CeilToInt(value / 10f);
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_HIT;
                unit = "%";
                break;
            case 1:
                value = (float)Mathf.CeilToInt(value / 10f);
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_MISS;
                unit = "%";
                break;
            case 2:
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_ATTACK;
                break;
            case 3:
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_DEFENCE;
                break;
            case 4:
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_MAX_HP;
                break;
            case 5:
                stringtype = STRDIC_TYPE.SailingSpeed;
                propertytype = BasePropertyType.ePROYERTY_SPEED;
                break;
            case 6:
                stringtype = STRDIC_TYPE.Critical;
                propertytype = BasePropertyType.ePROYERTY_CRITICAL;
                unit = "%";
                break;
            case 7:
                stringtype = STRDIC_TYPE.CritDamage;
                propertytype = BasePropertyType.ePROYERTY_CRITDAMAGE;
                unit = "%";
                break;
            case 8:
                stringtype = STRDIC_TYPE.Vampire;
                propertytype = BasePropertyType.ePROYERTY_VAMPIRE;
                unit = "%";
                break;
        }
        // A "+" follows a positive value only; a negative value shows its own minus sign in the
        // value label.
        attrName = StrDicField.GetStr(STRDIC_TYPE.AllMember) + StrDicField.GetStr(stringtype);
        if (value > 0f)
        {
            attrName += "+";
        }
        else
        {
            if (value < 0f)
            {
                attrName += string.Empty;
            }
        }
        // Stats beyond the label count are dropped without error, so at most labelAttrName.Length
        // lines appear.
        if (idx >= nameLabelArr.Length)
        {
            return;
        }
        if (this.mbFilterStr)
        {
            // Cutting by the prefix's length is sound because attrName was built starting with
            // that same prefix a few lines above.
            attrName = attrName.Substring(StrDicField.GetStr(STRDIC_TYPE.AllMember).Length);
        }
        nameLabelArr[idx].text = attrName;
        valueLabelArr[idx].text = string.Empty + value + unit;
        // Name and value share the colour chosen for the property type.
        nameLabelArr[idx].color = PlayerInterface.GetAttrColorByID(propertytype);
        valueLabelArr[idx].color = PlayerInterface.GetAttrColorByID(propertytype);
    }
}
