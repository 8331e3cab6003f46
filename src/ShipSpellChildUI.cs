/*
 * One skill entry in a ship's skill list. Init decides from the ship type whether the skill is
 * unlocked and whether the ship already has it. The use button writes the skill into the first
 * empty mnSkill slot, sends CGShipSkill Type 0 and calls ShipSpellUI.UseSpellUpdate. When
 * ShipSpeelCurUI clears a skill, it fires OnUpdateShipSpellChildUI, and the entry holding that
 * skill shows its use button again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 这个是战舰技能界面,技能图标类
/// </summary>
public class ShipSpellChildUI : MonoBehaviour 
{
    public UISprite mSprite;
    public UISprite mBtnSprite;
    public GameObject mBtn;
    public UILabel mLabel;
    ShipSpellField mTab;
    ShipArchive mShip;
    ShipSpellUI mUI;
	bool bIsHave = false;

    void Start()
    {
        UIEventListener.Get(mSprite.gameObject).onClick = OnClickSpeel;
        UIEventListener.Get(mBtn).onClick = OnUseSpell;
    }

    void Awake()
    {
        // The listener is added in Awake and removed in OnDestroy, so the entry gets the event for
        // as long as it exists.
        EventMgr.RegisterEvent(EventEnum.OnUpdateShipSpellChildUI ,OnUpdateShipSpellChildUI);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateShipSpellChildUI,OnUpdateShipSpellChildUI);
    }

	/// <summary>
	/// 弹出提示窗口
	/// </summary>
	/// <param name="obj"></param>
    void OnClickSpeel(GameObject obj)
    {
		List<int> skillIdList  = new List<int>();
		if(null != mShip)
		{
			foreach(GUID guid in mShip.mEquipGUID)
			{
				if(guid.Value<=0)
					continue;
				EquipArchive ear = ItemOperate.GetShipEquipArchiveByGUID(guid.Value);
				if(ear == null)
				{
					continue;
				}
				
				if(ear.mSkillID<=0)
					continue;
				skillIdList.Add(ear.mSkillID);
			}
		}
		// bIsHave is false only when Init found the skill locked for the ship type.
		ShipSpellTipsUI.OpenUI(mTab.mIndex , bIsHave, skillIdList);
    }

	/// <summary>
	/// 设置技能
	/// </summary>
	/// <param name="obj"></param>
	void OnUseSpell(GameObject obj)
    {
		if(null == mShip)
			return;
		if(0 == mShip.muShipGUID.Value)
			return;
		// Ship types compare as numbers (family × 100 + level), so a skill with mShipID 10305
		// needs type 10305 or higher.
		if((uint)mTab.mShipID > mShip.muShipType)
			return;
        //是否开启技能条
		for(int i=0;i<GameDefine.MAX_SHIPSKILL_COUNT;i++)
		{
			// The first skill needs no player level. Once any slot holds a skill, the player level
			// must reach ShipSpellNeedLv; with config 30 and level 25, the OpenByLv tip shows and
			// nothing changes.
			if(mShip.mnSkill[i] > 0)
			{
                GameConfigField gameConfig = Table<GameConfigField>.GetField((uint)GameConfigKeys.eGameCONFIG_ShipSpellNeedLv);
                if (gameConfig.mValue > Player.PlayerBase.muLevel)
                {
                    CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.OpenByLv).mStrContent);
                    return;
                }
                break;
			}
		}
		for(int i=0;i<GameDefine.MAX_SHIPSKILL_COUNT;i++)
		{
			// Empty slots hold 0 or −1, the value ShipSpeelCurUI writes when it clears a slot.
			if(mShip.mnSkill[i] <= 0)
			{
				mShip.mnSkill[i] = mTab.mIndex;
                Player.SendMessage(new CGShipSkill
                {
                    Type = 0,
                    SkillID = mTab.mIndex,
                    ShipGUID = mShip.muShipGUID.Value
                });
                mUI.UseSpellUpdate(mShip, mTab);
				mBtn.SetActive(false);
				mLabel.gameObject.SetActive(true);
				mLabel.color = GameTool.StringToColor("00FF00");
        		mLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipSpellUsed).mStrContent;

				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.AddShipSpellSuc).mStrContent);
				return;
			}
		}
		// Reached only when every slot already holds a skill.
		CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.OpenByLv).mStrContent);
    }

	/// <summary>
	/// shipType is read only when rShip is null.
	/// </summary>
	public void Init(ShipArchive rShip,ShipSpellField rTab , uint shipType , ShipSpellUI rUI)
    {
        mTab = rTab;
        mShip = rShip;
        mUI = rUI;

        mSprite.gameObject.SetActive(true);
        mSprite.gameObject.AddComponent<SpriteLoader>();
		mSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = rTab.mszIcon;
		mSprite.gameObject.GetComponent<SpriteLoader>().spriteName = rTab.mszIconName;
        mBtn.SetActive(true);
        mLabel.gameObject.SetActive(false);
        float fColor = 1.0f;
		bIsHave = true;
        // A skill is locked when its mShipID is above the ship's type. The icon and button then
        // lose their red channel, the button's collider is disabled, and the label shows the ship
        // level from the mShipID row.
        if (rShip != null)
        {
            if (rTab.mShipID > (int)rShip.muShipType)
            {
                fColor = 0.0f;
                mBtn.SetActive(false);
                mLabel.gameObject.SetActive(true);
                LeadShipField fd = Table<LeadShipField>.GetField(rTab.mShipID);
                mLabel.color = GameTool.StringToColor("FF4C4C");
                mLabel.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipOpenByLv).mStrContent, fd.mShipLevel);
				bIsHave = false;
            }
            else
            {
                // An equipped skill hides the button and shows the green used label, but fColor
                // stays 1, so it is not drawn as locked.
                for (int i = 0; i < GameDefine.MAX_SHIPSKILL_COUNT; ++i)
                {
                    if (rShip.mnSkill[i] == rTab.mIndex)
                    {
                        mBtn.SetActive(false);
                        mLabel.gameObject.SetActive(true);
                        mLabel.color = GameTool.StringToColor("00FF00");
                        mLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipSpellUsed).mStrContent;
                    }
                }
					
            }
        }
        else
        {
            //当前船不存在,就是色子的用处
            if (rTab.mShipID > (int)shipType)
            {
                fColor = 0.0f;
                mBtn.SetActive(false);
                mLabel.gameObject.SetActive(true);
                LeadShipField fd = Table<LeadShipField>.GetField(rTab.mShipID);
                mLabel.color = GameTool.StringToColor("FF4C4C");
                mLabel.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipOpenByLv).mStrContent, fd.mShipLevel);
				bIsHave = false;
            }
        }
        //更色
        mSprite.color = new Color(fColor, mSprite.color.g, mSprite.color.b, mSprite.color.a);
		mBtnSprite.color = new Color(fColor, mBtnSprite.color.g, mBtnSprite.color.b, mBtnSprite.color.a);
        mBtn.GetComponent<BoxCollider>().enabled = fColor == 0.0f ? false : true;
    }

    void OnUpdateShipSpellChildUI(EventArgEx arg)
    {
        // Argument 0 is the spell ID added by ShipSpeelCurUI.OnClearSpell.
        int nSpellID = (int)arg.Get(0);
        if (nSpellID == mTab.mIndex)
        {
            mBtn.SetActive(true);
            mLabel.gameObject.SetActive(false);
        }
    }
}
