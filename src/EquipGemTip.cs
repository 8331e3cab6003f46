/*
 * Fills a tooltip with the gem sockets of one equipment entry, showing each socket's gem icon and
 * first attribute, or a placeholder for an empty socket. Show reads the socket count from the
 * EquipField table and fills that many slot widgets, then hides the rest. It lays out the slots
 * for one to three sockets and stretches the background to fit. Hide only deactivates the object.
 */
using UnityEngine;

public class EquipGemTip : MonoBehaviour {

    public UISprite[] GemSprite;
    public UILabel[] AttrName;
    public UILabel[] AttrValue;
    public GameObject[] GemHole;
    public GameObject[] GemLvobj;
    public UILabel[] LvText;
    public GameObject BackGround;
    public Vector3 OnePos = Vector3.one;
    public Vector3[] TwoPos;
    public Vector3[] ThreePos;
    public int upSpacing = 10;
    public int nHight = 100;
    public int downSpacing = 10;

    public void Show(uint uEquipTabID,uint[] uGemID, UISprite[] sprite)
    {
        // For a uint this check only rejects 0.
        if (uEquipTabID <= 0)
            return;

        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);

        EquipField cEquipField = Table<EquipField>.GetField(uEquipTabID);

        int i = 0;
        // GemHole, GemSprite, AttrName, AttrValue, GemLvobj, LvText, sprite and uGemID must each
        // hold at least mHoleNum entries.
        for (i = 0; i < cEquipField.mHoleNum; ++i)
        {
            GemHole[i].SetActive(true);
            GemSprite[i].atlas = sprite[i].atlas;
            GemSprite[i].spriteName = sprite[i].spriteName;
            //没有镶嵌，显示默认
            if (uGemID[i] <= 0)
            {
                this.AttrName[i].color = Color.white;
                this.AttrValue[i].color = Color.white;
                this.AttrName[i].text = StrDicField.GetStr(STRDIC_TYPE.EquipNotHaveGem);
                this.AttrValue[i].text = string.Empty;
                this.GemLvobj[i].SetActive(false);
            }
            else
            {
                GemInfoField field = Table<GemInfoField>.GetField(uGemID[i]);
                // Only the first attribute in the gem's list is shown.
                ItemOperate.SetGemAttrInfo(this.AttrName[i], this.AttrValue[i], (BasePropertyType)field.mAttrList[0].mAttrID, field.mAttrList[0].mValue);

                this.GemLvobj[i].SetActive(true);
                this.LvText[i].text = string.Empty + field.mLevel;
            }
        }

        // Starts at the socket count left by the fill loop, so only unused slots are hidden.
        for (int j = i; j < this.GemHole.Length; ++j)
        {
            this.GemHole[j].SetActive(false);
        }

        // Any other socket count keeps whatever positions the slots already had.
        if(cEquipField.mHoleNum == 1)
        {
            for (i = 0; i < cEquipField.mHoleNum; ++i)
            {
                GemHole[i].transform.localPosition = new Vector3(this.OnePos.x, this.OnePos.y,this.OnePos.z);
            }
        }
        else if (cEquipField.mHoleNum == 2)
        {
            for (i = 0; i < cEquipField.mHoleNum; ++i)
            {
                GemHole[i].transform.localPosition = new Vector3(this.TwoPos[i].x, this.TwoPos[i].y, this.TwoPos[i].z);
            }
        }
        else if (cEquipField.mHoleNum == 3)
        {
            for (i = 0; i < cEquipField.mHoleNum; ++i)
            {
                GemHole[i].transform.localPosition = new Vector3(this.ThreePos[i].x, this.ThreePos[i].y, this.ThreePos[i].z);
            }
        }

        Vector3 scale = BackGround.transform.localScale;
        // With the defaults, two sockets give a height of 10 + 100×2 + 10 = 220.
        float y = upSpacing + nHight * cEquipField.mHoleNum + downSpacing;
        BackGround.transform.localScale = new Vector3(scale.x, y, scale.z);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
