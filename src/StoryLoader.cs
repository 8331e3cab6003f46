/*
 * Coroutine helper that loads the story root UI prefab and parents it under the UI camera. It
 * registers the prefab as StoryGameState's root and as the state UI root, then starts StoryID
 * through StoryManager.PlayStory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryLoader : MonoBehaviour
{
    //加载的资源路径
    public string UIPath = Game.LanguageText + "/UI/Component/StoryUI/StoryRootUI";

    public int StoryID = 1;

    //加载资源
    IEnumerator Start()
    {
        AssetLoader assetLoader = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(UIPath));

        if (assetLoader.obj != null)
        {
            GameObject StoryUI = Instantiate(assetLoader.obj) as GameObject;

            StoryUI.transform.parent = Game.UICameraTransform;
            StoryUI.transform.localPosition = Vector3.zero;
            StoryUI.transform.localScale = Vector3.one;

            StoryGameState.StoryRootUI = StoryUI;
            UIMgr.GetInstence().SetStateUIRoot(StoryUI);
            StoryManager.PlayStory(StoryID);
        }
        // This runs whether or not the load succeeded, so the helper object never lingers.
        Destroy(this.gameObject);        //删除此脚本
    }
}
