/*
 * Tooltip that shows a talent's name, level, description and icon, then positions itself near the
 * pointer through the ToolTip base class. Show skips the talent already on display, and closing
 * resets that ID so the same talent can be shown again.
 */
using UnityEngine;

public class TalentTip : ToolTip
{
    /// <summary>
    /// 天赋名字
    /// </summary>
    public UILabel Name;
    /// <summary>
    /// 天赋等级
    /// </summary>
    public UILabel Level;
    /// <summary>
    /// 降级提示
    /// </summary>
    public UILabel Desc;
    /// <summary>
    /// 统帅技能提示
    /// </summary>
    public UILabel Desc2;
    public GameObject CloseBtn;
    public UIPanel panel;
    //当前显示的序号

    int mTalentID;

	/// <summary>
	/// Caches the transform, its starting position and the background scale, and finds the NGUI
	/// camera for this layer when none is set.
	/// </summary>
	void Awake()
	{
		mTrans = transform;
		mPos = mTrans.localPosition;

		mSize = Background.transform.localScale;

		// Find the NGUI camera
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

    //注册操作事件
    void Start()
    {
        UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;
    }

    /// <summary>
    /// Clicking anywhere on the tip closes it, the same as the close button.
    /// </summary>
    void OnClick()
    {
        CloseBtnClick(CloseBtn);
    }

    /// <summary>
    /// nID is used as both a spell ID and a talent ID, so both tables need a row for it.
    /// </summary>
    public void Show(int nID)
    {
        if (mTalentID == nID)
        {
            return;
        }else{
            mTalentID = nID;
        }
        SpellField stmp = Table<SpellField>.GetField(nID);
        Name.text = stmp.mSpellName;
        TalentField tf = Table<TalentField>.GetField(nID);
        if (tf.mSkillID % 100 >= tf.mMaxLevel)
        {
            Level.color = GameTool.StringToColor("FFFF00");
        }
        else
        {
            Level.color = GameTool.StringToColor("00FF00");
        }
        int nIndex = TalentOperator.CheckHaveSkill(nID);
        if (nIndex != -1)
        {
            // The level number comes from the spell ID's last two digits; it is shown only when
            // the working archive holds that exact ID.
            Level.text = (stmp.ID % 100).ToString() + "/" + tf.mMaxLevel;
        }
        else
        {
            Level.color = GameTool.StringToColor("FF4444");
            Level.text = "0/" + tf.mMaxLevel;
        }
        // Below the talent's active level, the description shows the required level using a
        // formatted dictionary string.
        if (tf.mActiveLevel > Player.PlayerBase.muLevel)
        {
            string Result = StrDicField.GetStr(STRDIC_TYPE.TalentNeedPoint);
            Desc.text = string.Format(Result, tf.mActiveLevel);
            Desc2.text = stmp.mCommanderSkillTip;
        }
        else
        {
            if (nIndex != -1)
            {
                //显示已有技能描述
                Desc.text = stmp.mSpellTip;
            }else{
                //显示尚未获取天赋
                Desc.text = StrDicField.GetStr(STRDIC_TYPE.TalentNoAnyProp);
            }
            Desc2.text = stmp.mCommanderSkillTip;
        }
        // The loader is only added once; each talent's atlas and sprite are applied to it.
        SpriteLoader spl = ItemIcon.gameObject.GetComponent<SpriteLoader>();
        if (null == spl)
        {
            spl = ItemIcon.gameObject.AddComponent<SpriteLoader>();
        }
        spl.atlasPath = tf.mAtlas;
        spl.spriteName = tf.mImage;


        UpToolTipPos();
    }
    /// <summary>
    /// 关闭面板
    /// </summary>
    /// <param name="go"></param>
    void CloseBtnClick(GameObject go)
    {
        // Hides the object, disables its panel and clears the shown ID so Show will run again for
        // any talent.
        gameObject.SetActive(false);
        panel.enabled = false;
        mTalentID = 0;
    }
}
