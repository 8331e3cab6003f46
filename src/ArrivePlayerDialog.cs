/*
 * Dialog for a space PVP player that has been reached. On Start it wires the cancel and start
 * buttons and fills itself from Player.TargetID. Show looks up that deploy's player data and
 * displays the name, battle force and level. It also shows a money award and an item award from
 * the award row for that level, plus the deploy object's model when it has a bundle path. Starting
 * the battle hands a new SpacePvpBattleCommond to BattleDelegate and closes the dialog.
 */
using UnityEngine;

public class ArrivePlayerDialog : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel forceLabel;
    public UILabel lvLabel;
    public UILabel awardLabel;
    public UIModelLoader modelScript;
    public GameObject CancelBtn;    
    public GameObject BattleStartBtn;
    public ItemSlot spacePVPAward;

    /// <summary>
    /// Set only when Show finds player data. Hide resets it to 0, while Close leaves it unchanged.
    /// </summary>
    int mDeployID;

    public int DeployID { get { return mDeployID; } }

    void Start()
    {
        UIEventListener.Get(CancelBtn).onClick = OnCancelClick;
        UIEventListener.Get(BattleStartBtn).onClick = OnStartClick;
        Show(Player.TargetID);

        UIResHelper.LoadSpriteRes(gameObject);
    }

    void OnCancelClick(GameObject go)
    {
        Close();
    }

    void OnStartClick(GameObject go)
    {
        BattleStart();
    }

    void OnDestroy()
    {
    }




    public void Show(int id)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        SpacePVPSimpleData data = SpacePVPMgr.Instance.GetSimplePlayerByDeployID((uint)id);
        // With no data for the id, the dialog is still made active, but its labels and mDeployID
        // keep their previous values.
        if (data != null)
        {
            mDeployID = id;
            nameLabel.text = data.m_szName;
            int force = (int)data.m_BattleForce;
            forceLabel.text = force.ToString();
            lvLabel.text = data.m_Level.ToString();
            SpacePvpAwardField field = Table<SpacePvpAwardField>.GetField((int)data.m_Level);
            // The money award shown is element 3 of that level's m_Money array.
            awardLabel.text = field.m_Money[3].ToString();
            GameObject go = SpaceFlight.GetDeployObject((uint)id);
            if (go)
            {
                SpaceObj si = go.GetComponent<SpaceObj>();
                // The model is shown only when the deploy object exists and has a SpaceObj with a
                // non-empty bundle path. Otherwise the model loader is left as it was.
                if (si && !string.IsNullOrEmpty(si.bundleDir))
                {
                    modelScript.gameObject.SetActive(true);
                    modelScript.SetUIModelPath(si.bundleDir);
                }
            }
           
            if (spacePVPAward != null)
            {
                spacePVPAward.gameObject.SetActive(true);
                spacePVPAward.ShowItem(field.m_ItemID, field.m_ItemCount, ItemSlot.ItemShowType.Type_Item);
            }
        }
    }

    /// <summary>
    /// 隐藏邀请界面
    /// </summary>
    public void Hide()
    {
        mDeployID = 0;
        UIMgr.GetInstence().HideUI(PathConfig.ArrivePlayerDialog);
    }

    public void Close()
    {
        UIMgr.GetInstence().HideUI(PathConfig.ArrivePlayerDialog);
    }

    public void BattleStart()
    {
        // The command reads Player.TargetID itself when ready, so nothing from this dialog is
        // passed in.
        SpacePvpBattleCommond cmd = new SpacePvpBattleCommond();
        BattleDelegate.BattleStart(cmd);
        Close();
    }
}
