/*
 * Loads a balance test data file on Start. It prefers the .txt file under the asset bundle path
 * and language folder, and otherwise falls back to the Resources asset at language/mDir. It feeds
 * the stream to BattleManager.LoadBalance, then starts a CleanBattle carrying CallBack and
 * destroys its own object.
 */
using UnityEngine;

using System.IO;

/// <summary>
/// 加载平衡性测试生成的二进制文件
/// </summary>
public class BalanceLoader : MonoBehaviour
{
    public string mDir = string.Empty;

    public BattlePlayer.BattleEndCallBack CallBack;

    void Start()
    {
        Stream s = null;
        if (System.IO.File.Exists(AssetBundleVersion.mAssetBundlesPath + Game.LanguageText + "/" + mDir + ".txt"))
        {
            s = File.Open(AssetBundleVersion.mAssetBundlesPath + Game.LanguageText + "/" + mDir + ".txt", FileMode.Open);
        }
        else
        {
            string path = Game.LanguageText + "/" + mDir; 
            TextAsset txtAss = Resources.Load(path) as TextAsset;
            s = new MemoryStream(txtAss.bytes);
            s.Flush();
        }

        BattleManager.LoadBalance(s);

        // The stream is closed here, before the battle starts, so LoadBalance has to have finished
        // reading it.
        s.Close();

        BattleDelegate.BattleStart(new CleanBattle() { mBECB = CallBack });

        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
