/*
 * Shows a star's name from its MapDeployField row. When the row has a buff, it also shows the
 * buff's tip text and loads the buff icon into starSprite. A star without a buff gets an empty
 * info label, and its sprite is left untouched.
 */
using UnityEngine;

public class StarBuffInfos : MonoBehaviour {

	public UISprite starSprite;
	public UILabel starNameLb;
	public UILabel buffInfoLb;

	public void SetStarInfo(int starID){
		MapDeployField	mapDeploy = Table<MapDeployField>.GetField(starID);
		starNameLb.text = mapDeploy.DeployName;
		string starBuffInfo = string.Empty;
		if(mapDeploy.mBuffID > 0)
		{
			BuffField starBuff = Table<BuffField>.GetField(mapDeploy.mBuffID);
			starBuffInfo = starBuff.mBuffTip;
            SpriteLoader minePic = starSprite.gameObject.AddComponent<SpriteLoader>();
            minePic.atlasPath = starBuff.mAtlas;
            minePic.spriteName = starBuff.mSpriteName;
		}	
		buffInfoLb.text = starBuffInfo;
	}

	public void UpdateSarInfo()
	{

	}


}
