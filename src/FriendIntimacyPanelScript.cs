/*
 * Builds the intimacy explanation panel with one item per intimacy table row. A build starts only
 * when the previous build has finished and FriendUI reports its resources loaded; otherwise
 * mbNeedLoad is set and Update retries every frame. After a build, OnLoadResOk is handed to
 * FriendUI, which opens the gate again. The OK buttons close the panel only while no build is
 * pending.
 */
using UnityEngine;

public class FriendIntimacyPanelScript : MonoBehaviour
{
    public GameObject objBtnOk;
    public GameObject objBtnOk1;
    public GameObject objPanelFather;
    public GameObject objPanelTemplate;
    private bool mbNeedLoad = false;
    private FriendUI mFriendScript = null;
    /// <summary>
    /// False from the start of a build until FriendUI calls OnLoadResOk.
    /// </summary>
    private bool mbLoadOk = true; //该界面第一次加载的时候，这样为true
	void Start ()
    {
        UIEventListener.Get(objBtnOk).onClick += OnClkOk;
        UIEventListener.Get(objBtnOk1).onClick += OnClkOk;
        RefreshUI();
	}

    void Update()
    {
        if (mbLoadOk && mbNeedLoad)
        {
            mbNeedLoad = false;
            RefreshUI();
        }
    }

    bool IsMainUILoadResOk()
    {
        // The FriendUI component is cached; when it is missing, the check returns false and the
        // build waits.
        if (mFriendScript == null)
        {
            GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.FriendUI);
            mFriendScript = obj.GetComponent<FriendUI>();
	    }
        if (mFriendScript == null)
        {
            return false;
        }
        return mFriendScript.IsLoadResOk();
    }

    void OnClkOk(GameObject obj)
    {
        //第二次打开的时候，第一次未加载完成，这时候无效果
        if (!mbLoadOk)
        {
            return;
        }
        gameObject.SetActive(false);
    }
    
    void RefreshUI()
    {
        if (!mbLoadOk || (!IsMainUILoadResOk()))
        {
            mbNeedLoad = true;
            return;
        }
        // Cleared before building so that Update and OnClkOk hold off until loading completes.
        mbLoadOk = false;
        foreach (IntimacyDegreeField tableItem in Table<IntimacyDegreeField>.GetElemAt())
        {
            GameObject newItem = NGUITools.AddChild(objPanelFather, objPanelTemplate);
            // Each item takes the template's local position; the UITable repositions them
            // afterwards.
            newItem.transform.localPosition = objPanelTemplate.transform.localPosition;
            newItem.GetComponent<FriendIntimacyItemScript>().SetInfo(tableItem.ID);
            newItem.SetActive(true);
        }
        objPanelFather.GetComponent<UITable>().repositionNow = true;
        //FriendUI的设置说明该界面加载资源完成
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.FriendUI);
        FriendUI friendScript = obj.GetComponent<FriendUI>();
        friendScript.SetNeedLoadResFlag(OnLoadResOk);
    }

    void OnLoadResOk()
    {
        mbLoadOk = true;
    }

}
