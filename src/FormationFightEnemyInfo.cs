/*
 * Shows a popup for one enemy alliance-battle team, found by its leader GUID. Show resets the ship
 * slots and activates the popup, then fills one slot per teammate from its ship-type table row. It
 * then fills the commander's level, grade, name and head, and last the battle-eye attribute
 * labels. Both teammate positions and attribute positions go through Pos2Idx to pick a slot. A
 * missing enemy, commander archive or commander table row deactivates the popup and ends Show
 * early.
 */
using UnityEngine;

public class FormationFightEnemyInfo : MonoBehaviour
{
    public GameObject CloseBtn;
    public FormationFightEnemyShip[] EnemySlots;
    public UILabel[] EyeInfos;

    public UILabel ComName;
    public UISprite ComHead;
    public UISprite ComGrade;
    public UILabel ComLevel;

    /// <summary>
    /// Maps slot index to formation position: slot i of EnemySlots and EyeInfos shows position
    /// Pos2Idx[i], so with {4, 1, 7} position 7 goes to slot 2.
    /// </summary>
    public int[] Pos2Idx;

    void Start()
    {        
        UIEventListener.Get(CloseBtn).onClick = OnClose;
    }

    public void Show(uint leaderGUID)
    {
        CleanUI();

        gameObject.SetActive(true);

        UIPanel panel = GetComponent<UIPanel>();
        panel.enabled = false;

        AlnBatEnemy Enemy = AllianceBattleDataBase.Instance.GetEnemyTeamByGUID(leaderGUID);
        if (Enemy == null)
        {
            gameObject.SetActive(false);
            return;
        }

        int BattleEB = 0;
        CommanderArchive Commander = Enemy.m_ALNAllTeamData.m_CommanderArchive;
        if (Commander == null)
        {
            gameObject.SetActive(false);
            return;
        }

        foreach(var TeamMate in Enemy.m_ALNAllTeamData.m_ALNTeamMateData)
        {
            if (null == TeamMate)
            {
                continue;
            }

            uint ShipType = TeamMate.m_ShipMemory.m_ShipMemory.m_Type;
            LeadShipField field = Table<LeadShipField>.GetField((int)ShipType);
            if (null == field)
            {
                continue;
            }

            // The slot gets the ship icon and the teammate's name and GUID; the GUID lets the slot
            // open ship tips when clicked.
            int Slot = Position2Index((int)TeamMate.m_uPos);
            EnemySlots[Slot].SetShipInfo(field.AtlasDir, field.spriteName, TeamMate.m_ALNTeamBaseData.m_szName, TeamMate.m_ALNTeamBaseData.m_uGUID);

            ShipMemory shipmem = ShipOperate.CalcAlnShipMemory(TeamMate.m_ShipMemory.m_ShipMemory, TeamMate.m_uPos, Player.PlayerBase.mStarID,
                                                               Player.PlayerBase.m_AlliancePropExp, Commander, TeamMate.m_ShipMemory.m_TalentArchive, Player.PlayerBase.mTopLv);
            if (null == shipmem)
            {
                continue;
            }

            uint ShipBattleEffect = ShipOperate.GetMainShipBattleEffect(shipmem, TeamMate.m_uPos);

            BattleEB += (int)ShipBattleEffect;
        }

        ComLevel.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + " " + Commander.muLevel;
        ComUpGradeLvSpriteFleld UpgradeSpriteField = Table<ComUpGradeLvSpriteFleld>.GetField((int)Commander.mUpGradeLv);
        // The grade sprite only changes when the upgrade level has a table row; otherwise ComGrade
        // keeps what it showed before.
        if (null != UpgradeSpriteField)
        {
            SpriteLoader Sprite = ComGrade.gameObject.AddComponent<SpriteLoader>();
            Sprite.atlasPath = UpgradeSpriteField.mAltas;
            Sprite.spriteName = UpgradeSpriteField.mImageName;
        }

        CommanderField commanderField = Table<CommanderField>.GetField((int)Commander.muCommanderType);
        if (null == commanderField)
        {
            gameObject.SetActive(false);
            return;
        }

        if (null != Commander)
        {
            ComName.text = commanderField.mCommanderName;

            SpriteLoader Sprite = ComHead.gameObject.AddComponent<SpriteLoader>();
            Sprite.atlasPath = commanderField.mAltas;
            Sprite.spriteName = commanderField.mImageName;
        }

        // Pos is the index into mBattleEyeAttr, used as a position; positions absent from Pos2Idx
        // are skipped but still advance Pos.
        int Pos = 0;
        AttrValue[] pAttrs = Enemy.m_ALNAllTeamData.m_CommanderArchive.mBattleEyeAttr;
        foreach(var Attr in pAttrs)
        {
            if (!IsAllianceBattlePos(Pos))
            {
                Pos++;
                continue;
            }

            int Slot = Position2Index(Pos);
            // IDs under 100 show a plain value, except hit and miss, which are divided by 10 and
            // given a percent sign (150 shows as 15%); IDs of 100 and up show the raw value with a
            // percent sign.
            if(Attr.mAttrID < 100)
            {
                if ((int)BasePropertyType.ePROYERTY_HIT == Attr.mAttrID ||
                    (int)BasePropertyType.ePROYERTY_MISS == Attr.mAttrID)
                {
                    EyeInfos[Slot].text = PlayerInterface.GetAttrNameByID((BasePropertyType)Attr.mAttrID) + ":" + (Attr.mValue / 10).ToString() + "%";
                }
                else
                {
                    EyeInfos[Slot].text =  PlayerInterface.GetAttrNameByID((BasePropertyType)Attr.mAttrID) + ":" + Attr.mValue.ToString();
                }
            }
            else
            {
                EyeInfos[Slot].text = PlayerInterface.GetAttrNameByID((BasePropertyType)Attr.mAttrID) + ":" + Attr.mValue.ToString() + "%";
            }
            EyeInfos[Slot].color = PlayerInterface.GetAttrColorByID((BasePropertyType)Attr.mAttrID);

            Pos++;
        }

        if (null == GetComponent<PanelLoader>())
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// Linear search that returns the first slot whose position matches, or -1 when the position is
    /// not in Pos2Idx.
    /// </summary>
    private int Position2Index(int nPos)
    {
        for (int i = 0; i < Pos2Idx.Length; i++)
        {
            if (nPos==Pos2Idx[i])
            {
                return i;
            }
        }

        return -1;
    }

    private bool IsAllianceBattlePos(int nPos)
    {
        for (int i = 0; i < Pos2Idx.Length; ++i)
        {
            if (Pos2Idx[i] == nPos)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only the ship slots are reset; eye labels and commander widgets keep their text until Show
    /// writes them again.
    /// </summary>
    private void CleanUI()
    {
        for (int i = 0; i < EnemySlots.Length; i++ )
        {
            EnemySlots[i].CleanShipInfo();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnClose(GameObject go)
    {
        gameObject.SetActive(false);
    }

}
