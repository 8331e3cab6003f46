/*
 * Builds one button per notice category returned by ActivityMgr.GetNotice() by cloning
 * panelTemplate under panelClass, and shows the chosen category's text in a scrollable label.
 * RefreshUI rebuilds the buttons and selects the first one through OnClkClassBtn. That method
 * disables the chosen button, enables the rest and calls RefreshItem, which joins the category's
 * notices, stores the newest version in PlayerPrefs and fills {i} placeholders. RefreshItem also
 * sets mbCalcContent so the next Update resizes the label collider and decides whether the content
 * panel may be dragged. mDymList links each clone to its category key and is shared by selection,
 * the scroll arrows and cleanup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ActivityUI_Notice : MonoBehaviour
{
    public GameObject panelClass;

    public GameObject panelTemplate;

    public GameObject objBtnUp;

    public GameObject objBtnDown;

    public UILabel labelSubject;

    public UILabel labelContent;

    public UIScrollBar scrollClass;

    public UIScrollBar scrollcontent;

    /// <summary>
    /// Raised by RefreshItem and consumed once by Update, so the label is measured after its text
    /// has changed.
    /// </summary>
    public bool mbCalcContent;

    /// <summary>
    /// Number of category rows visible at once: when mDymList holds this many or fewer, the arrows
    /// are hidden and the up step does nothing.
    /// </summary>
    public int maxClassRow = 8;

    /// <summary>
    /// Limits the build in Start to the first time it runs.
    /// </summary>
    private bool mbFirstOpen = true;

    /// <summary>
    /// Key is the UIImageButton of a cloned category button; value is that category's key in
    /// ActivityMgr.GetNotice().
    /// </summary>
    private Dictionary<UIImageButton, int> mDymList = new Dictionary<UIImageButton, int>();

    private void Awake()
    {
        // Any scroll of the category list updates arrow visibility; a click on the content label
        // is checked for a link.
        this.scrollClass.onChange += new UIScrollBar.OnScrollBarChange(this.OnScrollClassChg);
        if (this.objBtnDown != null)
        {
            UIEventListener.Get(this.objBtnDown).onClick += new UIEventListener.VoidDelegate(this.OnClkBtnDown);
        }
        if (this.objBtnUp != null)
        {
            UIEventListener.Get(this.objBtnUp).onClick += new UIEventListener.VoidDelegate(this.OnClkBtnUp);
        }
        if (this.labelContent != null)
        {
            UIEventListener.Get(this.labelContent.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClkUrl);
        }
    }

    private void Start()
    {
        if (this.mbFirstOpen)
        {
            this.mbFirstOpen = false;
            this.RefreshUI();
        }
    }

    /// <summary>
    /// Destroys every clone and empties the map, so a rebuild cannot add a duplicate button key.
    /// </summary>
    private void ClearDym()
    {
        foreach (KeyValuePair<UIImageButton, int> entry in this.mDymList)
        {
            UnityEngine.Object.Destroy(entry.Key.gameObject);
        }
        this.mDymList.Clear();
    }

    private void RefreshUI()
    {
        this.ClearDym();
        GameObject firstClassObj = null;
        // Each category's first NoticeField (Value[0]) supplies the button caption, sprite names
        // and new flag, so every list is expected to have at least one entry.
        foreach (KeyValuePair<int, List<NoticeField>> noticeClass in ActivityMgr.GetNotice())
        {
            GameObject classObj = NGUITools.AddChild(this.panelClass, this.panelTemplate);
            // Clones start at the template's position; the UITable reposition below lays them out.
            classObj.transform.localPosition = this.panelTemplate.transform.localPosition;
            classObj.SetActive(true);
            this.mDymList.Add(classObj.GetComponent<UIImageButton>(), noticeClass.Key);
            classObj.GetComponentInChildren<UILabel>().text = noticeClass.Value[0].mStrSubject;
            UIEventListener.Get(classObj).onClick += new UIEventListener.VoidDelegate(this.OnClkClassBtn);
            UIImageButton imageButton = classObj.GetComponent<UIImageButton>();
            // Only the first category gets the selected image, matching the selection made after
            // the loop.
            if (firstClassObj == null)
            {
                firstClassObj = classObj;
                UIResHelper.SetSpriteImg(imageButton.target, noticeClass.Value[0].mstrBtnImgSet, noticeClass.Value[0].mstrSelImg, true);
            }
            else
            {
                UIResHelper.SetSpriteImg(imageButton.target, noticeClass.Value[0].mstrBtnImgSet, noticeClass.Value[0].mstrNormalImg, true);
            }
            // The selected look is held in disabledSprite because OnClkClassBtn marks the chosen
            // button by disabling it.
            imageButton.normalSprite = noticeClass.Value[0].mstrNormalImg;
            imageButton.hoverSprite = noticeClass.Value[0].mstrNormalImg;
            imageButton.pressedSprite = noticeClass.Value[0].mstrNormalImg;
            imageButton.disabledSprite = noticeClass.Value[0].mstrSelImg;
            ActivityUI_ClassItem classItem = classObj.GetComponent<ActivityUI_ClassItem>();
            if (classItem != null && classItem.GetNewObj() != null)
            {
                // The item's new marker mirrors the category's mbNew flag.
                classItem.GetNewObj().SetActive(noticeClass.Value[0].mbNew);
            }
        }
        this.panelClass.GetComponent<UITable>().repositionNow = true;
        // With no categories firstClassObj stays null and OnClkClassBtn returns at once, leaving
        // the content labels untouched.
        this.OnClkClassBtn(firstClassObj);
        // The button count has changed, so arrow visibility is worked out again.
        this.OnScrollClassChg(this.scrollClass);
    }

    private void RefreshItem(int aClass)
    {
        string content = string.Empty;
        List<NoticeField> list = null;
        // An unknown category blanks both labels and leaves the new flag and PlayerPrefs
        // unchanged.
        if (!ActivityMgr.GetNotice().ContainsKey(aClass))
        {
            this.labelSubject.text = string.Empty;
            this.labelContent.text = string.Empty;
            return;
        }
        list = ActivityMgr.GetNotice()[aClass];
        // Walks the list from last to first, so the last entry comes first and gives the subject;
        // entries are split by three newlines. For [A, B, C] the text is C, then B, then A, and
        // the subject is C's.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (content.Length > 0)
            {
                content += "\n\n\n";
            }
            else
            {
                this.labelSubject.text = list[i].mStrSubject;
            }
            content += list[i].mStrContent;
        }
        // Reading the category clears list[0]'s new flag and stores its miVer under "Notice" plus
        // its ID (ID 7 gives key "Notice7"); the event below lets badge counters recount.
        list[0].mbNew = false;
        string key = "Notice" + list[0].ID.ToString();
        PlayerPrefs.SetInt(key, list[0].miVer);
        // Link support lets OnClkUrl find a URL under the click.
        this.labelContent.HasLink = true;
        this.labelContent.text = this.DealNoticeContent(aClass, content);
        this.mbCalcContent = true;
        // New content always starts scrolled back to its beginning.
        this.scrollcontent.scrollValue = 0f;
        EventMgr.FireEvent(EventEnum.OnNoticeNewFlagChg, new object[0]);
    }

    /// <summary>
    /// Replaces "{0}", "{1}" and so on with the entries that the current server's
    /// NoticeUrlListField gives for this category. With parameters ["x", "y"], "{0}" becomes x and
    /// "{1}" becomes y; a higher placeholder such as "{2}" is left as it is.
    /// </summary>
    private string DealNoticeContent(int liType, string astr)
    {
        int serverID = ActivityMgr.GetServerID();
        NoticeUrlListField field = Table<NoticeUrlListField>.GetField(serverID);
        string[] paramByTypeId = field.GetParamByTypeId(liType);
        for (int i = 0; i < paramByTypeId.Length; i++)
        {
            astr = astr.Replace("{" + i + "}", paramByTypeId[i]);
        }
        return astr;
    }

    private void OnClkClassBtn(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        UIImageButton button = obj.GetComponent<UIImageButton>();
        // Objects that are not one of the current clones are ignored.
        if (!this.mDymList.ContainsKey(button))
        {
            return;
        }
        foreach (KeyValuePair<UIImageButton, int> entry in this.mDymList)
        {
            // Only the clicked button is disabled and so shows its selected sprite; every other
            // button is enabled.
            entry.Key.Enable(button != entry.Key);
        }
        ActivityUI_ClassItem classItem = obj.GetComponent<ActivityUI_ClassItem>();
        if (classItem != null && classItem.GetNewObj() != null)
        {
            classItem.GetNewObj().SetActive(false);
        }
        this.RefreshItem(this.mDymList[button]);
    }

    private void OnScrollClassChg(UIScrollBar sb)
    {
        if (this.objBtnUp == null || this.objBtnDown == null)
        {
            return;
        }
        // When every category fits, both arrows are hidden; otherwise up shows unless the bar is
        // at its start and down shows unless it is at its end.
        if (this.maxClassRow >= this.mDymList.Count)
        {
            this.objBtnUp.SetActive(false);
            this.objBtnDown.SetActive(false);
            return;
        }
        this.objBtnUp.SetActive(this.scrollClass.scrollValue >= 0.0001);
        this.objBtnDown.SetActive(this.scrollClass.scrollValue <= 0.9999);
    }

    private void OnClkBtnUp(GameObject obj)
    {
        if (this.maxClassRow >= this.mDymList.Count)
        {
            return;
        }
        // One click moves the bar by one row's share of the hidden range. With 12 categories and 8
        // visible rows the step is 1/4 = 0.25, so four clicks cover it.
        this.scrollClass.scrollValue -= 1f / (float)(this.mDymList.Count - this.maxClassRow);
    }

    private void OnClkUrl(GameObject obj)
    {
        // The link is looked up at the point where the last UI raycast hit the label.
        string urlAtPosition = this.labelContent.GetUrlAtPosition(UICamera.lastHit.point);
        if (!string.IsNullOrEmpty(urlAtPosition))
        {
            Application.OpenURL(urlAtPosition);
        }
    }

    private void OnClkBtnDown(GameObject obj)
    {
        this.scrollClass.scrollValue += 1f / (float)(this.mDymList.Count - this.maxClassRow);
    }

    private void Update()
    {
        if (!this.mbCalcContent)
        {
            return;
        }
        this.mbCalcContent = false;
        Vector2 relativeSize = this.labelContent.relativeSize;
        BoxCollider boxCollider = this.labelContent.GetComponent<BoxCollider>();
        // The collider matches the label's relative size, gets 50 units of extra height, and is
        // centred half a width right and half a height down from the label origin.
        boxCollider.center = new Vector3(relativeSize.x / 2f, -relativeSize.y / 2f, 0f);
        boxCollider.size = new Vector3(relativeSize.x, relativeSize.y + 50f, 0f);
        Transform parent = this.labelContent.transform.parent;
        // Dragging is allowed only when the scaled text is taller than the panel's clip height.
        // For a scale of 20 and relative height 30, 600 beats a clip height of 400, so dragging is
        // enabled.
        float textHeight = this.labelContent.transform.localScale.y * relativeSize.y;
        float w = parent.GetComponent<UIPanel>().clipRange.w;
        if (textHeight > w)
        {
            parent.GetComponent<UIDraggablePanel>().enabled = true;
            return;
        }
        parent.GetComponent<UIDraggablePanel>().enabled = false;
    }
}
