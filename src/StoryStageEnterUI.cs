/*
 * Builds the stage-entry grid for one deployment. Start reads the deployment ID from the UI
 * manager and clones panelTemplate once for each matching StageEnterField row. The clones are laid
 * out in a UITable, two per column. Each clone's StoryStageEnterUI_Template gets its stage ID and
 * the deployment ID; the exit button hides this UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryStageEnterUI : MonoBehaviour {

    public GameObject btnExit;

    public GameObject btnTabNormal;
    public GameObject btnTabHard;

    public GameObject panelFarther;
    public GameObject panelTemplate;

    //每行个数
    private const int miMaxRow = 2;

    private UITable mUITable;

    private int miDeployID = -1;

    //动态添加的Object
    private List<GameObject> mDymObjlist = new List<GameObject>();

    private void Awake() {
        //关闭难度的切换Tab
        btnTabHard.SetActive(false);
        btnTabNormal.SetActive(false);
        mUITable = panelFarther.GetComponent<UITable>();
        UIEventListener.Get(btnExit).onClick = OnClkBtnExit;
    }

    void Start() {
        miDeployID =(int) UIMgr.GetInstence().GetUIArg<uint>(PathConfig.StoryStageEnterUI, 0);
        RefreshUI();

        UIResHelper.LoadSpriteRes(gameObject);
        
    }

    void RefreshUI() {
        ClearDymObj();
        bool bIsMatch = false;
        List<int> listOpen = new List<int>();
        // Matching rows are taken as one contiguous run: the loop stops at the first non-matching
        // row after a match.
        foreach (StageEnterField fld in Table<StageEnterField>.GetElemAt()) {
            if (fld.miDeployID == miDeployID) {
                if (!bIsMatch) {
                    bIsMatch = true;
                }
                GameObject obj =NGUITools.AddChild(panelFarther, panelTemplate);
                obj.SetActive(true);
                obj.transform.localPosition = panelTemplate.transform.localPosition;

                mDymObjlist.Add(obj);

                listOpen.Add(fld.ID);
            }
            else if (bIsMatch) {
                break;
            }
        }

        // The column count is the number of entries divided by 2, rounded up, so 5 entries give 3
        // columns.
        mUITable.columns = (int)System.Math.Ceiling(mDymObjlist.Count * 1.0 / miMaxRow);

        for (int i = 0; i < listOpen.Count; i++) {
            // Maps entry i to a clone so that consecutive entries alternate between the first and
            // second column-count-sized block of the list. With 3 columns, entries 0 to 4 go to
            // clones 0, 3, 1, 4 and 2.
            int index = (i % miMaxRow) * mUITable.columns + i / miMaxRow;
            mDymObjlist[index].GetComponent<StoryStageEnterUI_Template>().SetInfo(listOpen[i], miDeployID);
        }
        mUITable.repositionNow = true;
    }

    void ClearDymObj() {
        foreach (GameObject obj in mDymObjlist) {
            // Clones from an earlier refresh are destroyed so that rebuilding does not stack
            // duplicates.
            Destroy(obj);
        }
        mDymObjlist.Clear();
    }

    void OnClkBtnExit(GameObject obj) {
        UIMgr.GetInstence().HideUI(PathConfig.StoryStageEnterUI);
    }


}
