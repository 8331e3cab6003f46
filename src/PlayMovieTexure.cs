/*
 * Plays a movie on this object's MobileMovieTexture, together with an optional separate
 * AudioSource, and passes StartPlayMovie to Curtain.HideCurtain to begin playback; when the movie
 * finishes it destroys MovieObj and switches the game state to Home.
 */
using UnityEngine;

public class PlayMovieTexure : MonoBehaviour 
{
	public GameObject MovieObj;
	public AudioSource MovieSound;
	MMT.MobileMovieTexture m_MovieTexture;
	
	void Awake()
	{
		m_MovieTexture = GetComponent<MMT.MobileMovieTexture>();
		m_MovieTexture.onFinished += OnFinished;
		Curtain.HideCurtain(StartPlayMovie);
	}
	
	void OnFinished(MMT.MobileMovieTexture sender)
	{
		Object.Destroy(MovieObj);
		GameState.ChangeState("Home");
	}
	
	void StartPlayMovie()
	{
		if( null != m_MovieTexture )
		{
			m_MovieTexture.Play();
		}
		
		if( null != MovieSound )
		{
			MovieSound.Play();
		}
	}
}
