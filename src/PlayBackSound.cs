/*
 * Plays background music for the game through one shared AudioSource, reached through static
 * methods once an instance has run Awake. Awake copies the inspector timings and clips into
 * statics. Play swaps the clip and can resume it from the position that Update saves for each
 * track. For Home and Navigate, Play also starts a fade cycle: Update fades the track in, fades it
 * out after a set play time, stops it, and schedules ProcPlayBackAudio to restart it after a
 * pause. Stop and RestorePrev change the current track that all of these share.
 */
using UnityEngine;

public class PlayBackSound : MonoBehaviour 
{
	public AudioSource backAudioSource;
	
	public AudioClip[] backClipAry;

	public enum BackSoundType
	{
		None      	= -1,
		Login 		= 0,
		Story1		= 1,
		Story2		= 2,
		Home      	= 3,
		Navigate  	= 4,
		Battle    	= 5,
		Update 		= 6,
		CreateRole	= 7,
		Mining,
		Fuben,
		
		/// <summary>
		/// Sizes msPlayPosAry, so it must stay larger than every real value; Mining and Fuben take
		/// 8 and 9 implicitly.
		/// </summary>
		Count		= 10,
	}

	//-------------------------------------------------------------	
	private static BackSoundType msCurPlayType 	= BackSoundType.None;
    /// <summary>
    /// Play updates this only when the track type changes, so replaying the same track keeps the
    /// older previous one for RestorePrev.
    /// </summary>
    private static BackSoundType msPrevPlayType 	= BackSoundType.None;

	public static float msAudioAddVolumeTime   = 0.0f;
	public static float msAudioDecVolumeTime   = 0.0f;
	public static float msAudioStartDecTime    = 0.0f;
	public static float msAudioPuseTime        = 0.0f;

	public static float msNavAudioAddVolumeTime   = 0.0f;
	public static float msNavAudioDecVolumeTime   = 0.0f;
	public static float msNavAudioStartDecTime    = 0.0f;
	public static float msNavAudioPuseTime 		   = 0.0f;

	/// <summary>
	/// Home timings in seconds: fade in over AddVolumeTime, start fading out once the clip time
	/// reaches StartDecTime, fade out over DecVolumeTime, then stay silent for PuseTime before
	/// restarting. With 10/20/10/5 the volume is full after about 10 s, holds until 20 s, is silent
	/// by about 30 s, and the track restarts 5 s later.
	/// </summary>
	public float AudioAddVolumeTime  = 10.0f;
	public float AudioDecVolumeTime  = 10.0f;
	public float AudioStartDecTime   = 20.0f;
	public float AudioPuseTime       = 5.0f;


	/// <summary>
	/// The same four timings, used instead when the Navigate track plays.
	/// </summary>
	public float NavAudioAddVolumeTime  = 5.0f;
	public float NavAudioDecVolumeTime  = 5.0f;
	public float NavAudioStartDecTime   = 40.0f;
	public float NavAudioPuseTime  		= 5.0f;

	/// <summary>
	/// Full volume, read from the AudioSource in Awake; each fade frame moves the volume by mVolume
	/// divided by the fade time, times deltaTime.
	/// </summary>
	private float mVolume = 1.0f;

	private static AudioClip[] msBackClipAry 		= null;
	/// <summary>
	/// Last play time of each track, indexed by BackSoundType, so Play can resume a track where it
	/// left off.
	/// </summary>
	private static float[]     msPlayPosAry 		= null;
	private static AudioSource msbackAudioSource   = null;

	/// <summary>
	/// Timings of the track that is fading now; Play copies them from the Home or Navigate set.
	/// </summary>
	private static float mAddVolumeTime    = 0.0f;
	private static float mDecVolumeTime    = 0.0f;
	private static float mStartDecVolumeTime = 0.0f;
	private static float mPuseTime         = 0.0f;

	private static PlayBackSound mInstance = null;
	//-------------------------------------------------------------	

	void Awake()
	{
		// The static members are only set once this runs, and Play, Stop and RestorePrev need
		// them.
		msbackAudioSource = backAudioSource;
		msBackClipAry     = backClipAry;
		msPlayPosAry      = new float[(int)BackSoundType.Count];
		
		mVolume = msbackAudioSource.volume;

		msAudioAddVolumeTime  = AudioAddVolumeTime;
		msAudioDecVolumeTime  = AudioDecVolumeTime;
		msAudioStartDecTime   = AudioStartDecTime;
		msAudioPuseTime       = AudioPuseTime;

		msNavAudioAddVolumeTime  = NavAudioAddVolumeTime;
		msNavAudioDecVolumeTime  = NavAudioDecVolumeTime;;
		msNavAudioStartDecTime   = NavAudioStartDecTime;
		msNavAudioPuseTime       = NavAudioPuseTime;

		mInstance = this;
	}

