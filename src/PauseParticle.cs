using UnityEngine;

/// <summary>
/// 暂停特效
/// </summary>
public class PauseParticle : MonoBehaviour {

    /// <summary> 时间 秒为单位 </summary>
    public float pauseTime;

    /// <summary> 特效对象 </summary>
    private ParticleSystem mParticleSystem;

    // Use this for initialization
    void Start () {
        // Start seeks the effect to just before pauseTime, so Update pauses it almost at once; a
        // pauseTime of 0 or less skips pausing and leaves it looping.
        mParticleSystem = GetComponent<ParticleSystem>();
        // 0.05秒后停止 防止暂停的时候不能播放的情况
        mParticleSystem.time = pauseTime - 0.05f;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Pauses only while playing, so it fires once and the effect stays frozen on that frame.
        if (pauseTime > 0 && mParticleSystem.isPlaying && mParticleSystem.time > pauseTime)
        {
            // 暂停所有眼睛的特效
            mParticleSystem.Pause();
        }
    }
}
