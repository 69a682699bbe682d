// Stand-in for the engine's AudioSource (UnityEngine): holds its clip, volume and playing flag; plays no sound.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;

        public float volume = 1f;

        [System.NonSerialized]
        private bool m_Playing;

        // True from Play until Stop (no sound runs, so nothing ends it by itself).
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
