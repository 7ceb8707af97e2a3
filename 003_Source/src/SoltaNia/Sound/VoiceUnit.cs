/*
 * Plays one sound through a fixed pool of voice instances. The constructor creates the requested
 * number of voices with the same settings and adds each to the audio environment and to the pool.
 * Play takes an idle voice, or the playing one with the lowest time position, optionally
 * randomizes its pitch, and can play two instances at once. Transform, looping and positional
 * settings always apply to the whole pool.
 */
using System;
using System.Collections.Generic;
using Engine.Audio;
using Engine.Framework;
using Engine.Math;

namespace GartaLix.ObjectSystem.SoltaNia.Sound
{
    public class VoiceUnit
    {
        List<Voice> voices_ = new List<Voice>();
        float pithVariationAmplitude_;
        /// <summary>
        /// When set, each Play call uses two voices from the pool.
        /// </summary>
        bool playTwoInstancesAtOnce_;
        /// <summary>
        /// When set, a voice that is already playing is left running instead of being restarted.
        /// </summary>
        bool dontResetIfPlaying_;
        public VoiceUnit(Engine.Audio.Environment environment, string voiceKey, string voicePath, bool isPositional, float attenuationDistance, float gain, int numOfInstances, float pithVariationAmplitude, bool playTwoInstancesAtOnce)
        {
            // A count of zero leaves the pool empty, and then Play does nothing.
            for (int i = 0; i < numOfInstances; i++)
            {
                Voice voice = new Voice(voicePath, true);
                voice.AttenuationDistance = attenuationDistance;
                voice.Gain = gain;
                voice.Positional = isPositional;

                environment.Voices.Add(voice);
                voices_.Add(voice);
            }

            pithVariationAmplitude_ = pithVariationAmplitude;
            playTwoInstancesAtOnce_ = playTwoInstancesAtOnce;
        }

        public void UpdateTransformation(AffineTransform transformation)
        {
            foreach (Voice voice in voices_)
                voice.Transformation = transformation;
        }

        internal void Play()
        {
            // The first voice is playing by the time the second call runs, so the second call
            // takes another idle voice if there is one. With a single voice, the same voice is
            // restarted unless dontResetIfPlaying_ is set.
            PlayInstance();

            if (playTwoInstancesAtOnce_)
                PlayInstance();
        }

        private void PlayInstance()
        {
            Voice voiceToPlay = FindInstanceToPlay();

            if (voiceToPlay == null)
                return;

            if (dontResetIfPlaying_ && voiceToPlay.Playing)
                return;

            if (voiceToPlay.Playing)
                voiceToPlay.Stop();

            // Example: a variation of 0.25 gives a pitch of 1.25 or 0.8, so raising and lowering
            // pitch are symmetric in ratio.
            if (pithVariationAmplitude_ > 0)
            {
                float pitchVariation = Functions.Random(0.0f, pithVariationAmplitude_);
                float pitchUp = 1.0f + pitchVariation;
                float pitchDown = 1.0f / (1.0f + pitchVariation);
                voiceToPlay.Pitch = (Functions.Random(0, 1) == 0) ? pitchUp : pitchDown;
            }

            voiceToPlay.Play();
        }

        internal void Stop()
        {
            foreach (Voice voice in voices_)
            {                
                voice.Stop();
            }
        }

        /// <summary>
        /// This returns the first idle voice. When all voices are busy, it returns the voice with
        /// the smallest TimePosition, which is null only for an empty pool.
        /// </summary>
        private Voice FindInstanceToPlay()
        {
            Voice inst = null;
            float maxPlayTime = float.MaxValue;

            foreach (Voice voice in voices_)
            {
                if (!voice.Playing)
                    return voice;

                if (maxPlayTime > voice.TimePosition)
                {
                    maxPlayTime = voice.TimePosition;
                    inst = voice;
                }
            }

            return inst;
        }

        internal void SetLooping(bool looping)
        {
            foreach (Voice voice in voices_)
            {
                voice.Looping = looping;
            }
        }

        internal void SetPositional(bool isPositional)
        {
            foreach (Voice voice in voices_)
            {
                voice.Positional = isPositional;
            }
        }

        internal void SetDontResetIfPlaying(bool dontResetIfPlaying)
        {
            dontResetIfPlaying_= dontResetIfPlaying;
        }
    }
}
