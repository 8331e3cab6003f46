/*
 * Holds a GameObject reference set on the component and returns it through GetNewObj.
 */
using UnityEngine;

public class ActivityUI_ClassItem : MonoBehaviour {

    public GameObject obj;
    /// <summary>
    /// 使用这个方法处理拆分
    /// </summary>
    /// <returns></returns>
    public GameObject GetNewObj()
    {
        return this.obj;
    }
}
