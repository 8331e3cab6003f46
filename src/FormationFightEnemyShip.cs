/*
 * One enemy ship slot: it shows a ship sprite and a player name, keeps the player's GUID, and on
 * click opens the ship tips UI for that GUID.
 */
using UnityEngine;

public class FormationFightEnemyShip : MonoBehaviour
{
    public UISprite ShipSprite;
    public UILabel ShipName;

    public uint EnemyGUID;

    public void SetShipInfo(string atlasName, string spriteName, string playerName, uint uGUID)
    {
        SpriteLoader Loader = ShipSprite.gameObject.AddComponent<SpriteLoader>();
        Loader.atlasPath = atlasName;
        Loader.spriteName = spriteName;
        ShipName.text = playerName;

        EnemyGUID = uGUID;
    }

    public void CleanShipInfo()
    {
        ShipSprite.atlas = null;
        ShipSprite.spriteName = string.Empty;
        ShipName.text = string.Empty;

        EnemyGUID = 0;
    }

    void OnClick()
    {
        // A GUID of 0, the value CleanShipInfo leaves, marks an empty slot that opens nothing.
        if (EnemyGUID <= 0)
        {
            return;
        }

        UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[]{5, EnemyGUID});
    }
}
