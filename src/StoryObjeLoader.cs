/*
 * Coroutine helper that loads a model prefab from Path. It parents the model under parent, or
 * under the scene root when none is set, and hands it to StoryObj as mPrefabsObj before destroying
 * itself.
 */
using System.Collections;
using UnityEngine;

public class StoryObjeLoader : MonoBehaviour
{
    /// <summary>
    /// 加载的父节点
    /// </summary>
    public GameObject parent;

    /// <summary>
    /// 上级剧情动画脚本
    /// </summary>
    public StoryAnimation StoryObj;

    /// <summary>
    /// 加载的资源路径
    /// </summary>
    public string Path = string.Empty;

    /// <summary>
    /// 加载模型资源并替换材质
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {

        AssetLoader assetLoader = new AssetLoader();
        yield return StartCoroutine(assetLoader.Load(Path));   //开始异步调用

        if (assetLoader.obj != null)
        {
            GameObject Obj = Instantiate(assetLoader.obj) as GameObject;             //创建资源
            if (null != parent)
            {
                Obj.transform.parent = parent.transform;
            }
            else
            {
                Obj.transform.parent = Game.SceneTransform;
            }

            // StoryObj must be assigned before Start runs. mPrefabsObj is left untouched when
            // loading fails.
            StoryObj.mPrefabsObj = Obj;
        }
        Destroy(this.gameObject);        //删除此脚本
    }
}
