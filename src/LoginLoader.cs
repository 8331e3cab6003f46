/*
 * Loads the login screen pieces one after another in a coroutine and stores each instance in
 * LoginGameState's static fields. LoginUI comes first because the server list, sign-in and main
 * panels are all parented to it. The 3D scene goes under Game.SceneTransform, and its own objects
 * finish loading before the main panel is added. Once everything is in, the loader destroys
 * itself, lifts the curtain, starts the login music and calls PlatformUtil.Login.
 */
using UnityEngine;
using System.Collections;

public class LoginLoader : MonoBehaviour
{
	string mLoginUIPath = Game.LanguageText + "/UI/Component/LoginUI/LoginUI";
	string mLoginMainUIPath = Game.LanguageText + "/UI/Component/LoginUI/LoginMainUI";
	string mServerListUIPath = Game.LanguageText + "/UI/Component/LoginUI/ServerListUI";
	string mLoginEnterUIPath = Game.LanguageText + "/UI/Component/LoginUI/LoginEnterUI";
	string mLoginStageScenePath = "Module/Login/LoginScene";

	IEnumerator Start()
	{
        AssetLoader assetLoader = new AssetLoader();
        // One AssetLoader is reused. Each Load overwrites obj, so every result is taken before the
        // next load starts.
        yield return StartCoroutine(assetLoader.Load(mLoginUIPath));
        if (assetLoader.obj != null)
        {
            LoginGameState.LoginUI = NGUITools.AddChild(Game.UICameraTransform.gameObject, assetLoader.obj as GameObject);
            UIMgr.GetInstence().SetStateUIRoot(LoginGameState.LoginUI);
        }

        yield return StartCoroutine(assetLoader.Load(mServerListUIPath));
        if (assetLoader.obj != null)
        {
            LoginGameState.ServerListUI = NGUITools.AddChild(LoginGameState.LoginUI, assetLoader.obj as GameObject);
        }

        yield return StartCoroutine(assetLoader.Load(mLoginEnterUIPath));
        if (assetLoader.obj != null)
        {
            LoginGameState.LoginEnterUI = NGUITools.AddChild(LoginGameState.LoginUI, assetLoader.obj as GameObject);
        }

        yield return StartCoroutine(assetLoader.Load(mLoginStageScenePath));
        if (assetLoader.obj != null)
        {
            LoginGameState.LoginScene = NGUITools.AddChild(Game.SceneTransform.gameObject, assetLoader.obj as GameObject);
            yield return StartCoroutine(LoginGameState.LoginScene.GetComponent<LoginScene>().LoginSceneLoad());
        }

        yield return StartCoroutine(assetLoader.Load(mLoginMainUIPath));
        if (assetLoader.obj != null)
        {
            LoginGameState.LoginMainUI = NGUITools.AddChild(LoginGameState.LoginUI, assetLoader.obj as GameObject);
        }

        assetLoader = null;
        // Object.Destroy takes effect at the end of the frame, so the calls below still run.
        Object.Destroy(gameObject);

        Curtain.HideCurtain();
        PlayBackSound.Play(PlayBackSound.BackSoundType.Login, true);
        WaitUpdate.CloseWaitUpdate();
        PlatformUtil.Login();
    }
}
