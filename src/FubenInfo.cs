/*
 * Info popup for one fuben: SetFubenID stores the ID and redraws, showing the normal or the elite
 * description labels by FubenMgr's elite check, then filling name, description and packed
 * money-award slots from the StageEnterField row. The exit button only deactivates the object, so
 * the stored ID stays until the next SetFubenID.
 */
using UnityEngine;

public class FubenInfo : MonoBehaviour
{
    public GameObject objExitBtn;
    public UILabel labelName;
    public UISprite[] objAwardEquip;
    public UISprite[] objAwardMoneyImg;

    public UILabel[] objAwardMoneyNum;

    public UILabel labelDes;            //副本简介
    public UILabel[] objNormals;         //普通关卡描述
    public UILabel[] objElites;          //精英关卡描述
    private int miFubenID = -1;
    void Awake()
    {
        UIEventListener.Get(objExitBtn).onClick += OnClkExit;
    }
    public void SetFubenID(int aiID)
    {
        miFubenID = aiID;
        RefreshUI();
    }

    void OnClkExit(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {


    }

    void RefreshUI()
    {
        bool isNorm = !FubenMgr.IsEliteFuben(miFubenID);

        for (int i = 0; i < objNormals.Length; i++)
        {
            objNormals[i].gameObject.SetActive(isNorm);
        }

        for (int i = 0; i < objElites.Length; i++)
        {
            objElites[i].gameObject.SetActive(!isNorm);
        }

        RefreshAward();
    }

    void RefreshAward()
    {
        StageEnterField enterData = Table<StageEnterField>.GetField(miFubenID);

        labelName.text = enterData.mstrFubenName;
        labelDes.text = enterData.mstrDes;

        // Equipment award slots are always hidden here; nothing in this class shows them.
        for (int i = 0; i < objAwardEquip.Length; i++)
        {
            objAwardEquip[i].gameObject.SetActive(false);
        }

        int nGetCount = 0;
        for (int i = 0; i < objAwardMoneyImg.Length; i++)
        {
            objAwardMoneyImg[i].gameObject.SetActive(false);
            objAwardMoneyNum[i].text = string.Empty;
        }
        nGetCount = 0;
        // Valid entries (type >= 0, amount > 0) fill slots from 0 in table order, so the number of
        // valid entries must not exceed the slot count.
        for (int i = 0; i < enterData.marrMoneyType.Length; ++i)
        {
            if (enterData.marrMoneyType[i] >= 0 && enterData.marrMoney[i] > 0)
            {
                string sAtlasName = CurrencyField.GetMoneyIconAssetPath(true, enterData.marrMoneyType[i]);
                string sSprite = CurrencyField.GetMoneyIconImgName(true, enterData.marrMoneyType[i]);
                
                objAwardMoneyImg[nGetCount].gameObject.SetActive(true);
                UIResHelper.SetSpriteImg(objAwardMoneyImg[nGetCount], sAtlasName, sSprite);
                objAwardMoneyNum[nGetCount].text = string.Empty + enterData.marrMoney[i];
                nGetCount++;
            }
            
        }
    }
}
