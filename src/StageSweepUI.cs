/*
 * Plays the result of a stage sweep step by step. It reveals monsters, their kills, the dropped
 * items and finally the summary panel. Update advances one reveal per timeInterval of
 * TimeUtil.TickCount, but only while mbIsLoadOk is set. Each reveal calls LoadRes, which clears
 * that flag and attaches a PanelLoader; its callback, OnLoadOk, sets the flag again and restarts
 * the timer, so each step waits for that callback. miStep moves 1, 2, 3 and then 0, which stops
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageSweepUI : MonoBehaviour {

    public GameObject[] objMonsters;//怪物出现图片
    public GameObject[] objMosnterKills;//怪物被杀死图
    public UISprite[] objItems;//装备或物品
    public GameObject objFinal;
    public UISprite[] iconMoneyIcon;
    public UILabel[] labelMoneyLabel;
    public UILabel labelExp;
    public UILabel labelName;
    public GameObject objReturn;
    public GameObject objNoItemInfo;

    public UILabel labelCommandExp;

    private bool mbIsLoadOk = false;

    private WipeInfo mWipeInfo;

    private int miStep = 0;//0结束 1出怪物 2出物品 3结算面板
    /// <summary>
    /// Stays zero until the first OnLoadOk, and Update waits while it is zero.
    /// </summary>
    private ulong mulTimeBegin = 0;
    private int miMonsterCount = 0;
    private int miItemCount = 0;

    /// <summary>
    /// Compared with the difference of two TimeUtil.TickCount readings, so it is in that counter's
    /// unit.
    /// </summary>
    public float timeInterval = 500;

    private bool mbNeedCloseBufUI;
	// Use this for initialization
	void Start () {
        // Argument slots 0, 1 and 2 of this UI hold the sweep result, the title text and whether
        // StageBuffUI should be hidden once a load finishes.
        mWipeInfo = UIMgr.GetInstence().GetUIArg<WipeInfo>(PathConfig.StageSweepUI, 0);
        labelName.text = UIMgr.GetInstence().GetUIArg<string>(PathConfig.StageSweepUI, 1);
        mbNeedCloseBufUI = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.StageSweepUI, 2);
        UIEventListener.Get(objReturn).onClick += OnClkReturn;
        objNoItemInfo.SetActive(false);
        ConstructData();
        LoadRes();
        miStep = 1;
	}

    void OnClkReturn(GameObject obj) {
        UIMgr.GetInstence().HideUI(PathConfig.StageSweepUI);
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
    }

    void ConstructData() {
        objFinal.SetActive(false);

        foreach (var i in objMonsters) {
            i.SetActive(false);
        }
        foreach (var i in objMosnterKills) {
            i.SetActive(false);
        }
        foreach (var i in objItems) {
            i.gameObject.SetActive(false);
        }

        int index = 0;
        int indexEquip = 0;
        // Drops fill objItems from slot 0 in list order and stop when the slots run out; drops of
        // other types take no slot.
        foreach (DropListField.DropItem dropItem in mWipeInfo.mDropItems) {
            if (index >= objItems.Length)
                break;
            if (dropItem.dropType == (int)DROP_TYPE.DROP_EQUIP) {
                EquipField item = Table<EquipField>.GetField(dropItem.itemID);
                UIResHelper.SetSpriteImg(objItems[index], item.mEquipAltasName, item.mImageName,true,false);
                // Equipment drops take the GUIDs in mEquipGuid in order; once those run out, the
                // tooltip falls back to the table item ID.
                if (indexEquip < mWipeInfo.mEquipGuid.Count) {
                    ShowTipScript.Get(objItems[index].gameObject).SetEquipInfo(mWipeInfo.mEquipGuid[indexEquip]);
                    indexEquip++;
                }
                else
                {
                    ShowTipScript.Get(objItems[index].gameObject).SetEquipInfo(dropItem.itemID);
                }
                index++;
            }
            else if (dropItem.dropType == (int)DROP_TYPE.DROP_ITEM) {
                ItemField item = Table<ItemField>.GetField(dropItem.itemID);
                UIResHelper.SetSpriteImg(objItems[index], item.mItemAltasName, item.mImageName,true,false);
                ShowTipScript.Get(objItems[index].gameObject).SetItemInfo(dropItem.itemID);
                index++;
            }
        }

        foreach (var i in iconMoneyIcon) {
            i.gameObject.SetActive(false);
        }
        foreach (var i in labelMoneyLabel) {
            i.text = string.Empty;
        }

        index = 0;
        // Only currencies with a non-negative key and a positive amount are shown, packed into
        // consecutive slots. For example, if the first entry has amount 0 and the second 5, the
        // second goes to slot 0.
        foreach (KeyValuePair<int, int> kv in mWipeInfo.mMoneys) {
            if (kv.Key >= 0 && kv.Value > 0) {
                string atlasName = CurrencyField.GetMoneyIconAssetPath(true, kv.Key);
                string imageName = CurrencyField.GetMoneyIconImgName(true, kv.Key);
                UIResHelper.SetSpriteImg(iconMoneyIcon[index], atlasName, imageName,false);
                labelMoneyLabel[index].text = string.Empty + kv.Value;

                index++;
            }
        }

        labelExp.text = string.Empty + mWipeInfo.mExp;
        labelCommandExp.text = string.Empty + mWipeInfo.mCommandExp;
    }

    void OnLoadOk() {
        // Hides the buff panel only when the caller asked for it and that panel exists.
        if (mbNeedCloseBufUI && UIMgr.GetInstence().GetUIObject(PathConfig.StageBuffUI) != null) {
            UIMgr.GetInstence().HideUI(PathConfig.StageBuffUI);
        }
        mbIsLoadOk = true;
        RecordTime();
    }

    void RecordTime() {
        mulTimeBegin = (ulong)TimeUtil.TickCount;
    }

    private void LoadRes() {
        mbIsLoadOk = false;
        gameObject.AddComponent<PanelLoader>();
        PanelLoader loader = gameObject.GetComponent<PanelLoader>();
        loader.onCallback = OnLoadOk;
        
    }



    void Update() {
        if (mbIsLoadOk == false || miStep == 0) {
            return;
        }

        ulong tick = (ulong)TimeUtil.TickCount;
        if (mulTimeBegin == 0)
            return;
        if (tick - mulTimeBegin < timeInterval)
            return;
        // Restarting from the current tick keeps the steps spaced by timeInterval.
        mulTimeBegin = tick;
        if (miStep == 1) {
            ShowMonster();
        }
        else if(miStep == 2) {
            ShowItem();
        }
        else if (miStep == 3) {
            ShowOverInfo();
        }


    }

    void ShowMonster() {
        // Each monster takes two ticks: an even count shows its image, an odd count its kill
        // image. With 2 monsters, counts 0 to 3 show monster 0, kill 0, monster 1 and kill 1, and
        // count 4 moves on to items. With no monsters, the first tick moves on directly.
        if (miMonsterCount < mWipeInfo.mMonsters.Count*2) {
            int index = miMonsterCount/2;
            if (miMonsterCount%2 > 0)
            {
                objMosnterKills[index].SetActive(true);
            }
            else
            {
                objMonsters[index].SetActive(true);
            }
            miMonsterCount++;
        }
        if (miMonsterCount >= mWipeInfo.mMonsters.Count*2) {
            miStep = 2;
        }
        LoadRes();
    }

    void ShowItem() {
        if (miItemCount < mWipeInfo.mDropItems.Count) {
            objItems[miItemCount].gameObject.SetActive(true);
            miItemCount++;
        }
        // The step also ends once every item slot is shown. With no drops at all, the first tick
        // shows the no-items notice and moves to the summary.
        if (miItemCount >= mWipeInfo.mDropItems.Count || miItemCount >= objItems.Length) {
            if (mWipeInfo.mDropItems.Count == 0) {
                objNoItemInfo.SetActive(true);
            }

            miStep = 3;
        }
        LoadRes();
    }

    void ShowOverInfo() {
        objFinal.SetActive(true);
        // Step 0 makes Update return at once, which ends the sequence.
        miStep = 0;
        LoadRes();
    }


}
