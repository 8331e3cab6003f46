/*
 * Shows a grid of equipment entries for one of five equipment slots, picked with five tab buttons.
 * Enabling the object wires the buttons and opens the weapon tab if no entries exist yet. A tab
 * click re-enables all five buttons, disables the clicked one, and calls ShowEquip. ShowEquip
 * destroys the previous entries, filters the EquipField table and clones one child per match, from
 * use level 60 down to 0. mListObj holds the spawned entries shared by ShowEquip, Clear and
 * OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;



public class EquipHelpUI : MonoBehaviour 
{
    /// <summary>
    /// Cell size, gap and items per row are used only as arguments to GameTool.UITabReposition in
    /// ShowEquip.
    /// </summary>
    public    Vector2   mWH         = new Vector2(148f, 177f);  //宽高
    public    Vector2   mWHDis      = new Vector2(5f, 5f);      //子节点间距离
    public    int       mRow        = 5;                        //一行显示几个
    
    public    Transform mTransform              = null;
    public    UIScrollBar mBar                  = null;
    /// <summary>
    /// Each clone is set active, so the template itself can stay inactive in the scene.
    /// </summary>
    public    GameObject mChildUI               = null;           //生成用的子节点模版
    
    public    GameObject mWeaponBtn             = null;            //武器
    public    GameObject mSkillBtn              = null;            //技能
    public    GameObject mEngineBtn             = null;            //引擎
    public    GameObject mShieldBtn             = null;           //护盾
    public    GameObject mTechnologyBtn         = null;         //科技

    /// <summary>
    /// Filled by ShowEquip and emptied by Clear; OnEnable uses its count to tell whether a tab is
    /// already showing.
    /// </summary>
    private List<GameObject> mListObj = new List<GameObject>();

	private void OnEnable()
    {
        UIEventListener.Get(mWeaponBtn).onClick       = (go) => { OnClickWeaponBtn(mWeaponBtn); };
        UIEventListener.Get(mSkillBtn).onClick        = (go) => { OnClickSkillBtn(mSkillBtn); };
        UIEventListener.Get(mEngineBtn).onClick       = (go) => { OnClickEngineBtn(mEngineBtn); };
        UIEventListener.Get(mShieldBtn).onClick       = (go) => { OnClickShieldBtn(mShieldBtn); };
        UIEventListener.Get(mTechnologyBtn).onClick   = (go) => { OnClickTechnologyBtn(mTechnologyBtn); };

        // A re-enable keeps the last tab's entries. Only when there are none, on first enable or
        // when the last tab matched nothing, does it fall back to weapons.
        if (mListObj.Count <= 0)
        {
            OnClickWeaponBtn(mWeaponBtn);
        }
    }

    private void OnClickWeaponBtn(GameObject obj)
    {
        ClearBtn();
        // The disabled button marks the current tab, and ClearBtn has just re-enabled the other
        // four.
        obj.GetComponent<UIImageButton>().Enable(false);
        ShowEquip(EquipPoint.Weapon);
    }

    private void OnClickSkillBtn(GameObject obj)
    {
        ClearBtn();
        obj.GetComponent<UIImageButton>().Enable(false);
        ShowEquip(EquipPoint.Skill);
    }

    private void OnClickEngineBtn(GameObject obj)
    {
        ClearBtn();
        obj.GetComponent<UIImageButton>().Enable(false);
        ShowEquip(EquipPoint.Engine);
    }

    private void OnClickShieldBtn(GameObject obj)
    {
        ClearBtn();
        obj.GetComponent<UIImageButton>().Enable(false);
        ShowEquip(EquipPoint.Shield);
    }

    private void OnClickTechnologyBtn(GameObject obj)
    {
        ClearBtn();
        obj.GetComponent<UIImageButton>().Enable(false);
        ShowEquip(EquipPoint.Technology);
    }

    private void Clear()
    {
        foreach (var item in mListObj)
        {
            Destroy(item);
        }
        mListObj.Clear();
    }

    private void ClearBtn()
    {
        mWeaponBtn.GetComponent<UIImageButton>().Enable(true);
        mSkillBtn.GetComponent<UIImageButton>().Enable(true);
        mEngineBtn.GetComponent<UIImageButton>().Enable(true);
        mShieldBtn.GetComponent<UIImageButton>().Enable(true);
        mTechnologyBtn.GetComponent<UIImageButton>().Enable(true);
    }

    private void ShowEquip(EquipPoint point)
    {
        Clear();
        // Maps use level to the equipment IDs at that level; IDs within a level keep table order.
        Dictionary<int, List<int>> ListInfo = new Dictionary<int, List<int>>();

        foreach (EquipField field in Table<EquipField>.GetElemAt())
        {
            // An entry passes only if it is flagged for the handbook, its mEquipType equals the
            // slot and its colour is orange.
            if (field.mIsEquiphandbook != 1)
                continue;

            if (field.mEquipType != (int)point)
                continue;

            if (field.mColorType != EquipColorLevel.Orange)
                continue;

            if (ListInfo.ContainsKey(field.mUseLevel))
            {
                ListInfo[field.mUseLevel].Add(field.mEquipID);
            }
            else
            {
                List<int> temList = new List<int>();
                temList.Add(field.mEquipID);
                ListInfo.Add(field.mUseLevel, temList);
            }
        }

        // Higher levels are listed first: IDs at level 50 come before those at 30. Entries whose
        // use level is above 60 or below 0 are never shown.
        for( int i = 60; i >= 0; --i )
        {
            if( ListInfo.ContainsKey(i) == false )
                continue;

            foreach (var Evalue in ListInfo[i])
            {
                GameObject equipInfo    = Instantiate(mChildUI) as GameObject;
                Transform  equipTrans   = equipInfo.transform;
                // Re-parenting followed by zero position and unit scale puts each clone directly
                // under mTransform before UITabReposition lays them out.
                equipTrans.parent = mTransform;
                equipTrans.localPosition = Vector3.zero;
                equipTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                equipInfo.SetActive(true);
                equipInfo.GetComponent<EquipHelpChildUI>().Init(Table<EquipField>.GetField(Evalue));
                mListObj.Add(equipInfo);
            }
        }

        mBar.scrollValue = 0.0f;
        GameTool.UITabReposition(mListObj, mWH, mWHDis, mRow);
        // Only the first ShowEquip adds the PanelLoader and marks StrongerMainUI as not loaded;
        // LoadCallBack, set as onCallback, marks it loaded. Later tab switches skip this block.
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
            this.gameObject.GetComponent<PanelLoader>().onCallback = LoadCallBack;
            UIMgr.GetInstence().GetUIObject(PathConfig.StrongerUIPath).GetComponent<StrongerMainUI>().SetLoadSucc(false);
        }
    }

    private void LoadCallBack()
    {
        UIMgr.GetInstence().GetUIObject(PathConfig.StrongerUIPath).GetComponent<StrongerMainUI>().SetLoadSucc(true);
    }
}
