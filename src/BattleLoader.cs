/*
 * Startup coroutine that loads and instantiates the battle player prefab and then the UI prefab.
 * It then reports base resources ready and destroys its own object.
 */
using System.Collections;
using UnityEngine;

public class BattleLoader : MonoBehaviour
{
    private string mUIDir = "Module/Battle/BattleUI";
    private string mPlayerDir = "Module/Battle/BattlePlayer";

    private IEnumerator Start()
    {
        AssetLoader al = new AssetLoader();

        yield return StartCoroutine(al.Load(mPlayerDir));

        BattlePlayer.mPlayerObj = Instantiate(al.obj) as GameObject;
        BattlePlayer.Instante = BattlePlayer.mPlayerObj.GetComponent<BattlePlayer>();
        // The player object stays hidden after loading.
        BattlePlayer.mPlayerObj.SetActive(false);

        yield return StartCoroutine(al.Load(mUIDir));

        BattlePlayer.mUIObj = Instantiate(al.obj) as GameObject;

        // Reached only after both prefabs have been instantiated.
        BattlePlayer.BaseResLoadReady();

        Destroy(gameObject);
    }
}
