/*
 * One equipped-skill slot of a ship: Init fills it from a ShipSpellField row and Clear empties it.
 * Clicking the icon opens ShipSpellTipsUI with the skill IDs of the ship's equipment. The clear
 * button removes the skill from the ship's mnSkill slots, tells the server and fires
 * OnUpdateShipSpellChildUI, so the matching list entry shows its use button again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipSpeelCurUI : MonoBehaviour 
{
    public UISprite mSprite;
    public GameObject mBtn;
    public UILabel mLabel;
    public GameObject mName;
    public UILabel mNameLabel;
    public UILabel mNeedLvLabel;
    public UISprite mBackSprite;
    /// <summary>
    /// 0 marks an empty slot; Clear resets it to 0.
    /// </summary>
    public int nSpellID = 0;
    ShipArchive mShip;

    void OnEnable()
    {
        UIEventListener.Get(mSprite.gameObject).onClick = OnClickSpell;
        UIEventListener.Get(mBtn).onClick = OnClearSpell;
    }

    void OnClearSpell(GameObject obj)
    {
        // Only the first slot holding nSpellID is cleared, and −1 marks it as empty. CGShipSkill
        // Type 1 removes a skill, while ShipSpellChildUI sends Type 0 to equip one.
        for(int i = 0 ; i < GameDefine.MAX_SHIPSKILL_COUNT ; ++i)
        {
            if(mShip.mnSkill[i] == nSpellID)
            {
                mShip.mnSkill[i] = -1;
                Player.SendMessage(new CGShipSkill 
                    { 
                        Type = 1,
                        SkillID = nSpellID ,
                        ShipGUID = mShip.muShipGUID.Value
                    });
                // The message and the event read nSpellID before Clear sets it to 0, so this order
                // must stay.
                EventArgEx eventData = new EventArgEx();
                eventData.Add(this.nSpellID);
                EventMgr.FireEvent(EventEnum.OnUpdateShipSpellChildUI, eventData);
                Clear(i,true);
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ClearShipSpellSucc).mStrContent);
                return;
            }
        }
    }

	void OnClickSpell(GameObject obj)
	{
		List<int> skillIdList = new List<int>();
		if(null != mShip)
		{
			// Only equipment with a positive GUID and a positive skill ID adds to the list passed
			// to the tips window.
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
        ShipSpellTipsUI.OpenUI(nSpellID , true, skillIdList);
	}

    public void Clear(int nIndex,bool bHave)
    {
        mSprite.gameObject.SetActive(false);
        mBtn.SetActive(false);
        mLabel.gameObject.SetActive(true);
        mName.SetActive(false);
        mNameLabel.gameObject.SetActive(false);
        mNeedLvLabel.gameObject.SetActive(false);
		// The red channel of the background is 1 for a normal slot and 0 for a level-locked one.
		mBackSprite.color = new Color(1.0f, mBackSprite.color.g, mBackSprite.color.b, mBackSprite.color.a);
        nSpellID = 0;
        // Slot 0 is never level-locked. Other slots need the player level to reach the config
        // value; with config 30 and level 25, the label shows the required level 30 in red.
        if (nIndex != 0 && bHave)
        {
            GameConfigField gameConfig = Table<GameConfigField>.GetField((uint)GameConfigKeys.eGameCONFIG_ShipSpellNeedLv);
            if (gameConfig.mValue > Player.PlayerBase.muLevel)
            {
                mBackSprite.color = new Color(0f, mBackSprite.color.g, mBackSprite.color.b, mBackSprite.color.a);
                mNeedLvLabel.gameObject.SetActive(true);
                mLabel.gameObject.SetActive(false);
                mNeedLvLabel.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.NeedPlayerLv).mStrContent, gameConfig.mValue);
                mNeedLvLabel.color = GameTool.StringToColor("FF4C4C");
            }
        }
    }

    public void Init(ShipSpellField tab,ShipArchive rShip)
    {
        nSpellID = tab.mIndex;
        mShip = rShip;
        SpellField sfield = Table<SpellField>.GetField(tab.mIndex);
        mNameLabel.text = sfield.mSpellName;
        mNameLabel.gameObject.SetActive(true);
        mName.SetActive(true);        
		mBackSprite.color = new Color(1.0f, mBackSprite.color.g, mBackSprite.color.b, mBackSprite.color.a);
        mNeedLvLabel.gameObject.SetActive(false);
        mLabel.gameObject.SetActive(false);
        mSprite.gameObject.SetActive(true);
        // SpriteLoader gets the row's atlas path and sprite name to show the icon.
        mSprite.gameObject.AddComponent<SpriteLoader>();
		mSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = tab.mszIcon;
		mSprite.gameObject.GetComponent<SpriteLoader>().spriteName = tab.mszIconName;
        mBtn.SetActive(true);

    }

}
