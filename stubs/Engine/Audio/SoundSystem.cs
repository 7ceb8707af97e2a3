// Stand-in for the absent engine: the OpenAL sound system and the world's audio environment, which play nothing.
using System;
using System.Collections.ObjectModel;
using Engine.Math;

namespace Engine.Audio
{
    public class ALSoundSystem : IDisposable
    {
        public static void LoadLibrary(string path)
        {
        }

        public void SetGain(int category, float gain)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Environment
    {
        private readonly Collection<Voice> voices_ = new Collection<Voice>();

        public ALSoundSystem SoundSystem { get; set; }

        public LowPassFilter Filter { get; set; }

        public Collection<Voice> Voices
        {
            get { return voices_; }
        }
    }

    public class LowPassFilter : IDisposable
    {
        public float GainHF { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A sound that can be played; nothing is heard and it never stays playing.
    /// </summary>
    public class Voice
    {
        public Voice(string path, bool streamed = false)
        {
        }

        public int Category { get; set; }

        public float Priority { get; set; }

        public float Gain { get; set; }

        public float Pitch { get; set; }

        public bool Looping { get; set; }

        public bool Positional { get; set; }

        public float AttenuationDistance { get; set; }

        public float CutoffDistance { get; set; }

        public float ConeInnerAngle { get; set; }

        public float ConeOuterAngle { get; set; }

        public float ConeOuterGain { get; set; }

        public AffineTransform Transformation { get; set; }

        public bool Playing
        {
            get { return false; }
        }

        public float TimePosition
        {
            get { return 0.0f; }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
