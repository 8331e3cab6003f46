/*
 * Drives the dialog where the player picks how many units of one troop to make and confirms the
 * order. OpenUI stores the tab ID and its ChildShipField row and sets a starting count capped by
 * uiMain.GetMaxCanMakeCount. UpdateMake then shows the count, total time, total costs, and used
 * volume over the maximum. The add, remove, min and max controls change mCurMakeCount within that
 * cap, and EnsureMake hands the count to uiMain.AddMake. Player.TempData.mbTroopFactoryAttShow
 * records whether the attribute panel is shown and chooses which open and close tween plays.
 */
using System;
using UnityEngine;

public class TroopFactoryUIDlgMakeInfoProduce : MonoBehaviour {

 public GameObject uiClose;
 public GameObject uiMinMake;
 public GameObject uiMaxMake;
 public UILabel uiMakeCount;
 public UILabel uiNeedMoney;
 public UILabel uiNeedOre;
 public UILabel uiNeedSenOre;
 public GameObject uiNeedMoneyIcon;
 public GameObject uiNeedOreIcon;
 public GameObject uiNeedSenOreIcon;
 public UILabel uiNeedTime;
 public UILabel uiNeedVolume;
 public GameObject uiEnsure;
 public TroopFactoryUIDlgMakeInfoAttr uiAttDlg;
 public TroopFactoryMain uiMain;
 public GameObject uiAttShowTip;
 public GameObject uiAttHideTip;
 public GameObject uiBlackGround;
 public TweenPosition mShowAttDlgTween;
 public TweenPosition mSingleShowTween;
 public TweenPosition mWithAttDlgTween;

 /// <summary>
 /// Starting count when the dialog opens; it is replaced by zero when nothing can be made.
 /// </summary>
 public int mDefaultMinMakeCount = 1;

 uint mTabID = UInt32.MaxValue;
 int mCurMakeCount = 1;
 /// <summary>
 /// Row for mTabID, set in OpenUI and read by every cost and volume calculation, so none of those
 /// may run before OpenUI.
 /// </summary>
 ChildShipField mField;

 /// <summary>
 /// Original from and to scales of the volume label's tween, cached by InitTwee so that AnimEnd can
 /// swap them and they can still be restored.
 /// </summary>
 Vector3 mfrom = Vector3.zero;
 Vector3 mto = Vector3.zero;
 TweenScale mscale;

 // Use this for initialization
 void Start() {
  // Both tip buttons toggle the attribute panel through the same handler.
  UIEventListener.Get(uiClose).onClick = CloseUI;
  UIEventListener.Get(uiAttShowTip).onClick = ShowAttInfo;
  UIEventListener.Get(uiAttHideTip).onClick = ShowAttInfo;
  UIEventListener.Get(uiMinMake).onClick = MinMake;
  UIEventListener.Get(uiMaxMake).onClick = MaxMake;
  UIEventListener.Get(uiEnsure).onClick = EnsureMake;
 }

 //-------------------逻辑------------------------------
 public void OpenUI(uint nTroopID) {
  uiBlackGround.SetActive(true);
  gameObject.SetActive(true);
  mTabID = nTroopID;
  mCurMakeCount = mDefaultMinMakeCount;
  if (GetMaxCanMakeCount() <= 0) {
   mCurMakeCount = 0;
  }
  ChildShipField field = Table<ChildShipField>.GetField(nTroopID);
  mField = field;
  ShowDefault();
  UpdateMake();
  if (Player.TempData.mbTroopFactoryAttShow) {
   if (null != mWithAttDlgTween) {
    gameObject.transform.localPosition = new Vector3(1, 1, 500);
    mWithAttDlgTween.Play(true);
    mWithAttDlgTween.onFinished = null;
   }
   else {
   }
   uiAttDlg.OpenUI();
  }
  else if (null != mSingleShowTween) {
   gameObject.transform.localPosition = new Vector3(1, 1, 500);
   mSingleShowTween.Play(true);
   mSingleShowTween.onFinished = null;
  }
  else {

  }
  uiAttDlg.InitUI(nTroopID);

  if (gameObject.GetComponent<PanelLoader>() == null)
   gameObject.AddComponent<PanelLoader>();
 }

