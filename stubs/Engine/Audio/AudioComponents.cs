// Stand-in for the absent engine: the audio components of game objects and worlds, which play nothing.
namespace Engine.ObjectSystem
{
    public class AudioListener : GameObjectComponent
    {
    }

    public class BackgroundMusic : GameWorldComponent
    {
        public BackgroundMusic()
        {
            Gain = 1.0f;
        }

        public string MusicPath { get; set; }

        public float Gain { get; set; }
    }

    public class EventMusic : GameWorldComponent
    {
        private float fadeDuration_;
        private bool fadingIn_;

        public EventMusic()
        {
            Gain = 1.0f;
        }

        public string MusicPath { get; set; }

        public float Gain { get; set; }

        public void FadeIn(float duration)
        {
            fadeDuration_ = duration;
            fadingIn_ = true;
        }

        public void FadeOut(float duration)
        {
            fadeDuration_ = duration;
            fadingIn_ = false;
        }
    }
}
