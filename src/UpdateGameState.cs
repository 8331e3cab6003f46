/*
 * Game state that shows the update screen: Load runs LoadCallback at once if the curtain is
 * already shown, otherwise after the curtain is shown. LoadCallback makes this the current state,
 * creates the update UI under the UI camera and hands it to UIMgr as the state root. UnLoad
 * destroys it and stops the background sound.
 */
using UnityEngine;

public class UpdateGameState : GameState
{
    public GameObject UpdateUI;
    private string mName = "Update";
    /// <summary>
    /// Prefixed with Game.LanguageText, read once when the instance is created.
    /// </summary>
    private string mUpdateUIPath = Game.LanguageText + "/UI/Atlas/UpdateUI/UpdateUI";
    #region override func
    public override string GetName() 
    {
        return mName;   
    }

    public override void Load()
    {
        if (Curtain.IsShow)
        {
            LoadCallback();
        }
        else
        {
            Curtain.ShowCurtain(LoadCallback);
        }
    }
    public override void UnLoad()
    {
        if (UpdateUI)
        {
            GameObject.DestroyObject(UpdateUI);
            UpdateUI = null;
        }

        PlayBackSound.Stop();
    }
    #endregion
    private void LoadCallback()
    {
        GameState.SetState(this);
        GameObject go = (GameObject)Resources.Load(mUpdateUIPath, typeof(GameObject));
        UpdateUI = NGUITools.AddChild(Game.UICameraTransform.gameObject, go);

        UIMgr.GetInstence().SetStateUIRoot(UpdateUI);
    }
}
