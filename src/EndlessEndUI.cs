/*
 * Result panel for either an endless run or an instance, chosen by UI argument 0: 0 selects the
 * endless section and 1 the instance section. The endless branch scales the money from argument 1
 * and shows whether the final big step is finished. The instance branch fills the award slots from
 * the result money and the configured item, then hides the unused slots. Exit hides the panel,
 * sets the buff id and fires the pause and leave-stage events.
 */
using UnityEngine;

public class EndlessEndUI : MonoBehaviour
{
    void Awake()
    {
        // Any other value leaves both sections inactive and fills nothing.
        int dirType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.EndlessEndUI, 0);
        objEndless.SetActive(dirType == 0);
        objFuben.SetActive(dirType == 1);

        if (dirType == 0)
        {
            RefreshEndlessInfo();
        }
        else if (dirType == 1)
        {
            RefreshFubenInfo();
        }

        UIResHelper.LoadSpriteRes(this.gameObject);

        UIEventListener.Get(objBtnExit).onClick += OnClkExit;
    }

    void RefreshEndlessInfo()
    {
        int award = UIMgr.GetInstence().GetUIArg<int>(PathConfig.EndlessEndUI, 1);

        //商店天赋
        uint factor = CommanderOpeater.GetCommanderSKillEffect(CommanderSkillLogicID.CSL_ENDLESS);
        // The commander skill adds a percentage and the VIP level then multiplies the result. For
        // example, award 205 with factor 15 adds 205*15/100 = 30 (integer division) for 235, and
        // an mEndlessDouble of 2 gives 470.
        award = (int)(award + (award * factor / 100));

        int vipLevel = Player.GetVIPLevel();
        VipInfoField vipInfo = Table<VipInfoField>.GetField(vipLevel);
        award *= vipInfo.mEndlessDouble;

        //挑战完成
        int bigStep = Singleton<EndlessMarchMgr>.Instance().GetCurBigStep();         
        // There are three big steps, indexed 0 to 2. The run counts as complete only when the
        // current step is 2 and its state is eClose, which shows objOver instead of objNext.
        int bigStepCount = 3;
        bool bComplete = false;
        if(bigStep == (bigStepCount - 1) && 
           Singleton<EndlessMarchMgr>.Instance().
           GetBigStepState(bigStep)== EndlessMarchMgr.MarchState.eClose)
        {
            bComplete = true;
        }
        objNext.SetActive(!bComplete);
        objOver.SetActive(bComplete);

        // The label's existing text is used as the format template, with the award filling its
        // placeholder.
        labelMoney.text = string.Format(labelMoney.text, award);
    }

    void RefreshFubenInfo()
    {
        int nFlagIndex = 0;

        FubenConfigField fubenConfig = Table<FubenConfigField>.GetField((int)Player.MapID);
        FubenMgr.FubenResult result = FubenMgr.GetFubenResult();

        // Slots are filled in order: first each money entry with a type of 0 or more and a
        // positive amount, then the configured item if both its type and count are positive.
        // awardFubenScripts must have enough entries for all of them.
        for (int i = 0; i < FubenMgr.FubenResult.moneycount; ++i)
        {
            if (result.marrMoneyType[i] >= 0 && result.marrMoneyNum[i] > 0)
            {
                awardFubenScripts[nFlagIndex].SetAwardMoney(result.marrMoneyType[i], result.marrMoneyNum[i]);
                ++nFlagIndex;
            }
        }

        if (fubenConfig.miItemType > 0 && fubenConfig.miItemNum > 0)
        {
            awardFubenScripts[nFlagIndex].SetAwardItem(fubenConfig.miItemType, fubenConfig.miItemNum);
            ++nFlagIndex;
        }

        for (; nFlagIndex < awardFubenScripts.Length; ++nFlagIndex)
        {
            // SetAwardID(-1) hides each leftover slot.
            awardFubenScripts[nFlagIndex].SetAwardID(-1);
        }
        
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sstage_3stars;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.EndlessEndUI);
        // Sets the buff id to uint.MaxValue before the leave events fire.
        Player.PlayerBase.muFubenBuffID = uint.MaxValue;
        EventMgr.FireEvent(EventEnum.OnSailPause);
        EventMgr.FireEvent(EventEnum.OnLeaveStage);
    }

    //结束按钮
    public GameObject objBtnExit;
    public UILabel   labelMoney;

    public GameObject objNext;
    public GameObject objOver;

	public GameObject objEndless;
	public GameObject objFuben;

	public CommonAwardItemInfo[] awardFubenScripts;
}
