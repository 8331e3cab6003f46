/*
 * Mutes the AudioSource on the same object according to SettingMgr's sound settings. isEffectSound
 * picks which setting it follows at Start. The two public setters called by SettingMgr ignore
 * changes meant for the other kind of sound.
 */
using UnityEngine;

/// <summary>
/// 用于播放背景音乐 和 特效声音
/// </summary>
public class SoundCtrlScript : MonoBehaviour
{
    public bool isEffectSound = true;//背景音乐 还是 特效声音
    
    void Awake()
    {
        // Cached in Awake so that it is already set when Start runs.
        mSoundScript = base.gameObject.GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        bool mute = true;
        if (isEffectSound)
        {
            mute = !SettingMgr.IsPlayEffectSound;
        }
        else
        {
            mute = !SettingMgr.IsPlayBackGroudSound;
        }
        SetSoundMute(mute);
    }

    public void SetBgSoundMute(bool lbMute)
    {
        if (isEffectSound)
            return;

        SetSoundMute(lbMute);
    }

    public void SetEffectSoundMute(bool lbMute)
    {
        if (!isEffectSound)
            return;

        SetSoundMute(lbMute);
    }

    void SetSoundMute(bool lbMute)
    {        
        mSoundScript.mute = lbMute;
    }
    
    AudioSource mSoundScript;
}
