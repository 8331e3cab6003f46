/*
 * Loads GameObject prefabs from Resources and logs bad paths. It then either instantiates the
 * prefab or fetches a component from the prefab itself.
 */
using UnityEngine;
public class Prefabs
{
    public static GameObject Instantiate(string path)
    {
        GameObject go = Load(path);

        if (go == null)
            return null;

        return GameObject.Instantiate(go) as GameObject;
    }

    public static GameObject Load(string path)
    {
        GameObject go = Resources.Load(path, typeof(GameObject)) as GameObject;
        if (go == null)
        {
            Debug.LogError("{Prefabs.Load}目标路径不正确. Path:" + path);
        }
        return go;
    }

    public static T Load<T>(string path) where T : Component
    {
        GameObject go = Load(path);
        if (go == null)
        {
            return null;
        }

        // The component is taken from the prefab asset, not from a new instance; a missing
        // component is logged and null is returned.
        T component = go.GetComponent<T>();
        if (component == null)
        {
            Debug.LogError("{Prefabs.Load<T>}组件不存在. Path:" + path);
        }
        return component;
    }
}
