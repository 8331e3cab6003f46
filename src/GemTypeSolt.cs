/*
 * A gem type button. A click opens the gem compose UI for GemType, or refreshes its list when the
 * UI is already open. Flush shows the flag when ItemOperate reports a possible compose for that
 * type.
 */
using UnityEngine;

public class GemTypeSolt : MonoBehaviour
{
    public UILabel Name;
    public UILabel Desc;
    public GameObject newflag;
    public int GemType;

    void Start()
    {
        Flush();
    }

    void OnClick()
    {
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.GemComposeUI);

        if (null == obj)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.GemComposeUI, GemType, 0);
        }
        else
        {
            obj.GetComponent<GemCoposeUI>().FlushGemList(GemType);
        }
    }

    public void Flush()
    {
        if (ItemOperate.CheckCanGemComposeByType(GemType))
        {
            newflag.SetActive(true);
        }
        else
        {
            newflag.SetActive(false);
        }
    }
}
