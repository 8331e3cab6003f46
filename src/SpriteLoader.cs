/*
 * Stores an atlas path and sprite name so PanelLoader can assign the loaded atlas. SetSprite
 * applies both to the UISprite on this object and can resize it pixel-perfect. It then removes
 * this component, even when no UISprite exists.
 */
using UnityEngine;

/// <summary>
/// 图标加载器
/// </summary>
public class SpriteLoader : MonoBehaviour
{
    public string atlasPath;
    public string spriteName;
    public bool makePixel = false;

    /// <summary>
    /// 设置图标
    /// </summary>
    /// <param name="atlas">资源图谱</param>
    public void SetSprite(UIAtlas atlas)
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            // 解决OpenGL GLSL下的UIAtlas.replace不能正确执行问题
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            if (makePixel)
                sprite.MakePixelPerfect();

        }
        GameObject.Destroy(this);
    }
}
