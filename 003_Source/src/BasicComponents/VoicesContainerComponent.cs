/*
 * Gives a game object a set of sound voices addressed by string keys, with methods to register,
 * play, stop and configure them; each call is passed on to a VoicesContainer bound to the object.
 * The container is created in InitializeEarly, and the field stays null until then, so every sound
 * method and OnUpdate depend on that step having run first. Each frame, OnUpdate hands the update
 * arguments to the container so it can advance its voices.
 */
using Engine.Framework;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.SoltaNia.Sound;
using GartaLix.ObjectSystem.Utils;



/// <namespace>
/// GartaLix.ObjectSystem.BasicComponents
/// </namespace>
namespace GartaLix.ObjectSystem.BasicComponents
{
    //----------------------------------------------------------------------------
    // class GartaLix.ObjectSystem.BasicComponents.VoicesContainerComponent
    //----------------------------------------------------------------------------

    [GameObjectComponentAttribute]
    public class VoicesContainerComponent : BaseComponent
    {
        /// <summary>
        /// Created once per component from the owning GameObject; all public methods pass their
        /// voice key straight through to it.
        /// </summary>
        private VoicesContainer voicesContainer_;

        //------------------------------------------------------------------------
        // InitializeEarly
        //------------------------------------------------------------------------
        protected override void InitializeEarly(LoadEventArgs e)
        {
            base.InitializeEarly(e);

            // The container receives GameObject, so the voices registered here belong to this
            // object.
            voicesContainer_ = new VoicesContainer(GameObject);
        }



        //------------------------------------------------------------------------
        // InitSound
        //------------------------------------------------------------------------
        public VoiceUnit InitSound(string voiceKey, string voicePath, float attenuationDistance, float gain)
        {
            // This overload adds a global config constant to the distance before delegating, so
            // passing 10 registers 10 plus that constant; the five-argument overload uses the
            // distance exactly as given.
            attenuationDistance += GlobalConfig.AUDIO_ADDITIONAL_ATTEN_DISTANCE;

            // Voices registered through this overload are never looped.
            return (InitSound(voiceKey, voicePath, attenuationDistance, gain, false));
        }



        //------------------------------------------------------------------------
        // InitSound
        //------------------------------------------------------------------------
        public VoiceUnit InitSound(string voiceKey, string voicePath, float attenuationDistance, float gain, bool looped)
        {
            // Returns the VoiceUnit the container builds for the key; how a duplicate key is
            // handled is left to VoicesContainer.
            return voicesContainer_.AddVoice(voiceKey, voicePath, attenuationDistance, gain, looped);
        }



        //------------------------------------------------------------------------
        // PlaySound
        //------------------------------------------------------------------------
        public bool PlaySound(string voiceKey)
        {
            // The result is whatever the container reports for the key; this component adds no
            // checks of its own.
            return voicesContainer_.Play(voiceKey);
        }



        //------------------------------------------------------------------------
        // StopSound
        //------------------------------------------------------------------------
        public bool StopSound(string voiceKey)
        {
            return voicesContainer_.Stop(voiceKey);
        }



        //------------------------------------------------------------------------
        // SetIsPositionalForSound
        //------------------------------------------------------------------------
        public void SetIsPositionalForSound(string voiceKey, bool isPositional)
        {
            voicesContainer_.SetPositional(voiceKey, isPositional);
        }



        //------------------------------------------------------------------------
        // SetDontResetIfPlaying
        //------------------------------------------------------------------------
        public void SetDontResetIfPlaying(string voiceKey, bool dontResetIfPlaying)
        {
            voicesContainer_.SetDontResetIfPlaying(voiceKey, dontResetIfPlaying);
        }



        //------------------------------------------------------------------------
        // OnUpdate
        //------------------------------------------------------------------------
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // There is no pause test here, and SpringyComponent calls this base update before its
            // own pause check, so voices keep updating while the game is paused.
            voicesContainer_.UpdateVoices(e);
        }
    }
}
