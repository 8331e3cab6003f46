/*
 * Coroutine that loads one atlas and applies it to this object's UISprite. It requests strDir and
 * imageName joined by a colon, waits for AtlasLoader.Load, then sets the atlas and sprite name. A
 * missing component or a null atlas logs an error and stops before the asset unload and
 * GC.Collect.
 */
using UnityEngine;
using System.Collections;

public class SpriteAsyncLoader : MonoBehaviour
{

    public string strDir;
    public string imageName;
    UISprite mSprite;

    // Use this for initialization
    IEnumerator Start()
    {
        mSprite = GetComponent<UISprite>();
        if(mSprite == null)
        {
            Debug.LogError("ERROR ! SpriteAsyncLoader.Start  目标对象未包含 Sprite 组件! ObjName:" + gameObject.name);
            yield break;
        }
        string[] str = new string[] { strDir + ":" + imageName };

        AtlasLoader assetLoader = new AtlasLoader();
        yield return StartCoroutine(assetLoader.Load(str));

        mSprite.atlas = assetLoader.GetSprite(strDir);
        mSprite.spriteName = imageName;
        if(mSprite.atlas == null)
        { 
            Debug.LogError("ERROR ! SpriteAsyncLoader.Start  图集路径不正确! AtlasDir:"+strDir);
            yield break;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }


}
