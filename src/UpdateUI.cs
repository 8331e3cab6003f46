/*
 * Drives startup patching. Start polls the remote version number until it parses, then either
 * begins an asset bundle check or opens the version screen, and records that the player has
 * launched before. Update then polls the shared AssetBundleVersion every frame: errors are retried
 * after a second, the check phase decides whether a download is needed, and the update phase shows
 * progress. Setting the field to null stops all polling. A finished pass with nothing left to
 * update moves the game to Login.
 */
using UnityEngine;
using System.Collections;

public class UpdateUI : MonoBehaviour
{
    public GameObject DownLoadTipUI;
    public GameObject DownLoadBtn;

    //进度条
    public UISprite ProgressBarSprite;
    //大小
    public UILabel PatchSizeLabel;
    //网速
    private string mNetworkSpeed = " (0/s)";
    //检测时间
    private float mCheckTime;
    //检测大小
    private float mPrevNoteNumber;

    /// <summary>
    /// Null until Start reads a version no higher than 10001; Update does nothing while it is null.
    /// </summary>
    private AssetBundleVersion mAssetBundleVersion;

    //是否存在过老用户
    bool mIsExistUser = false;

    IEnumerator Start()
    {
        WaitUpdate.ShowWaitUpdate(Localization.instance.Get("2"), 1.5f, false, WaitUpdateType.State);
        UIEventListener.Get(DownLoadBtn).onClick = OnDownLoad;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Curtain.HideCurtain();
        }
        bool error = false;

        // Retries the version request every frame until it answers a number; only the first failed
        // request is logged, and only while a network is reachable.
        bool check = true;
        while (check)/////检测版本
        {
            WWW www = new WWW(GameConfig.URL + "CheckVersion.txt");
            www.threadPriority = UnityEngine.ThreadPriority.High;
            yield return www;

            try
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (!error && Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        error = true;
                        Debug.LogError("CheckVersion WWW:" + www.error);
                    }
                }
                else
                {
                    // A non-numeric response throws, is caught and logged, and the loop asks again.
                    uint checkVersion = uint.Parse(www.text);
                    check = false;

                    const uint itunesPatch = 10001;
                    // Versions up to 10001 continue with the asset bundle check. Larger values
                    // close the wait display and open the version screen, leaving
                    // mAssetBundleVersion null so Update stays idle.
                    if (itunesPatch >= checkVersion)
                    {
                        mAssetBundleVersion = new AssetBundleVersion();
                        mAssetBundleVersion.CheckUpdate(false);
                    }
                    else
                    {
                        WaitUpdate.CloseWaitUpdate();
                        Curtain.HideCurtain();
                        UIMgr.GetInstence().ShowUI(PathConfig.VersionUI);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("UpdateUI.Start:" + e);
            }
        }

        //表示老玩家
        mIsExistUser = PlayerPrefs.GetInt("IsExistUser", 0) > 0;
        // The flag is false only if no earlier run reached this point, and it is written as 1
        // right after, so later launches pass true. This runs only once the version loop has
        // ended.
        PlatformUtil.Open(mIsExistUser);
        PlayerPrefs.SetInt("IsExistUser", 1);
    }

    void Update()
    {
        if (null == mAssetBundleVersion)
            return;

        // One timer serves both the one-second error retry and the one-second speed sample, and
        // each branch resets it.
        mCheckTime += Time.deltaTime;
        if (mAssetBundleVersion.Error)
        {
            if (mCheckTime > 1.0f)
            {
                mAssetBundleVersion.Clear();
                mAssetBundleVersion.Reset();
                // The retry resumes in the phase that failed, since CheckUpdate is given the
                // current Update flag.
                mAssetBundleVersion.CheckUpdate(mAssetBundleVersion.Update);
                mCheckTime = 0.0f;
            }
        }
        else
        {
            /////  网速
            if (mCheckTime > 1.0f)
            {
                // The first sample only records a baseline, so the speed text keeps its initial
                // value. After that, the bytes done over the last interval are divided by 1024;
                // e.g. 512000 rising to 614400 bytes shows 100K/s.
                if (0 != mPrevNoteNumber)
                    mNetworkSpeed = " (" + (int)(mAssetBundleVersion.PatchSize * mAssetBundleVersion.Progress - mPrevNoteNumber) / 1024 + "K/s)";
                mPrevNoteNumber = mAssetBundleVersion.PatchSize * mAssetBundleVersion.Progress;

                mCheckTime = 0.0f;
            }

            if (false == mAssetBundleVersion.Update)/////检测阶段
            {
                if ( mAssetBundleVersion.IsDone )
                {
                    if (mAssetBundleVersion.IsUpdate)
                    {
                        // An active tip means this branch has already run, so the guard keeps it
                        // from repeating every frame while the player decides.
                        if (false == DownLoadTipUI.activeSelf)
                        {
                            Curtain.HideCurtain();

				            // On a local-area network the download starts at once. On a carrier
				            // network the tip waits for the download button, whose handler starts
				            // it. With no network the version object is dropped and polling stops.
				            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
				            {
					            mAssetBundleVersion.Reset();
					            mAssetBundleVersion.CheckUpdate(true);
				            }
				            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
				            {
					            DownLoadTipUI.SetActive(true);
				            }
				            else
				            {
					            Debug.Log("{UpdateUI.Update}无网络");
					            mAssetBundleVersion = null;
				            }
				

				            PlayBackSound.Play(PlayBackSound.BackSoundType.Update, true);
                            WaitUpdate.CloseWaitUpdate();
                        }
                    }
                    else
                    {
                        mAssetBundleVersion = null;
                        GameState.ChangeState("Login");
                    }
                }
            }
            else/////更新阶段
            {
                if(mAssetBundleVersion.IsUpdate)
                {
                    if (null != ProgressBarSprite)
                    {
                        ProgressBarSprite.fillAmount = mAssetBundleVersion.Progress;
                    }

                    if (null != PatchSizeLabel)
                    {
                        // E.g. PatchSize 3072 at progress 0.5 shows 1KB/3KB followed by the speed
                        // text; sizes under 1024 are shown in bytes.
                        if (mAssetBundleVersion.PatchSize < 1024)
                            PatchSizeLabel.text = (mAssetBundleVersion.PatchSize * mAssetBundleVersion.Progress) + "B/" + mAssetBundleVersion.PatchSize + "B" + mNetworkSpeed;
                        else
                            PatchSizeLabel.text = (int)(mAssetBundleVersion.PatchSize * mAssetBundleVersion.Progress / 1024f) + "KB/" + mAssetBundleVersion.PatchSize / 1024 + "KB" + mNetworkSpeed;
                    }
                }

                if (mAssetBundleVersion.IsDone)
                {
                    // A finished pass that still reports an update starts another download pass;
                    // only a pass with nothing left goes to Login.
                    if (mAssetBundleVersion.IsUpdate)
                    {
                        mAssetBundleVersion.Reset();
                        mAssetBundleVersion.CheckUpdate(true);
                    }
                    else
                    {
                        mAssetBundleVersion = null;
                        GameState.ChangeState("Login");
                    }
                }
            }
        }
    }

    void OnDownLoad(GameObject obj)
    {
        DownLoadTipUI.SetActive(false);
        mAssetBundleVersion.Reset();
        mAssetBundleVersion.CheckUpdate(true);
    }
}
