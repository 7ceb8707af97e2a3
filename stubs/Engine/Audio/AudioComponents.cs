// Stand-in for the absent engine: the audio components of game objects and worlds, which play nothing.
namespace Engine.ObjectSystem
{
    public class AudioListener : GameObjectComponent
    {
    }

    public class BackgroundMusic : GameWorldComponent
    {
        public string MusicPath { get; set; }

        public float Gain { get; set; }
    }

    public class EventMusic : GameWorldComponent
    {
        public string MusicPath { get; set; }

        public float Gain { get; set; }

        public void FadeIn(float duration)
        {
        }

        public void FadeOut(float duration)
        {
        }
    }
}
