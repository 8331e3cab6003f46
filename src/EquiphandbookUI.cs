/*
 * Detail popup for one equipment entry; on Start it reads the entry ID that UIMgr holds for this
 * UI. InitShow fills the icon, name, level, slot name and gem tips. CreateChildUI then clones the
 * row template ten times down the page, following EquipGradeField.mEquipGradeMap through
 * successive upgrades. mnTabId is kept so the Goto button can look up the destination, then hide
 * this popup and the Stronger UI.
 */
using UnityEngine;
using System.Collections.Generic;







public class EquiphandbookUI : MonoBehaviour 
{
    public    UISprite        mSprite                                     = null;                 //图片
    public    UILabel         mNameLabel                                  = null;                 //名字
    public    UILabel         mLevelLabel                                 = null;                 //等级标签
    public    UILabel         mPointLabel                                 = null;                 //装备位置标签
    public    UILabel         mChipTipsLabel                              = null;                 //芯片提示
    public    UILabel         mLvUpTipsLalel                              = null;                 //升级提示
    public    UILabel         mTipsLabel                                  = null;                 //提示
    public    GameObject      mCloseBtn                                   = null;                 //关闭
    public    GameObject      mGotoBtn                                    = null;                 //前往
    public    GameObject      mChildUIObj                                 = null;                 //子节点

    /// <summary>
    /// Row i is placed at the template's y minus i times this value.
    /// </summary>
    public    float           mfHigh                                      = 0.0f;                 //子节点高度

    private   int mnTabId       = -1;                       //装备ID

    // Use this for initialization
	private void Start () 
    {
        UIEventListener.Get(mCloseBtn).onClick  = OnClickClose;
        UIEventListener.Get(mGotoBtn).onClick   = OnClickGoto;

        mnTabId = UIMgr.GetInstence().GetUIArg<int>(PathConfig.EquiphandbookUI, 0);
        InitShow(mnTabId);
	}

    private void OnClickClose(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.EquiphandbookUI);
    }

    private void OnClickGoto(GameObject obj)
    {
        EquipField field = Table<EquipField>.GetField(mnTabId);
        GoToDestination.Go(field.mGoToId);

        UIMgr.GetInstence().HideUI(PathConfig.EquiphandbookUI);
        UIMgr.GetInstence().HideUI(PathConfig.StrongerUIPath);
    }

    private void InitShow( int nTabID )
    {
        EquipField pTab                 = Table<EquipField>.GetField(nTabID);
        SpriteLoader spriteloader       = mSprite.gameObject.AddComponent<SpriteLoader>();
        spriteloader.atlasPath          = pTab.mEquipAltasName;
        spriteloader.spriteName         = pTab.mImageName;
        // The NGUI colour tag colours the whole name.
        mNameLabel.text                 = "[FFC400]" + pTab.mEquipName;
        mLevelLabel.text                = pTab.mUseLevel.ToString();
        // The slot name comes from adding a fixed offset to mEquipType, so each slot type maps to
        // its own STRDIC_TYPE entry.
        mPointLabel.text                = StrDicField.GetStr((STRDIC_TYPE)(pTab.mEquipType + 91));
        mChipTipsLabel.text             = GetGemTips(pTab.mEquipType);
        mTipsLabel.text                 = pTab.mOutPutTips;

        CreateChildUI(pTab);

        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }

    //取得宝石的tips
    private string GetGemTips(int nPoint)
    {
        Dictionary<int, GemInfoField> temDict = new Dictionary<int, GemInfoField>();
        foreach (GemInfoField rvalue in Table<GemInfoField>.GetElemAt())
        {
            foreach( var item in rvalue.mInlayPos )
            {
                if( item != nPoint )
                    continue;

                if (temDict.ContainsKey(rvalue.mGemType))
                    continue;

                temDict.Add(rvalue.mGemType, rvalue);
            }
        }

        string strtips = string.Empty;

        foreach (var item in temDict)
        {
            strtips += (item.Value.mGemTips + " ");
        }

        return strtips;
    }

    //创建子Ui
    private void CreateChildUI(EquipField pTab)
    {
        // Carried across iterations: row 0 shows the entry itself, and each later row shows the
        // next upgrade of the row before it.
        int nTabId = -1;

        for (int i = 0; i < 10; i++)
        {
            // With the template at y 0 and mfHigh 100, rows land at 0, -100 and so on down to
            // -900.
            float fPosY             = -mfHigh * i + mChildUIObj.transform.localPosition.y;
            GameObject temUI        = Instantiate(mChildUIObj) as GameObject;

            Transform  temTrans     = temUI.transform;
            Vector3 vs              = mChildUIObj.transform.localPosition;
            temTrans.parent         = mChildUIObj.transform.parent;
            temTrans.localPosition  = new Vector3(vs.x, fPosY, vs.z);
            temTrans.localScale     = new Vector3(1.0f, 1.0f, 1.0f);

            if (i == 0)
            {
                nTabId = pTab.mEquipID;
            }
            else
            {
                //存在下一级
                if (EquipGradeField.mEquipGradeMap.ContainsKey(nTabId))
                {
                    nTabId = EquipGradeField.mEquipGradeMap[nTabId];
                }
                else
                {
                    // -1 makes EquiphandbookChildUI.Init show its placeholder row.
                    nTabId = -1;//已经没有下一级了
                }
            }

            temUI.SetActive(true);

            temUI.GetComponent<EquiphandbookChildUI>().Init(nTabId);
        }
    }
}
