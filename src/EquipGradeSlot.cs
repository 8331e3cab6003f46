using UnityEngine;

/// <summary>
/// Slot for one equipment entry in the grade screen; call ShowEquip before any click, since OnClick
/// relies on the stored GUID and table ID.
/// </summary>
public class EquipGradeSlot : MonoBehaviour
{
    public UISprite icon;        //装备图标
    public UILabel GradeLV;      //等阶
    public GameObject CanUse;   //装备等阶能否使用
    public GameObject potential;//当前潜力
    private long mEquipGUID;
    private uint mEquipTabID;
    private bool mIsPackage = true;
    //element show init
    public void ShowEquip( long EquipGUID, uint EquipTabID, bool IsPackage )
    {
        mEquipGUID = EquipGUID;
        mIsPackage = IsPackage;
        mEquipTabID = EquipTabID;
        LoadEquipIcon( EquipTabID );//load icon
    }
    // load equi icon by table ID and archive
    private void LoadEquipIcon( uint EquipTabID )
    {
        EquipField EquipTable = Table<EquipField>.GetField(EquipTabID);

        icon.gameObject.SetActive(true);

        // A SpriteLoader that no PanelLoader has applied yet is reused with this table ID's atlas
        // and sprite.
        if (null == icon.gameObject.GetComponent<SpriteLoader>())
        {
            icon.gameObject.AddComponent<SpriteLoader>();
        }
        icon.GetComponent<SpriteLoader>().atlasPath = EquipTable.mEquipAltasName;
        icon.GetComponent<SpriteLoader>().spriteName = EquipTable.mImageName;
        EquipArchive mEquipArc = null;

        // Package equipment and ship equipment are looked up in different stores, so the flag must
        // match where the GUID lives.
        if( mIsPackage == true )
            mEquipArc = ItemOperate.GetEquipArchiveByGUID( mEquipGUID );
        else
            mEquipArc = ItemOperate.GetShipEquipArchiveByGUID( mEquipGUID );

        // The potential badge is set the same way, so a change in level-up capability is shown.
        {
            int iEquipCapable = ItemOperate.GetEquipLvUpCapable(mEquipArc);
            string EquipAtrasLv = string.Empty;
            string EquipImageNameLv = string.Empty;
            string markString = string.Empty;

            ItemOperate.GetEquipCapableAtlas( iEquipCapable, out EquipAtrasLv, out EquipImageNameLv, out markString);

            SpriteLoader spr = potential.GetComponent<SpriteLoader>();
            if (null == spr)
                spr = potential.AddComponent<SpriteLoader>();
            spr.atlasPath = EquipAtrasLv;
            spr.spriteName = EquipImageNameLv;
        }


        if (EquipTable.mEquipGradeLv != string.Empty )
        {
            GradeLV.gameObject.SetActive(true);
            GradeLV.text = EquipTable.mEquipGradeLv;
        }
        else
        {
            GradeLV.gameObject.SetActive(false);
        }

        // The lock mark shows while the player's level is below the equipment's use level; equal
        // level counts as usable.
        if ( EquipTable.mUseLevel > Player.PlayerBase.muLevel )
        {
            if( CanUse != null )
                CanUse.SetActive( true );
        }
        else
        {
            if( CanUse != null )
                CanUse.SetActive( false );
        }
    }
    public void FlushEquip( uint EquipTabID )
    {
        mEquipTabID = EquipTabID;
        LoadEquipIcon( EquipTabID );//load icon
    }
    public void OnClick()
    {
        // Zero, negative and uint.MaxValue IDs mean the slot holds no real equipment, so the click
        // does nothing.
        if( mEquipGUID <= 0 ) 
            return;

        if( mEquipTabID <= 0 || mEquipTabID == uint.MaxValue )
            return;
    // down show res flush
        GameObject g = gameObject.transform.parent.gameObject; // role
        GameObject g2 = g.transform.parent.gameObject; // scrollview
        g2.GetComponent<EquipGradeMainUI>().FlushGradeEquipInfo( mEquipGUID, mIsPackage ); //flush right ui show
    }
}