	void Update()
	{
		if( msCurPlayType != BackSoundType.None)
		{
			// Refreshed every frame, so switching away and back with p_isbegin false resumes close
			// to this point.
			msPlayPosAry[(int)msCurPlayType] = backAudioSource.time;
			if( msCurPlayType == BackSoundType.Home || msCurPlayType == BackSoundType.Navigate)
			{
				// Past the hold time the volume drops each frame; at zero the source stops and
				// ProcPlayBackAudio is scheduled after the pause.
				if( backAudioSource.time >= mStartDecVolumeTime )
				{
					backAudioSource.volume -= (mVolume / mDecVolumeTime) * Time.deltaTime;
					if( backAudioSource.volume <= 0.0f )
					{
						backAudioSource.Stop();
						backAudioSource.volume = 0.0f;
						Invoke("ProcPlayBackAudio", mPuseTime);
					}
				}
                else
                {
                    // Fades in only while the source is playing, so the volume does not rise
                    // during the silent pause.
                    if (msbackAudioSource.volume < mVolume && backAudioSource.isPlaying)
                    {
                        backAudioSource.volume += (mVolume / mAddVolumeTime) * Time.deltaTime;
                    }
                }
			}
		}
	}
	//-------------------------------------------------------------	
	public static void Play(BackSoundType p_soundtype, bool p_isbegin)
	{
		if( p_soundtype == BackSoundType.None )
			return;

		// The clip array is indexed by the enum value, so it needs an entry for every type that is
		// played.
		msbackAudioSource.clip = msBackClipAry[(int)p_soundtype];
		msbackAudioSource.Play();

		if( !p_isbegin )
		{
			msbackAudioSource.time = msPlayPosAry[(int)p_soundtype];
		}
		else
		{
			msbackAudioSource.time = 0.0f;
		}
		if( BackSoundType.Home == p_soundtype )
		{
			// Home and Navigate start silent and fade in through Update; cancelling the pending
			// ProcPlayBackAudio keeps an earlier cycle's restart from firing.
			msbackAudioSource.volume = 0.0f;
			mAddVolumeTime    = msAudioAddVolumeTime;
			mDecVolumeTime    = msAudioDecVolumeTime;
			mStartDecVolumeTime = msAudioStartDecTime;
			mPuseTime         = msAudioPuseTime;

			mInstance.CancelInvoke("ProcPlayBackAudio");
		}
		else if( BackSoundType.Navigate == p_soundtype )
		{
			msbackAudioSource.volume = 0.0f;
			mAddVolumeTime    = msNavAudioAddVolumeTime;
			mDecVolumeTime    = msNavAudioDecVolumeTime;
			mStartDecVolumeTime = msNavAudioStartDecTime;
			mPuseTime         = msNavAudioPuseTime;
			
			mInstance.CancelInvoke("ProcPlayBackAudio");
		}
		else
		{
			// Every other track plays at full volume with no fade.
			msbackAudioSource.volume = mInstance.mVolume;
		}


		if( p_soundtype != msCurPlayType )
		{
			msPrevPlayType = msCurPlayType;
		}
		msCurPlayType  = p_soundtype;
	}

	public static void Stop()
	{
		// Setting None stops Update from tracking the track and makes a pending ProcPlayBackAudio
		// cancel itself.
		msbackAudioSource.Stop();
		msCurPlayType  = BackSoundType.None;
	}	

	/// <summary>
	/// Unlike Play, this leaves the volume and fade timings as they are and does not update
	/// msPrevPlayType, so after one restore the previous type equals the current one and a second
	/// call returns at once.
	/// </summary>
	public static void RestorePrev(bool p_isbegin)
	{
		if( msPrevPlayType == msCurPlayType || msPrevPlayType == BackSoundType.None)
			return;
		
		msbackAudioSource.clip = msBackClipAry[(int)msPrevPlayType];
		msbackAudioSource.Play();
		if( !p_isbegin )
		{
			msbackAudioSource.time = msPlayPosAry[(int)msPrevPlayType];
		}
		msCurPlayType  = msPrevPlayType;
	}

	/// <summary>
	/// Called by name through Invoke; restarting with p_isbegin true sets the volume back to 0 and
	/// reloads the fade timings for Home or Navigate.
	/// </summary>
	private void ProcPlayBackAudio()
	{
		if( msCurPlayType == BackSoundType.None )
		{
			CancelInvoke("ProcPlayBackAudio");
			return;
		}
		Play(msCurPlayType, true);
	}
	//-------------------------------------------------------------	
}
