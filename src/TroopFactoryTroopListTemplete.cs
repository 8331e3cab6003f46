/*
 * Fills one entry of the troop factory's troop list and opens the produce dialog for it when
 * clicked. Show first resets the widgets through Clear and records the troop type and list index.
 * InitTroopsID then decides whether the troop can be made, showing a build-level or tech tip when
 * it cannot. InitBase fills the picture, stats and level, and OnTypeChange fills the per-currency
 * costs and build time. mTroopType, mCanMake and mIndex carry that state to OnClick, Refresh and
 * CheckImgState.
 */
using System;
using UnityEngine;

public class TroopFactoryTroopListTemplete : MonoBehaviour {
 public TroopFactoryMain fabFactory;
 public TroopFactoryShipInfo shipInfo;
 public UISprite uiPic;
 public UILabel uiName;
 public UILabel uiLv;
 public UILabel uiLvStr;
 public UILabel uiTips;
 public UILabel uiNeedTime;
 public UILabel uiHit;
 public UILabel uiMiss;
 public UILabel uiAttack;
 public UILabel uiDefiece;
 public UILabel uiHp;
 public UILabel uiCurrentCount;
 public UILabel uiSuperTips;
 public GameObject uiBackGround;
 public GameObject uiErrorTips;
 //货币
 public GameObject uiCurrencyTokenIcon;
 public GameObject uiCurrencyToken;
 public GameObject uiCurrencyMoneyIcon;
 public GameObject uiCurrencyMoney;
 public GameObject uiCurrencyOreIcon;
 public GameObject uiCurrencyOre;
 public GameObject uiCurrencySeniorOreIcon;
 public GameObject uiCurrencySeniorOre;
 //UIDlgMakeInfo
 public TroopFactoryUIDlgMakeInfoProduce uiProduceInfoDlg;

 public GameObject uiNewFlag;

 //---------------------

 uint mTroopType = UInt32.MaxValue;
 /// <summary>
 /// Set only by InitTroopsID; it gates OnClick and grays the picture in CheckImgState.
 /// </summary>
 bool mCanMake = false;
 int mIndex = 0;
 //----------------------
 public void Show(int nIndex, uint nOrgType) {
  Clear();
  mTroopType = nOrgType;
  mIndex = nIndex;
  InitTroopsID(nOrgType);
  gameObject.SetActive(true);
  InitBase();
  {
   shipInfo.mShipTabID = (int)nOrgType;
   shipInfo.mShipTabIndex = -1;
  }
  {
   if (fabFactory.IsNewMake((int)nOrgType)) {
    uiNewFlag.SetActive(true);
   }
   else {
    uiNewFlag.SetActive(false);
   }
  }
 }

 /// <summary>
 /// Re-reads the costs and recolors them against the player's current currency. This path only
 /// shows cost widgets; hiding them is left to Clear.
 /// </summary>
 public void Refresh() {
  OnTypeChange();
 }

 //--------------------------
 void OnClick() {
  if (fabFactory == null)
   return;
  if (mTroopType == UInt32.MaxValue)
   return;
  if (!mCanMake)
   return;

  uint tabID = TroopInterface.GetTabIDByTroopType(mTroopType);
  uiProduceInfoDlg.OpenUI(tabID);
 }

 /// <summary>
 /// Hides every currency widget so that only the costs this troop actually has are shown again, and
 /// hides the error tip.
 /// </summary>
 void Clear() {
  {
   uiCurrencyTokenIcon.SetActive(false);
   uiCurrencyToken.SetActive(false);
   uiCurrencyMoneyIcon.SetActive(false);
   uiCurrencyMoney.SetActive(false);
   uiCurrencyOreIcon.SetActive(false);
   uiCurrencyOre.SetActive(false);
   uiCurrencySeniorOreIcon.SetActive(false);
   uiCurrencySeniorOre.SetActive(false);
  }
  {
   uiErrorTips.SetActive(false);
   uiLv.gameObject.SetActive(true);
   uiLvStr.gameObject.SetActive(true);
  }
  mTroopType = UInt32.MaxValue;
 }



