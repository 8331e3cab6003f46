/*
 * Sets a layer on an object and, by recursion, on every descendant, depth-first with each parent
 * before its children.
 */
using UnityEngine;

/// <summary>
/// 层控制
/// </summary>
public class LayerTool
{
    /// <summary>
    /// 设置游戏物体和其子物体的层级
    /// </summary>
    /// <param name="parent">物体</param>
    /// <param name="layerID">层级</param>
    public static void SetLayer(GameObject parent, int layerID)
    {
        Transform t = parent.transform;

        parent.layer = layerID;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layerID);
        }
    }
}
