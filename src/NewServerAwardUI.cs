/*
 * Builds the new-server award panel in Awake. It sets the title, clones the template once per
 * table row with 1-based indices, asks the table to reposition, and has SigninMain load its
 * resources. It then runs a day check, so opening the panel can unlock today's award.
 */
using UnityEngine;

public class NewServerAwardUI : MonoBehaviour
{
    public UILabel labelTitle;
    public GameObject panelFather;
    public GameObject panelTemplate;

    public bool mbInit;

    void Awake()
    {
        RefreshUI();
        Singleton<NewServerAwardLogic>.Instance().CheckDay();//这里调用一下，别的地方调用工均需要判断游戏状态。
    }

    void RefreshUI()
    {
        RefreshTitle();
        RefreshDym();
        GameObject parentObj = UIMgr.GetInstence().GetUIObject(PathConfig.SigninUIPath);
        parentObj.GetComponent<SigninMain>().LoadRes();
    }

    void RefreshTitle()
    {
        string strTitle = StrDicField.GetStr(STRDIC_TYPE.Sign_ActivityTime);
        labelTitle.text = strTitle;
    }

    void RefreshDym()
    {
        int nNum = Table<NewServerAwardField>.GetCount();
        for (int i = 0; i < nNum; ++i)
        {
            // Clones start at the template's position and UITable lays them out. Each clone reads
            // its state in its own Start, which comes after the CheckDay call in this Awake.
            GameObject go = NGUITools.AddChild(panelFather, panelTemplate);
            go.SetActive(true);
            go.transform.localPosition = panelTemplate.transform.localPosition;
            go.GetComponent<NewServerAwardItem>().SetInfo(i + 1);
        }
        panelFather.GetComponent<UITable>().repositionNow = true;
    }
}