 //----------------初始化-------------
 private void InitTroopsID(uint nOrgType) {
  TroopsTechMapField field = Table<TroopsTechMapField>.GetField(nOrgType);
  int troopsID = field.mTecID;
  TechOpenUpField tmpuohuzhe = Table<TechOpenUpField>.GetField(troopsID);
  TechnologyArchive techArchive = TecInterface.GetTechnologyArchive(troopsID, false);
  GUID buildGuid = fabFactory.GetGUID();
  if (buildGuid.Value == 0) {
   return;
  }
  if (techArchive == null) {
   int buildlv = BuildInterface.GetBuildLv(buildGuid);
   if (buildlv < tmpuohuzhe.BuildLvEx) {
    SetErrorTipBuild(tmpuohuzhe.BuildLvEx);
   }
   else {
    SetErrorTipTec(troopsID);
   }
   mCanMake = false;
  }
  else {
   mCanMake = true;
   int buildlv = BuildInterface.GetBuildLv(buildGuid);
   if (buildlv < tmpuohuzhe.BuildLvEx) {
    SetErrorTipBuild(tmpuohuzhe.BuildLvEx);
    mCanMake = false;
   }
  }

  // Uses the first archive with a matching type; if there is none, the count label keeps its
  // previous text.
  foreach (TroopsArchive a in Player.Troops) {
   if (nOrgType == a.muTroopsType) {
    uiCurrentCount.text = "x" + a.muTroopsNum;
    break;
   }
  }
 }
 /// <summary>
 /// Transform.Rotate is relative, so the flip adds to the background's current rotation. The method
 /// returns early, leaving the labels unfilled, when the tab ID has no ChildShipField row.
 /// </summary>
 void InitBase() {

  uiBackGround.transform.Rotate(GetBackgroundRotate(mIndex));
  uint shipTabID = TroopInterface.GetTabIDByTroopType(mTroopType);
  ChildShipField field = Table<ChildShipField>.GetField(shipTabID);
  if (field == null) {
   return;
  }

  uiPic.gameObject.AddComponent<SpriteLoader>();
  uiPic.gameObject.GetComponent<SpriteLoader>().atlasPath = field.AtlasDir;
  uiPic.gameObject.GetComponent<SpriteLoader>().spriteName = field.spriteName;
  uiPic.gameObject.SetActive(true);
  uiName.text = field.mName;
  uiTips.text = field.mInfo;
  uiSuperTips.text = "" + field.mSuperInfo;
  // Each stat label is a localized name plus the value computed with the player's talent data.
  uiHit.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Hit).mStrContent + " " + field.GetHit(TalentOperator.TalentData);
  uiMiss.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Miss).mStrContent + " " + field.GetMiss(TalentOperator.TalentData);
  uiAttack.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Attack).mStrContent + " " + field.GetAttack(TalentOperator.TalentData);
  uiDefiece.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Defence).mStrContent + " " + field.GetDefence(TalentOperator.TalentData);
  uiHp.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Shield).mStrContent + " " + field.GetShield(TalentOperator.TalentData);

  string curStr = Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryTroopLv).mStrContent;

  uiLv.text = curStr + field.mLv;


  OnTypeChange();
 }
 void OnTypeChange() {
  uint shipTabID = TroopInterface.GetTabIDByTroopType(mTroopType);
  ChildShipField field = Table<ChildShipField>.GetField(shipTabID);
  if (field == null)
   return;
  // Currency types other than the four handled are skipped. For example, a cost of 500 with 300
  // owned is shown as 500 in red.
  foreach (OperNeedRes res in field.mMakeNeedMoney) {
   GameObject icon = null;
   GameObject newCost = null;
   CurrencyType type = (CurrencyType)res.mType;
   switch (type) {
    case CurrencyType.TOKEN:
     icon = uiCurrencyTokenIcon;
     newCost = uiCurrencyToken;
     break;
    case CurrencyType.MONEY:
     icon = uiCurrencyMoneyIcon;
     newCost = uiCurrencyMoney;
     break;
    case CurrencyType.ORE:
     icon = uiCurrencyOreIcon;
     newCost = uiCurrencyOre;
     break;
    case CurrencyType.SENIORORE:
     icon = uiCurrencySeniorOreIcon;
     newCost = uiCurrencySeniorOre;
     break;
    default: break;
   }

   if (null == newCost) {
    continue;
   }
   newCost.SetActive(true);
   icon.SetActive(true);
   UILabel l = newCost.GetComponent<UILabel>();
   uint own = PlayerBaseInfoInterface.GetCurrency(type);
   // A cost higher than the player holds turns red. Otherwise it is white.
   if (res.mCount > own) {
    l.color = GameTool.StringToColor("FF4C4C");
   }
   else {
    l.color = Color.white;
   }
   l.text = "" + res.mCount;
  }
  uiNeedTime.text = GameTool.GetStrTimeBySecond((int)field.mMakeNeedTime);
 }
 /// <summary>
 /// Formats the required building level into the localized template. Both error tips hide the level
 /// labels, and Clear shows them again on the next Show.
 /// </summary>
 void SetErrorTipBuild(int nBuildLv) {
  string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryBuildOpenLv).mStrContent;
  string content = string.Format(str, nBuildLv);
  UILabel lable = uiErrorTips.GetComponent<UILabel>();
  lable.text = content;
  lable.color = GameTool.StringToColor("FF4C4C");
  uiErrorTips.SetActive(true);
  uiLv.gameObject.SetActive(false);
  uiLvStr.gameObject.SetActive(false);
 }
 void SetErrorTipTec(int nTec) {
  string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryTecNoOpen).mStrContent;
  UILabel lable = uiErrorTips.GetComponent<UILabel>();
  lable.text = str;
  lable.color = GameTool.StringToColor("FF4C4C");
  uiErrorTips.SetActive(true);
  uiLv.gameObject.SetActive(false);
  uiLvStr.gameObject.SetActive(false);
 }

 /// <summary>
 /// The index is taken modulo 4: 0 and 3 flip 180 degrees about Y, and 1 and 2 do not. So entries 0
 /// to 7 give flip, none, none, flip, flip, none, none, flip. A negative index gives a negative
 /// remainder and falls to the default.
 /// </summary>
 Vector3 GetBackgroundRotate(int nIndex) {
  int curtype = nIndex % 4;
  switch (curtype) {
   case 3: return new Vector3(0, 180, 0);
   case 2: return new Vector3(0, 0, 0);
   case 1: return new Vector3(0, 0, 0);
   case 0: return new Vector3(0, 180, 0);
   default: return new Vector3(0, 0, 0);
  }
 }

 /// <summary>
 /// Grays the picture when the troop cannot be made, so it relies on mCanMake having been set by
 /// Show.
 /// </summary>
 public void CheckImgState() {
  GameTool.SetImgGray(uiPic, !mCanMake);
 }
}
