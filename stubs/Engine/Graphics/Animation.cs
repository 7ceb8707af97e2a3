// Stand-in for the absent engine: skeletal animations and their mixers, which play nothing.
using Engine.Imaging;

namespace Engine.Graphics
{
    public enum AnimationPlayMode
    {
        Random
    }

    public class Animation
    {
        public string Name { get; set; }

        public AnimationPlayMode PlayMode { get; set; }

        public float TimeLength { get; set; }

        public float TimeOffset { get; set; }

        public float Weight { get; set; }
    }

    public class MotionMixer
    {
        /// <summary>
        /// The models are not shipped: every animation the game asks for by name is a blank placeholder.
        /// </summary>
        private readonly NamedCollection<Animation> animations_ = new NamedCollection<Animation>(animation => animation.Name, null, name => new Animation { Name = name });

        public NamedCollection<Animation> Animations
        {
            get { return animations_; }
        }
    }

    public class AnimationBlender
    {
        public void SwitchTo(string name)
        {
        }

        public void CrossfadeTo(string name, float duration, bool restart = false)
        {
        }

        public void PlayOnce(string name)
        {
        }
    }

    public class MaterialMixer
    {
        public void SetAmbientColor(Color3 color)
        {
        }

        public void SetDiffuseColor(Color3 color)
        {
        }

        public void SetShaderTechniqueName(string techniqueName)
        {
        }
    }
}
