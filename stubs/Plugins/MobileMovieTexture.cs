// Stand-in for the MobileMovieTexture movie plugin (namespace MMT): nothing is shown; a movie ends on the frame after Play.
using UnityEngine;

namespace MMT
{
    public class MobileMovieTexture : MonoBehaviour
    {
        public delegate void OnFinished(MobileMovieTexture sender);

        public event OnFinished onFinished;

        bool mPlaying;

        public void Play()
        {
            mPlaying = true;
        }

        void Update()
        {
            if (!mPlaying)
                return;
            mPlaying = false;
            if (onFinished != null)
                onFinished(this);
        }
    }
}
