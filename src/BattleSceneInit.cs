/*
 * Prepares the battle scene on start. It puts the shared battle player object under
 * Game.SceneTransform with an identity local transform and sets the battle-scene flag. Then it
 * gives the battle camera to the BattleLayout and to the panel's battle info, and hands the
 * BattlePlayer component to the skip button.
 */
using UnityEngine;

public class BattleSceneInit:MonoBehaviour
{
    void Start()
    {
      
        // Setting parent keeps the world position, so scale, position and rotation are reset
        // afterwards to place the player exactly at the scene root's origin.
        BattleGameState.BattlePlayer.transform.parent = Game.SceneTransform;
        BattleGameState.BattlePlayer.transform.localScale = Vector3.one;
        BattleGameState.BattlePlayer.transform.localPosition = Vector3.zero;
        BattleGameState.BattlePlayer.transform.localRotation = Quaternion.Euler(0, 0, 0);
        BattleManager.IsBattleScene = true;
        
        // A missing component ends Start with an error before any wiring, leaving the camera and
        // skip button unassigned; IsBattleScene has already been set by then.
        BattlePlayer _BattlePlayer = BattleGameState.BattlePlayer.GetComponent<BattlePlayer>();
        if (_BattlePlayer == null)
        {
            Debug.LogError("{BattleSceneInit}.{Start}.{BattlePlayer预设中未绑定BattlePlayer脚本}");
            return;
        }

        BattleLayout _BattleLayout = BattleGameState.BattlePlayer.GetComponent<BattleLayout>();
        if (_BattleLayout == null)
        {
            Debug.LogError("{BattleSceneInit}.{Start}.{BattlePlayer预设中未绑定BattleLayout脚本}");
            return;
        }

        BattleMainPanel _BattleUIObjs = BattleGameState.BattlePanel.GetComponent<BattleMainPanel>();
        if (_BattleUIObjs == null)
        {
            Debug.LogError("{BattleSceneInit}.{Start}.{BattlePanel预设中未绑定BattleUIObjs脚本}");
            return;
        }
        _BattleLayout.battleCamera = BattleGameState.BattleCamera.GetComponent<Camera>();
        _BattleUIObjs.battleInfo.mBattleCamera = _BattleLayout.battleCamera;
        _BattleUIObjs.skipBattleButton.mBP = _BattlePlayer;
    }
	
}
