/*
 * Shows the target of a sail order, picked by the ID clicked in the space scene or on the
 * navigation map, using the current arena detail data. It shows the name, battle value, a live
 * arrival time, the commander's head, level and grade, eight battle-eye attributes and eight ship
 * icons. Clicking a ship icon opens or refreshes a ship tip for that slot. Sail and close both
 * stop the arrival timer and hide the dialog, and sail first confirms through the navigator that
 * matches the scene; destroying the dialog also closes an open ship tip.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlayerDialog : MonoBehaviour
{
	public UILabel title;

	public UILabel battleForce;

	public UILabel sailTime;

	public UISprite comHead;

	public UILabel comName;

	public UILabel comLevel;

	public UISprite ComGrade;

	public GameObject CloseBtn;

	public GameObject SailConfirm;

	public UILabel[] BatEyes;

	public UISprite[] shipSprite;

	private uint mTargetID;

	/// <summary>
	/// Maps each ship icon's GameObject to its slot index, which OnClickShipIcon uses to look up
	/// the enemy ship ID.
	/// </summary>
	private Dictionary<GameObject, int> objDic = new Dictionary<GameObject, int>();

	private void Start()
	{
		UIEventListener.Get(CloseBtn).onClick = OnClickCloseBtn;
		UIEventListener.Get(SailConfirm).onClick = OnSailConfirm;
		foreach (UISprite shipIcon in shipSprite)
		{
			// The value of objDic.Count before the add is the icon's position in shipSprite: 0, 1,
			// 2 and so on.
			objDic.Add(shipIcon.gameObject, objDic.Count);
			UIEventListener.Get(shipIcon.gameObject).onClick = OnClickShipIcon;
		}
		if (SpaceFlight.IsSpaceScene)
		{
			mTargetID = SpaceFlight.ClickedID;
		}
		else
		{
			mTargetID = NavigateMap.ClickedID;
		}
		Show(mTargetID);
		UIResHelper.LoadSpriteRes(base.gameObject);
	}

	public void Show(uint id)
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		MapDeployField field = Table<MapDeployField>.GetField(id);
		ArenaStruct currentDetailData = SpacePVPMgr.Instance.GetCurrentDetailData();
		// Both the map deploy row and the arena detail data must exist; otherwise the dialog
		// hides.
		if (field != null && currentDetailData != null)
		{
			title.text = currentDetailData.mszName;
			sailTime.text = GameTool.GetStrTimeBySecond(0);
			// The arrival time is refreshed every second until Hide cancels the invoke.
			InvokeRepeating("UpdateArriveTime", 0f, 1f);
			battleForce.text = currentDetailData.mBattleValue.ToString();
			UpdateArriveTime();
			CommanderField commanderField = Table<CommanderField>.GetField(currentDetailData.mPvpBattleData.mBodys.mTroopAttData.mCommander.muCommanderType);
			SpriteLoader spriteLoader = comHead.gameObject.AddComponent<SpriteLoader>();
			spriteLoader.atlasPath = commanderField.mBigHeadAltas;
			spriteLoader.spriteName = commanderField.mBigHeadImageName;
			comName.text = commanderField.mCommanderName;
			comLevel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + " " + currentDetailData.mPvpBattleData.mBodys.mTroopAttData.mCommander.muLevel;
			ComUpGradeLvSpriteFleld gradeField = Table<ComUpGradeLvSpriteFleld>.GetField(currentDetailData.mPvpBattleData.mBodys.mTroopAttData.mCommander.mUpGradeLv);
			if (gradeField != null)
			{
				SpriteLoader gradeLoader = ComGrade.gameObject.AddComponent<SpriteLoader>();
				gradeLoader.atlasPath = gradeField.mAltas;
				gradeLoader.spriteName = gradeField.mImageName;
			}
			AttrValue[] mBattleEyeAttr = currentDetailData.mPvpBattleData.mBodys.mTroopAttData.mCommander.mBattleEyeAttr;
			// Expects at least eight battle-eye attributes and eight BatEyes labels.
			for (int i = 0; i < 8; i++)
			{
				AttrValue attrValue = mBattleEyeAttr[i];
				// IDs below 100 are shown as plain values, except hit and miss, which are divided
				// by 10 and shown as percentages. IDs of 100 and above are shown as percentages as
				// given.
				if (attrValue.mAttrID < 100)
				{
					if (attrValue.mAttrID == (int)BasePropertyType.ePROYERTY_HIT || attrValue.mAttrID == (int)BasePropertyType.ePROYERTY_MISS)
					{
						BatEyes[i].text = PlayerInterface.GetAttrNameByID((BasePropertyType)attrValue.mAttrID) + ":" + (attrValue.mValue / 10) + "%";
					}
					else
					{
						BatEyes[i].text = PlayerInterface.GetAttrNameByID((BasePropertyType)attrValue.mAttrID) + ":" + attrValue.mValue;
					}
				}
				else
				{
					BatEyes[i].text = PlayerInterface.GetAttrNameByID((BasePropertyType)attrValue.mAttrID) + ":" + attrValue.mValue + "%";
				}
				BatEyes[i].color = PlayerInterface.GetAttrColorByID((BasePropertyType)attrValue.mAttrID);
			}
			uint[] m_EnemyDataID = currentDetailData.mPvpBattleData.mBodys.m_EnemyDataID;
			byte m_MainShipIndex = currentDetailData.mPvpBattleData.mBodys.m_MainShipIndex;
			for (int j = 0; j < 8; j++)
			{
				string spriteRes = string.Empty;
				string spriteName = string.Empty;
				// The main ship slot always reads the lead ship table. Other slots use the child
				// ship table and skip IDs of 0 or uint.MaxValue, leaving those icons unchanged.
				if (j == m_MainShipIndex)
				{
					LeadShipField leadShipField = Table<LeadShipField>.GetField(m_EnemyDataID[j]);
					spriteRes = leadShipField.AtlasDir;
					spriteName = leadShipField.spriteName;
				}
				else
				{
					if (m_EnemyDataID[j] == uint.MaxValue || m_EnemyDataID[j] == 0)
					{
						continue;
					}
					ChildShipField childShipField = Table<ChildShipField>.GetField(m_EnemyDataID[j]);
					spriteRes = childShipField.AtlasDir;
					spriteName = childShipField.spriteName;
				}
				SpriteLoader shipLoader = shipSprite[j].gameObject.AddComponent<SpriteLoader>();
				shipLoader.atlasPath = spriteRes;
				shipLoader.spriteName = spriteName;
			}
		}
		else
		{
			Hide();
		}
	}

	private void OnClickShipIcon(GameObject go)
	{
		ArenaStruct currentDetailData = SpacePVPMgr.Instance.GetCurrentDetailData();
		int slot = objDic[go];
		uint enemyShipId = currentDetailData.mPvpBattleData.mBodys.m_EnemyDataID[slot];
		// Empty slots, with ID 0 or uint.MaxValue, open no tip.
		if (enemyShipId == uint.MaxValue || enemyShipId == 0)
		{
			return;
		}
		GameObject shipTip = UIMgr.GetInstence().GetUIObject(PathConfig.MyShipTips);
		// Reuses an open ship tip; otherwise opens one with 2, the slot and the detail data as
		// arguments.
		if (null != shipTip)
		{
			shipTip.GetComponent<FormationTip>().ShowTargetShipTip(slot, currentDetailData);
		}
		else
		{
			UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, 2, slot, currentDetailData);
		}
	}

	public void Hide()
	{
		CancelInvoke();
		UIMgr.GetInstence().HideUI(PathConfig.PlayerDialog);
	}

	public void Sail()
	{
		if (SpaceFlight.IsSpaceScene)
		{
			SpaceFlight.SailConfirm();
		}
		else
		{
			NavigateMap.SailConfirm();
		}
		Hide();
	}

	private void OnDestroy()
	{
		if (UIMgr.GetInstence().GetUIObject(PathConfig.MyShipTips) != null)
		{
			UIMgr.GetInstence().HideUI(PathConfig.MyShipTips);
		}
	}

	private void OnSailConfirm(GameObject go)
	{
		Sail();
	}

	private void UpdateArriveTime()
	{
		sailTime.text = GameTool.GetStrTimeBySecond(SpaceFlight.CalcToTargetTime((int)mTargetID));
	}

	private void OnClickCloseBtn(GameObject go)
	{
		Hide();
	}
}
