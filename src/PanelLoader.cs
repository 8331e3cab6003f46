/*
 * Runs once when its panel object starts. It gathers the atlas paths of all child SpriteLoaders,
 * loads those atlases through AtlasLoader and hands each loader its atlas. It then enables every
 * child UIPanel, invokes onCallback and removes itself. Each stage logs its own exceptions, so a
 * failure in sprite setup still lets the panels be enabled.
 */
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// 面板加载器
/// </summary>
public class PanelLoader : MonoBehaviour
{
    public delegate void OnCallback();
    public OnCallback onCallback;

    /// <summary>
    /// 开始时，加载图标
    /// </summary>
    IEnumerator Start()
    {
        SpriteLoader[] spriteLoaders = gameObject.GetComponentsInChildren<SpriteLoader>();
        if (spriteLoaders.Length > 0)
        {
            string[] spritePaths = new string[spriteLoaders.Length];

            try
            {
                for (int i = 0; i < spriteLoaders.Length; ++i)
                {
                    spritePaths[i] = spriteLoaders[i].atlasPath;
                }
            }
            catch (Exception exp)
            {
                Debug.LogError("{PanelLoader.Start1}" + this.gameObject.name + " " + exp);
            }

            AtlasLoader atlasLoader = new AtlasLoader();
            // Waiting on the nested coroutine ensures no sprite is set before all atlases are
            // cached.
            yield return StartCoroutine(atlasLoader.Load(spritePaths));

            try
            {
                foreach (SpriteLoader spriteLoader in spriteLoaders)
                {
                    spriteLoader.SetSprite(atlasLoader.GetSprite(spriteLoader.atlasPath));
                }
            }
            catch (Exception exp)
            {
                Debug.LogError("{PanelLoader.Start2}" + this.gameObject.name + " " + exp);
            }
        }

        try
        {
            UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
            foreach (UIPanel panel in panels)
            {
                panel.enabled = true;
            }

            // 回调
            if (onCallback != null)
            {
                onCallback();
            }

            // Only this component is destroyed; the panel object and its children stay.
            GameObject.Destroy(this);
        }
        catch (Exception exp)
        {
            Debug.LogError("{PanelLoader.Start3}" + this.gameObject.name + " " + exp);
        }
    }
}
