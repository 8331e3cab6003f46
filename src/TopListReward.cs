/*
 * Shows one reward entry's text and atlas sprite, and on click opens the shared tip for the stored
 * id; Init must run first so the click has an id.
 */
using UnityEngine;

public class TopListReward : MonoBehaviour
{

    public GameObject Tips;
    public UILabel Text;
    public UISprite Icon;

    private int mID;

    public void Init(int nID, string strText, string strdir, string imagename)
    {
        mID = nID;
        Text.text = strText;

        Icon.gameObject.AddComponent<SpriteLoader>();
        Icon.GetComponent<SpriteLoader>().atlasPath = strdir;
        Icon.GetComponent<SpriteLoader>().spriteName = imagename;
    }
	
	void OnClick ()
	{
        Tips.SetActive(true);
        Tips.GetComponent<RewardTips>().ShowRewardTips(mID);
	}
}
