/*
 * Shows one magic-add tech as a cell in a level-up view. The cell holds the base tech id without
 * level digits. It looks up the player's current level in HomeDataSource.Technologys and reads
 * table row id*100+level. It then shows the icon and level, and greys the cell when the player
 * does not own the tech. It draws on Start and redraws whenever an OnMagicAddTechUp event names
 * its own id, listening only while enabled.
 */
using UnityEngine;

public class MagicAddTemplateLvUp : MonoBehaviour
{
    public delegate void CallBackFun(MagicAddTemplateLvUp aScript);

    public UISprite sprintBg;

    public UISprite spriteImg;

    public UILabel labelLv;

    public GameObject objStar;

    public GameObject objSel;

    /// <summary>
    /// Base id without the two level digits; the callback reads it back through GetTechID.
    /// </summary>
    private int miTechID;

    private MagicAddTemplateLvUp.CallBackFun mFun;

    private float mfBg;

    private float mfImg;

    public void SetInfo(int aiTechID, MagicAddTemplateLvUp.CallBackFun aFun)
    {
        this.miTechID = aiTechID;
        this.mFun = aFun;
    }

    public void SetSelect(bool bSelect)
    {
        this.objSel.SetActive(bSelect);
    }

    public int GetTechID()
    {
        return this.miTechID;
    }

    private void Awake()
    {
        this.mfBg = this.sprintBg.color.r;
        this.mfImg = this.spriteImg.color.r;
    }

    private void Start()
    {
        // The first draw happens in Start, so SetInfo must be called in the same frame the cell is
        // created, before Start runs.
        this.RefreshUI();
    }

    private void OnEnable()
    {
        // Registering in OnEnable and unregistering in OnDisable with delegates to the same method
        // keeps disabled cells from handling level-up events.
        EventMgr.RegisterEvent(EventEnum.OnMagicAddTechUp, new EventMgr.Fun(this.OnMagicAddTechUp));
    }

    private void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnMagicAddTechUp, new EventMgr.Fun(this.OnMagicAddTechUp));
    }

    private void RefreshUI()
    {
        int techLv = this.GetTechLv();
        // For example, base id 12 at level 3 reads row 1203, and a tech the player does not own
        // reads row 1200.
        MagicAddField field = Table<MagicAddField>.GetField(this.miTechID * 100 + techLv);
        UIResHelper.SetSpriteImg(this.spriteImg, field.mstrImgSet, field.mstrImg);
        this.labelLv.text = string.Empty + techLv;
        if (techLv > 0)
        {
            this.labelLv.gameObject.SetActive(true);
            this.objStar.SetActive(true);
        }
        else
        {
            this.labelLv.gameObject.SetActive(false);
            this.objStar.SetActive(false);
        }
        // A tech counts as open when any entry for it exists in Technologys, whatever its level.
        bool bGray = !this.IsTechOpen();
        this.SetImgGray(this.sprintBg, this.mfBg, bGray);
        this.SetImgGray(this.spriteImg, this.mfImg, bGray);
    }

    private void SetImgGray(UISprite sprite, float fvalue, bool bGray)
    {
        sprite.SetGray(bGray);
    }

    public void OnClick()
    {
        this.mFun(this);
    }

    private void OnMagicAddTechUp(EventArgEx arg)
    {
        // The event's first argument is the base tech id, compared without level digits.
        int techID = arg.Get<int>(0);
        if (this.miTechID == techID)
        {
            this.RefreshUI();
        }
    }

    private int GetTechLv()
    {
        if (HomeDataSource.Technologys.ContainsKey(this.miTechID))
        {
            return (int)HomeDataSource.Technologys[this.miTechID].muTechnologyLevel;
        }
        return 0;
    }

    private bool IsTechOpen()
    {
        if (!HomeDataSource.Technologys.ContainsKey(this.miTechID))
        {
            return false;
        }
        return true;
    }
}
