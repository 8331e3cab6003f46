/*
 * Fills one ship's card in the battle HUD with name, level and icon. Indices below 8 count as the
 * own team and 8 and up as the enemy; the side picks the name colour and the background sprites.
 * In replay mode the texts come from BattleManager's recorded lists, and the name colour is not
 * set. The team's lead ship gets a different level font.
 */
using UnityEngine;

public class BattleShipInfo : MonoBehaviour
{
	public UILabel shipName;
	public UILabel shipLevel;
	public UISprite shipIcon;
    public UISprite backGround;
    public UISprite iconbackGround1;
    public UISprite iconbackGround2;
    public string friendGround; 
    public string friendGround1; 
    public string friendGround2; 
    public string enemyGround; 
    public string enemyGround1; 
    public string enemyGround2;

    public Color myColor;
    public Color enemyColor; 
	
	public void Init(int index)
	{
        if (BattlePlayer.Replay)
        {
            shipName.text = BattleManager.mShipNameList[index];
            shipLevel.text = "Lv."+ BattleManager.mShipLvList[index];
            shipIcon.spriteName = BattleManager.mShipIconDir[index];
        }
        else 
        {
            // The same index split picks the colour here and the background sprites below.
            if (index < 8)
                SetTeamInfo(index);
            else
                SetEnemyInfo(index); 
        }

        if (index < 8)
        {
            backGround.spriteName = friendGround;
            iconbackGround1.spriteName = friendGround1;
            iconbackGround2.spriteName = friendGround2;
        }
        else
        { 
            backGround.spriteName = enemyGround; 
            iconbackGround1.spriteName = enemyGround1; 
            iconbackGround2.spriteName = enemyGround2;
        }

        // The lead ship is the one whose index matches the balance body's team ship index.
        if (BattleManager.Balance.mBody.mTeamShipIndex == index)
            shipLevel.dynamicFont = UILabel.DynamicFont.LeadShipLevel;
        else
            shipLevel.dynamicFont = UILabel.DynamicFont.ChildShipLevel;

        // Resizes the icon to the newly set sprite.
        shipIcon.MakePixelPerfect(); 
	}

	void SetTeamInfo(int index)
	{  
        shipName.color = myColor;
        shipName.text = BattleManager.GetShipName(index);
		shipLevel.text = "Lv." + BattleManager.GetShipLevel(index);
        shipIcon.spriteName = BattleManager.GetShipIconSprite(index);
	}
	
	private void SetEnemyInfo(int index)
	{
        shipName.color = enemyColor;
        shipName.text = BattleManager.GetShipName(index);
		shipLevel.text = "Lv." + BattleManager.GetShipLevel(index);
        shipIcon.spriteName = BattleManager.GetShipIconSprite(index);
	}
}
