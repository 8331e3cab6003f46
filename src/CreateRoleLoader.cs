/*
 * Coroutine that loads the role-creation sky scene, the main UI and the name UI one after another,
 * all through one AssetLoader. The scene goes under the scene root, the main UI under the UI
 * camera, and the name UI under the main UI. It then registers the main UI as the state's UI root,
 * releases unused assets and destroys its own GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 创建角色加载
/// </summary>
public class CreateRoleLoader : MonoBehaviour
{
    private string mCreateRoleUIPath = Game.LanguageText + "/UI/Component/CreateRoleUI/CreateRoleUI";
    private string mNameUIPath = Game.LanguageText + "/UI/Component/CreateRoleUI/RoleNameUI";
    private string mCreateRoleScenePath = "Environment/SkyDome/SkyDome_denglu_002";

    private IEnumerator Start()
    {
        AssetLoader loader = new AssetLoader();
        yield return StartCoroutine(loader.Load(this.mCreateRoleScenePath));
        if (loader.obj != null)
        {
            CreateRoleGameState.CreateRoleScene = NGUITools.AddChild(Game.SceneTransform.gameObject, loader.obj as GameObject);
        }

        // The same loader is reused for each load, and loader.obj is checked after every Load, so
        // a load that yields null just skips that piece.
        yield return StartCoroutine(loader.Load(this.mCreateRoleUIPath));
        if (loader.obj != null)
        {
            CreateRoleGameState.CreateRoleUI = NGUITools.AddChild(Game.UICameraTransform.gameObject, loader.obj as GameObject);
        }

        // The name UI is parented under CreateRoleUI, so it depends on the previous step having
        // set CreateRoleUI, and it is destroyed together with it in UnLoad.
        yield return StartCoroutine(loader.Load(this.mNameUIPath));
        if (loader.obj != null)
        {
            CreateRoleGameState.RoleNameUI = NGUITools.AddChild(CreateRoleGameState.CreateRoleUI, loader.obj as GameObject);
        }

        UIMgr.GetInstence().SetStateUIRoot(CreateRoleGameState.CreateRoleUI);

        loader = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();

        // Destroying the carrier ends this one-shot loader after all three loads.
        UnityEngine.Object.Destroy(gameObject);
    }
}