 /// <summary>
 /// At the cap, the remaining room decides which tip shows. With a maximum of 100, a heart count of
 /// 60 and 3 units of 10 queued, 10 is left, enough for one more unit, so the
 /// TroopFactoryMakeMaxProduce tip shows. With a heart count of 65 only 5 is left, so the volume
 /// label pulses and the TroopFactoryMakeMaxHinge tip shows.
 /// </summary>
 public void AddMake() {
  int curMax = GetMaxCanMakeCount();
  if (mCurMakeCount < curMax) {
   mCurMakeCount++;
   UpdateMake();
  }
  else {
   {
    int maxnum = ProduceInterface.GetStorageMaxCount();
    int heart = uiMain.GetCurHeartCount();
    int makecount = GetMakeVolume();
    int resultnum = heart + makecount;
    int result = maxnum - resultnum;
    if (result >= mField.mStarHingCoint) {
     CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryMakeMaxProduce).mStrContent);
    }
    else {
     RefreshLabel(mCurMakeCount, curMax);
     CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryMakeMaxHinge).mStrContent);
    }
    return;
   }
  }
 }

 /// <summary>
 /// The count never goes below 1 here, and a count of 0 stays 0.
 /// </summary>
 public void DelMake() {
  if (mCurMakeCount > 1) {
   mCurMakeCount--;
   UpdateMake();
  }
 }


 //-----------------------------------------------------
 void ShowDefault() {
  uiNeedMoney.gameObject.SetActive(false);
  uiNeedOre.gameObject.SetActive(false);
  uiNeedSenOre.gameObject.SetActive(false);
  uiNeedMoneyIcon.SetActive(false);
  uiNeedOreIcon.SetActive(false);
  uiNeedSenOreIcon.SetActive(false);
 }
 /// <summary>
 /// Uses the same tween the open path chose, and hides the dialog and its backdrop once that tween
 /// finishes.
 /// </summary>
 void CloseUI(GameObject go) {
  if (Player.TempData.mbTroopFactoryAttShow) {
   if (null != mWithAttDlgTween) {
    mWithAttDlgTween.Play(false);
    mWithAttDlgTween.onFinished = OnUIPreHide;
   }
   else {
    OnUIPreHide(null);
   }
  }
  else if (null != mSingleShowTween) {
   mSingleShowTween.Play(false);
   mSingleShowTween.onFinished = OnUIPreHide;
  }
  else {
   OnUIPreHide(null);
  }
  if (uiAttDlg.gameObject.activeSelf) {
   uiAttDlg.CloseUI();
  }
 }
 /// <summary>
 /// Flips the remembered panel state, so the next OpenUI opens the same way.
 /// </summary>
 void ShowAttInfo(GameObject go) {
  if (uiAttDlg.gameObject.activeSelf) {
   uiAttDlg.HideAttDlg();
   Player.TempData.mbTroopFactoryAttShow = false;
   uiAttShowTip.SetActive(false);
   uiAttHideTip.SetActive(true);
   if (null != mWithAttDlgTween) {
    mWithAttDlgTween.Play(false);
   }
  }
  else {
   uiAttDlg.ShowAttDlg();
   Player.TempData.mbTroopFactoryAttShow = true;
   uiAttShowTip.SetActive(true);
   uiAttHideTip.SetActive(false);
   if (null != mWithAttDlgTween) {
    mWithAttDlgTween.Play(true);
   }
  }
 }
 /// <summary>
 /// Refreshes the labels only when the count actually changed.
 /// </summary>
 void MinMake(GameObject go) {
  int oldNum = mCurMakeCount;
  if (GetMaxCanMakeCount() <= 0) {
   mCurMakeCount = 0;
  }
  else {
   mCurMakeCount = 1;
  }
  if (mCurMakeCount != oldNum) {
   UpdateMake();
  }
 }
 /// <summary>
 /// When no unit can be made, the tip is chosen by the same rule as in AddMake. RefreshLabel then
 /// pulses the volume label only when the old count was 0 or equal to the new one, and one more
 /// unit would exceed the maximum.
 /// </summary>
 void MaxMake(GameObject go) {
  int oldNum = mCurMakeCount;
  mCurMakeCount = GetMaxCanMakeCount();
  if (mCurMakeCount <= 0) {
   {
    int maxnum = ProduceInterface.GetStorageMaxCount();
    int heart = uiMain.GetCurHeartCount();
    int makecount = GetMakeVolume();
    int resultnum = heart + makecount;
    int result = maxnum - resultnum;
    if (result >= mField.mStarHingCoint) {
     CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryMakeMaxProduce).mStrContent);
    }
    else {
     CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryMakeMaxHinge).mStrContent);
    }
   }
  }
  else {
   UpdateMake();
  }
  RefreshLabel(oldNum, mCurMakeCount);
 }
 /// <summary>
 /// A count of zero or less is refused with the TroopFactoryMakeMaxHinge tip. The tab ID is divided
 /// by 100 using integer division before it is passed on.
 /// </summary>
 void EnsureMake(GameObject go) {
  if (mCurMakeCount <= 0) {
   CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopFactoryMakeMaxHinge).mStrContent);
   return;
  }
  if (mTabID != UInt32.MaxValue) {
   uiMain.AddMake(mTabID / 100, mCurMakeCount, true);
  }
  CloseUI(null);
 }
 //----------------动画----------------
 void OnUIPreHide(UITweener tweener) {
  gameObject.SetActive(false);
  uiBlackGround.SetActive(false);
 }
 /// <summary>
 /// Costs scale linearly in unsigned arithmetic, so a money cost of 250 at count 4 shows 1000.
 /// Token costs are not shown here.
 /// </summary>
 void UpdateMake() {
  uiMakeCount.text = mCurMakeCount.ToString();
  InitRefLable();
  uiNeedTime.text = GameTool.GetStrTimeBySecond(GetMakeTime());
  foreach (OperNeedRes res in mField.mMakeNeedMoney) {
   CurrencyType type = (CurrencyType)res.mType;
   switch (type) {
    case CurrencyType.TOKEN:
     break;
    case CurrencyType.MONEY:
     uiNeedMoneyIcon.SetActive(true);
     uiNeedMoney.gameObject.SetActive(true);
     uint moneyNeed = res.mCount * (uint)mCurMakeCount;
     uiNeedMoney.text = "" + moneyNeed;
     break;
    case CurrencyType.ORE:
     uiNeedOre.gameObject.SetActive(true);
     uiNeedOreIcon.SetActive(true);
     uint oreNeed = res.mCount * (uint)mCurMakeCount;
     uiNeedOre.text = "" + oreNeed;
     break;
    case CurrencyType.SENIORORE:
     uiNeedSenOre.gameObject.SetActive(true);
     uiNeedSenOreIcon.SetActive(true);
     uint seniorOreNeed = res.mCount * (uint)mCurMakeCount;
     uiNeedSenOre.text = "" + seniorOreNeed;
     break;
   }
  }
 }
 /// <summary>
 /// For example, 10 per unit at count 3 gives 30.
 /// </summary>
 int GetMakeVolume() {
  int maxCanMake = 0;
  maxCanMake = mField.mStarHingCoint * (mCurMakeCount);
  return maxCanMake;
 }
 int GetMakeTime() {
  int uintime = 0;
  uintime = (int)(mField.mMakeNeedTime * mCurMakeCount);
  return uintime;
 }
 int GetMaxCanMakeCount() {
  int max = uiMain.GetMaxCanMakeCount(mTabID);
  return max;
 }

 /// <summary>
 /// Requires mscale to be cached, which happens when OpenUI calls UpdateMake and that calls
 /// InitRefLable. It checks the volume of one more unit: with a maximum of 100, a heart count of 60
 /// and 10 per unit, count 3 gives 100, so there is no pulse. Count 4 gives 110, so the label turns
 /// red, shows 110/100 and scales from mfrom to mto. A pulse that is already running is left alone.
 /// </summary>
 void RefreshLabel(int nOldNum, int nNewNum) {

  if (nOldNum == 0 || nOldNum == nNewNum) {
   int maxnum = ProduceInterface.GetStorageMaxCount();
   int heart = uiMain.GetCurHeartCount();
   int makecount = mField.mStarHingCoint * (nNewNum + 1);
   int resultnum = heart + makecount;
   if (resultnum > maxnum) {
    if (mscale.enabled) {
     return;
    }
    else {
     uiNeedVolume.transform.localScale = mfrom;
     mscale.from = mfrom;
     mscale.to = mto;
     mscale.enabled = true;
     mscale.callWhenFinished = "AnimEnd";
     mscale.eventReceiver = gameObject;
     mscale.Reset();
     mscale.Play(true);
     uiNeedVolume.text = "" + resultnum + "/" + maxnum;
     uiNeedVolume.color = Color.red;
    }
   }
  }
 }
 /// <summary>
 /// Called by name through the tween's callWhenFinished. It plays back toward mfrom, and then
 /// InitRefLable restores the normal label.
 /// </summary>
 void AnimEnd() {
  mscale.from = mto;
  mscale.to = mfrom;
  mscale.enabled = true;
  mscale.callWhenFinished = "InitRefLable";
  mscale.eventReceiver = gameObject;
  mscale.Reset();
  mscale.Play(true);
 }

 /// <summary>
 /// Stops any pulse, resets the scale, and shows the heart count plus queued volume over the
 /// maximum.
 /// </summary>
 void InitRefLable() {
  uiNeedVolume.color = Color.white;
  if (null == mscale) {
   InitTwee();
  }
  uiNeedVolume.transform.localScale = mfrom;
  mscale.enabled = false;

  int maxnum = ProduceInterface.GetStorageMaxCount();
  int heart = uiMain.GetCurHeartCount();
  int makecount = GetMakeVolume();
  int resultnum = heart + makecount;

  uiNeedVolume.text = "" + resultnum + "/" + maxnum;
 }
 /// <summary>
 /// Reads the tween's from and to values once, before AnimEnd swaps them, and needs a TweenScale on
 /// the volume label.
 /// </summary>
 void InitTwee() {
  mscale = uiNeedVolume.gameObject.GetComponent<TweenScale>();
  mfrom = mscale.from;
  mto = mscale.to;
 }
}
