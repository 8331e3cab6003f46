/*
 * Unity game state for the battle scene. Load instantiates the battle UI, player and stage prefabs
 * from Resources into static fields, makes itself the current state and sets BattleManager's
 * battle flag. It also takes the main camera as the battle camera and wires it into the
 * BattleLayout and BattleMainPanel components. UnLoad detaches the main camera, restores
 * solid-color clearing, destroys the three objects and nulls every static. The static accessors
 * expose these objects between Load and UnLoad.
 */
using UnityEngine;
using System.Reflection;

public class BattleGameState : GameState
{
    static GameObject mBattlePlayer;
    static GameObject mBattleCam;  
    static GameObject mBattleStage;

    string mName = "Battle";
    /// <summary>
    /// Paths are relative to a Resources folder, as Resources.Load requires.
    /// </summary>
    string mBattlePanelDir = "Module/Battle/Layout/BattleUI";
    string mBattlePlayerDir = "Module/Battle/Layout/BattlePlayer";
    string mBattleStageDir = "Module/Battle/Layout/BattleStage";

    static GameObject mBattlePanel = null;
    public static GameObject BattlePlayer
    {
        get { return mBattlePlayer; }
    }
    public static GameObject BattlePanel
    {
        get { return mBattlePanel; }
    }
    public static GameObject BattleStage
    {
        get { return mBattleStage; }
    }
    public static GameObject BattleCamera
    {
        get { return mBattleCam; }
        set { mBattleCam = value; }
    }
    public override string GetName()
    {
        return mName;
    }

    public override void Load()
    {
        mBattlePanel = GameObject.Instantiate(Resources.Load(mBattlePanelDir)) as GameObject;
        if (mBattlePanel == null)
        {
            Debug.LogError("{LoginGameState}.{SetActive}.{mBattlePanel == null}");
        }

        mBattlePlayer = GameObject.Instantiate(Resources.Load(mBattlePlayerDir)) as GameObject;
        if (mBattlePlayer == null)
        {
            Debug.LogError("{LoginGameState}.{SetActive}.{mBattlePlayer == null}");
        }

        mBattleStage = GameObject.Instantiate(Resources.Load(mBattleStageDir)) as GameObject;
        if (mBattleStage == null)
        {
            Debug.LogError("{LoginGameState}.{SetActive}.{mBattleStage == null}");
        }

        // This state is set and the battle flag raised before the component checks, so an early
        // return below still leaves both in place.
        GameState.SetState(this);
        BattleManager.IsBattleScene = true;

        // Camera.main needs an enabled camera tagged MainCamera in the loaded scene.
        BattleCamera = Camera.main.gameObject;
        BattlePlayer battlePlayer = BattlePlayer.GetComponent<BattlePlayer>();
		if (battlePlayer == null)
		{
			Debug.LogError("{BattleSceneInit}.{Start}.{BattlePlayer预设中未绑定BattlePlayer脚本}");
			return;
		}
        BattleLayout battleLayout = BattlePlayer.GetComponent<BattleLayout>();
        if (battleLayout == null)
        {
            Debug.LogError("{BattleSceneInit}.{Start}.{BattlePlayer预设中未绑定BattleLayout脚本}");
            return;
        }
		BattleMainPanel battleUIObjs = BattlePanel.GetComponent<BattleMainPanel>();
		if (battleUIObjs == null)
		{
			Debug.LogError("{BattleSceneInit}.{Start}.{BattlePanel预设中未绑定BattleUIObjs脚本}");
			return;
		}
        // The layout's camera must be set before Init, and the UI's battle info then reuses the
        // same camera.
        battleLayout.battleCamera = BattleCamera.GetComponent<Camera>();
        battleLayout.Init();
		battleUIObjs.battleInfo.mBattleCamera = battleLayout.battleCamera;

        //为战斗BattlePlayer.cs绑定跳过战斗代理
        battleUIObjs.skipBattleButton.mBP = battlePlayer;

        // Depth-only clearing keeps whatever lower-depth cameras already drew; UnLoad switches
        // back to SolidColor.
        Camera.main.clearFlags = CameraClearFlags.Depth;

        // The curtain is hidden only when all three components were found.
        Curtain.HideCurtain();
    }

    public override void UnLoad()
    {
        // Unparented first, so destroying the battle objects below cannot also destroy the main
        // camera if it was attached under one of them.
        Camera.main.transform.parent = null;
        Camera.main.clearFlags = CameraClearFlags.SolidColor;

        GameObject.Destroy(mBattlePanel);
        GameObject.Destroy(mBattlePlayer);
        GameObject.Destroy(mBattleStage);
        mBattlePanel = null;
        mBattlePlayer = null;
        mBattleStage = null;
        mBattleCam = null;
    }

    public override void SetActive(bool active)
    {
    }
}
