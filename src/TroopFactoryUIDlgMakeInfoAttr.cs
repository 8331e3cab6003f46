/*
 * Side panel of the produce dialog that shows one troop's name, level, mStarHingCoint value, stats
 * and skill, and slides in or out with tweens. InitUI fills the labels from the ChildShipField
 * row. OpenUI and CloseUI use mWithAttDlgTween, while ShowAttDlg and HideAttDlg use
 * mShowAttDlgTween. Each deactivates the object only after its reverse tween ends, or at once when
 * that tween is unassigned.
 */
using UnityEngine;

public class TroopFactoryUIDlgMakeInfoAttr : MonoBehaviour
{
 public UISprite uiImg;
 public UILabel uiName;
 public UILabel uiLevel;
 public UILabel uiNeedRes;

 public UILabel uiAttack;
 public UILabel uiDefcence;
 public UILabel uiHit;
 public UILabel uiMiss;
 public UILabel uiCmd;
 public UILabel uiHp;

 public UILabel uiAttackNum;
 public UILabel uiDefcenceNum;
 public UILabel uiHitNum;
 public UILabel uiMissNum;
 public UILabel uiCmdNum;
 public UILabel uiHpNum;

 public UILabel uiSkillName;
 public UILabel uiSkillCdTime;
 public UILabel uiSkillInfo;
 public UILabel uiTroopTip;



 public TweenPosition mShowAttDlgTween;
 public TweenPosition mWithAttDlgTween;

 /// <summary>
 /// 0xffffffff means no troop has been set yet.
 /// </summary>
 private uint mTroopID = 0xffffffff;
 private uint TroopID { get { return mTroopID; } }


 /// <summary>
 /// Expects a row to exist for nTroopID. Hit and Miss get a percent sign, and the other stats are
 /// plain numbers.
 /// </summary>
 public void InitUI(uint nTroopID)
 {
  mTroopID = nTroopID;
  ChildShipField field = Table<ChildShipField>.GetField(nTroopID);
  uiName.text = field.mName;
  uiLevel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + field.mLv.ToString();
  // The value is prefixed with an NGUI inline color tag.
  uiNeedRes.text = "[00FF00]" + field.mStarHingCoint.ToString();

  uiImg.gameObject.AddComponent<SpriteLoader>();
  uiImg.gameObject.GetComponent<SpriteLoader>().atlasPath = field.AtlasDir;
  uiImg.gameObject.GetComponent<SpriteLoader>().spriteName = field.spriteName;


  uiAttack.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Attack).mStrContent;
  uiAttackNum.text = field.GetAttack(TalentOperator.TalentData).ToString();

  uiDefcence.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Defence).mStrContent;
  uiDefcenceNum.text = field.GetDefence(TalentOperator.TalentData).ToString();


  uiHit.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Hit).mStrContent;
  uiHitNum.text = field.GetHit(TalentOperator.TalentData).ToString() + "%";


  uiMiss.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Miss).mStrContent;
  uiMissNum.text = field.GetMiss(TalentOperator.TalentData).ToString() + "%";

  uiHp.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.Shield).mStrContent;
  uiHpNum.text = field.GetShield(TalentOperator.TalentData).ToString();

  uiCmd.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.AttributeCommand).mStrContent;
  uiCmdNum.text = field.GetCommand(TalentOperator.TalentData).ToString();

  // Shows only the last valid skill, and only when its ID is positive; otherwise the skill labels
  // keep their previous text. The cooldown is divided by 1000 and shown to one decimal, so 2500
  // becomes 2.5 followed by the localized seconds word.
  if (field.mValidSkillCount > 0)
  {
   int nSkillID = field.mSkillID[field.mValidSkillCount - 1];
   if (nSkillID > 0)
   {
    SpellField skillField = Table<SpellField>.GetField(nSkillID);
    uiSkillName.text = skillField.mSpellName;
    int nSkillCd = skillField.GetSkillCD(TalentOperator.TalentData, nTroopID);
    uiSkillCdTime.text = (nSkillCd / 1000.0f).ToString("f1") + Table<StrDicField>.GetField((int)STRDIC_TYPE.Second).mStrContent;
    uiSkillInfo.text = skillField.GetSkillDesc(TalentOperator.TalentData, nTroopID);
   }
  }

  uiTroopTip.text = field.mInfo;

  // The PanelLoader is added only once, whichever of InitUI, OpenUI or ShowAttDlg runs first.
  if (gameObject.GetComponent<PanelLoader>() == null)
   gameObject.AddComponent<PanelLoader>();
 }


 public void OpenUI()
 {
  gameObject.SetActive(true);
  if (null != mWithAttDlgTween)
  {
   // Moves the panel to z 500 before the open tween plays.
   gameObject.transform.localPosition = new Vector3(0, 0, 500);
   mWithAttDlgTween.Play(true);
   mWithAttDlgTween.onFinished = OnUIOpen;
  }
  else
   OnUIOpen(null);

  if (gameObject.GetComponent<PanelLoader>() == null)
   gameObject.AddComponent<PanelLoader>();
 }

 /// <summary>
 /// Deactivates only when the reverse tween finishes, so the panel stays visible while it slides
 /// out.
 /// </summary>
 public void CloseUI()
 {
  if (null == mWithAttDlgTween)
   OnUIClose(null);
  else
  {
   mWithAttDlgTween.Play(false);
   mWithAttDlgTween.onFinished = OnUIClose;
  }
 }

 public void ShowAttDlg()
 {
  gameObject.SetActive(true);
  if (null != mShowAttDlgTween)
  {
   mShowAttDlgTween.Play(true);
   mShowAttDlgTween.onFinished = OnShowActionOver;
  }
  else
  {
   OnShowActionOver(null);
  }

  if (gameObject.GetComponent<PanelLoader>() == null)
   gameObject.AddComponent<PanelLoader>();
 }

 /// <summary>
 /// The object stays active until the reverse tween ends and OnHideActionOver runs.
 /// </summary>
 public void HideAttDlg()
 {
  if (null != mShowAttDlgTween)
  {
   mShowAttDlgTween.Play(false);
   mShowAttDlgTween.onFinished = OnHideActionOver;
  }
  else
   OnHideActionOver(null);
 }

 void OnUIOpen(UITweener tweener)
 {
 }
 void OnHideActionOver(UITweener tweener)
 {
  gameObject.SetActive(false);
 }
 
 void OnShowActionOver(UITweener tweener) { }
 void OnUIClose(UITweener tweener)
 {
  gameObject.SetActive(false);
 }
}
