/*
 * Runs a third-person camera that keeps its game object behind and above a point between the
 * players, with every value smoothed through springs. InitializeLate loads the camera settings,
 * finds the LevelManager, records the authored rotation and configures a sibling
 * PerspectiveCamera. It then seeds the springs and snaps them into place. Each unpaused OnUpdate
 * first advances the springs, then UpdateCameraParametersMulti sets new spring targets and writes
 * the rotation and the position from the current spring values. When the level finishes, the
 * camera switches once into an end mode that swings the yaw and uses much stiffer position
 * springs.
 */
namespace GartaLix.ObjectSystem
{
    //---------------------------------------------------------------------------

    using System;
    using System.ComponentModel;
    using Engine.Math;
    using Engine.Imaging;
    using Engine.Graphics;
    using Engine.Framework;
    using Engine.Physics;
    using Engine.ObjectSystem;
    using Engine.Input;
    using GartaLix.ObjectSystem.Model;
    using GartaLix.ObjectSystem.Model.GlobalSettings;
    using GartaLix.ObjectSystem.BasicComponents;
    using GartaLix.ObjectSystem.Utils;
    using GartaLix.ObjectSystem.SoltaNia.Utils;
    using GartaLix.ObjectSystem.Tools;

    using static Engine.Math.Functions;

    //===========================================================================

    [GameObjectComponent]
    public class TPPCamera : BaseComponent
    {
        //---------------------------------------------------------------------------
        [Flags]
        public enum ResetModeFlags
        {
            /// <summary>
            /// Position is the only real flag, so All and Position currently mean the same reset.
            /// </summary>
            None = 0,
            Position = 1 << 0,
            All = Position,
        }

        /// <summary>
        /// Loaded once in InitializeLate, so any method that reads it must run after that.
        /// </summary>
        private CameraSettings settings_;
        /// <summary>
        /// May be null when the world has no LevelManager; ControlledGameObject is then null, so
        /// UpdateCameraParametersMulti returns before it dereferences this field.
        /// </summary>
        private LevelManager levelManager_;

        //---------------------------------------------------------------------------
        [NonSerializable]
        [Browsable( false )]
        public GameObject ControlledGameObject
        {
            // Null when there is no level manager or no player is alive.
            get
            {
                if( (object)levelManager_ == null )
                    return null;
                return levelManager_.AlivePlayer?.GameObject;
            }
        }

        /// <summary>
        /// The order matters: settings and the level manager must exist before the reset and the
        /// spring setup, and the springs must be initialised before ResetToInitialPos resets them.
        /// </summary>
        protected override void InitializeLate()
        {
            base.InitializeLate();

            settings_ = GameModel.ConfigRaw.GetCameraSettings();
            levelManager_ = GameWorld.Components.TryGetItemOfType<LevelManager>();

            // Yaw and roll from this captured rotation are reapplied every frame, so the camera's
            // heading stays fixed by where it was placed in the scene.
            oryginalRotation_ = Engine.Math.YawPitchRoll.FromEuler( GameObject.LocalRotation );

            PerspectiveCamera cam = Siblings.TryGetItemOfType<PerspectiveCamera>();
            if( (object)cam != null )
            {
                cam.ZoomFactor = settings_.ZoomFactor;
                cam.NearClipPlane = settings_.NearClipPlane;
                cam.FarClipPlane = settings_.FarClipPlane;
            }
            else
            {
                Console.WriteLine( "WARNING: PerspectiveCamera not found." );
            }

            ResetToObjectPosRot();

            // Each spring gets its own three tuning values; the first is what
            // InitEndLevelCameraMode names friction. The offset springs are set looser than the
            // position springs.
            cameraLengthCurrent_.InitializeSpring( 10.0f, 40.0f, 3.0f, true );
            cameraPitch_.InitializeSpring( 10.0f, 1.0f, 0.5f, true );
            cameraPosX_.InitializeSpring( 10.0f, 5.0f, 1.5f, true );
            cameraPosY_.InitializeSpring( 10.0f, 5.0f, 1.5f, true );
            cameraPosZ_.InitializeSpring( 10.0f, 5.0f, 1.5f, true );
            cameraOffsetX_.InitializeSpring( 10.0f, 0.7f, 0.3f, true );
            cameraOffsetZ_.InitializeSpring( 10.0f, 0.7f, 0.3f, true );

            ResetToInitialPos();

        }


        /// <summary>
        /// Runs the parameter pass once so the springs hold fresh targets, resets the springs, then
        /// runs the pass again to write the camera from the reset values. A zero step leaves
        /// internalTime_ and endCameraTimer_ unchanged. Without a controlled object and with the
        /// game unfinished, both passes return early.
        /// </summary>
        private void ResetToInitialPos()
        {
            UpdateCameraParametersMulti( 0.0f );
            cameraPitch_.Reset();
            cameraLengthCurrent_.Reset();
            cameraPosX_.Reset();
            cameraPosY_.Reset();
            cameraPosZ_.Reset();
            cameraOffsetX_.Reset();
            cameraOffsetZ_.Reset();
            UpdateCameraParametersMulti( 0.0f );
        }

        /// <summary>
        /// Does nothing when there is no controlled object. Position is the only flag it acts on:
        /// it moves the camera onto the player and sets the spring targets to match.
        /// </summary>
        public void ResetToObjectPosRot( ResetModeFlags modes )
        {
            if( ControlledGameObject == null )
                return;

            if( ( modes & ResetModeFlags.Position ) != 0 )
            {
                GameObject.Position = ControlledGameObject.Position;
                cameraPitch_.SetValue( settings_.Pitch );
                cameraPosX_.SetValue( GameObject.Position.X );
                cameraPosY_.SetValue( GameObject.Position.Y );
                cameraPosZ_.SetValue( GameObject.Position.Z );
                cameraOffsetX_.SetValue( 0.0f );
                cameraOffsetZ_.SetValue( 0.0f );
            }
        }

        public void ResetToObjectPosRot()
        {
            ResetToObjectPosRot( ResetModeFlags.Position );
        }

        /// <summary>
        /// The end-level check comes before the pause check, so a game that finishes while paused
        /// still switches the camera mode.
        /// </summary>
        protected override void OnUpdate( Engine.Framework.UpdateEventArgs e )
        {
            base.OnUpdate( e );

            if( levelManager_ != null && levelManager_.IsGameFinished() )
                InitEndLevelCameraMode();

            if( IsGamePaused )
                return;

            // The springs must advance before the parameter pass, because that pass reads their
            // values for the final transform.
            float dt = e.TimeStep;

            cameraPitch_.Update( dt );
            cameraPosX_.Update( dt );
            cameraPosY_.Update( dt );
            cameraPosZ_.Update( dt );
            cameraOffsetX_.Update( dt );
            cameraOffsetZ_.Update( dt );

            cameraLengthCurrent_.Update( dt );

            // UpdateCameraParametersMulti has to be updated after position is established, as it takes spring values
            UpdateCameraParametersMulti( dt );
        }

        /// <summary>
        /// Position and the ahead offset are split into separate springs, so the look-ahead is
        /// smoothed with its own looser settings.
        /// </summary>
        private DynamicFloat cameraPitch_ = new DynamicFloat();
        private DynamicFloat cameraLengthCurrent_ = new DynamicFloat();
        private DynamicFloat cameraPosX_ = new DynamicFloat();
        private DynamicFloat cameraPosY_ = new DynamicFloat();
        private DynamicFloat cameraPosZ_ = new DynamicFloat();
        private DynamicFloat cameraOffsetX_ = new DynamicFloat();
        private DynamicFloat cameraOffsetZ_ = new DynamicFloat();

        private YawPitchRoll oryginalRotation_ = new YawPitchRoll();

        /// <summary>
        /// There is one noise source per axis, each built with different values, so the three shake
        /// angles don't move together.
        /// </summary>
        private PseudoNoiseGen noiseYaw_ = new PseudoNoiseGen( 1164549, 35.0f );
        private PseudoNoiseGen noisePitch_ = new PseudoNoiseGen( 1044079, 35.0f );
        private PseudoNoiseGen noiseRoll_ = new PseudoNoiseGen( 1441379, 35.0f );
        /// <summary>
        /// Added angle is shake × 1° × (noise − 0.5). For example, shake 1 and noise 0.8 give 0.3°.
        /// </summary>
        private static readonly float SHAKE_AMPLITUDE_YAW = Radians( 1.0f );
        private static readonly float SHAKE_AMPLITUDE_PITCH = Radians( 1.0f );
        private static readonly float SHAKE_AMPLITUDE_ROLL = Radians( 1.0f );

        /// <summary>
        /// In end mode the yaw swings within ±15° of the original. The orbit speed is the sine
        /// frequency there and the yaw rate in closeup.
        /// </summary>
        private static readonly float END_CAMERA_YAW_AMPLITUDE = Radians( 15.0f );
        private static readonly float END_CAMERA_ORBIT_SPEED = 0.3f;
        private bool endLevelCameraMode_ = false;
        /// <summary>
        /// Its sign, picked once in InitEndLevelCameraMode, sets which way the end swing starts.
        /// </summary>
        private float orbitCameraSpeed_ = 0.0f;  // left or right
        private float endCameraTimer_ = 0.0f;
        private float internalTime_ = 0.0f;

        /// <summary>
        /// The flag makes this run once, even though OnUpdate calls it every frame after the game
        /// finishes. Only the position springs are retuned; pitch, length and offsets keep their
        /// springs.
        /// </summary>
        private void InitEndLevelCameraMode()
        {

            if( endLevelCameraMode_ == true )
                return;

            orbitCameraSpeed_ = ( Functions.Random( 0, 1 ) == 0 ) ? -END_CAMERA_ORBIT_SPEED : END_CAMERA_ORBIT_SPEED;

            endLevelCameraMode_ = true;

            const float endCameraFriction = 100.0f;
            cameraPosX_.InitializeSpring( endCameraFriction, 0.12f, 0.1f, true );
            cameraPosY_.InitializeSpring( endCameraFriction, 0.12f, 0.1f, true );
            cameraPosZ_.InitializeSpring( endCameraFriction, 0.12f, 0.1f, true );
        }

        #region math funcs

        /// <summary>
        /// Returns the origin without a level manager; otherwise it asks LevelManager for the point
        /// between the players.
        /// </summary>
        internal Vector3 CalculateBasePos()
        {
            if( (object)levelManager_ == null )
                return Vector3.Zero;
            return levelManager_.CalculatePosBetweenPlayers();
        }


        /// <summary>
        /// In co-op this averages the two forwards without normalising. Forwards (1,0,0) and
        /// (0,0,1) give (0.5,0,0.5), about 0.71 long, so the look-ahead shortens when players face
        /// apart. Opposite forwards cancel to zero.
        /// </summary>
        private Vector3 CalculateAheadDir()
        {
            if( (object)ControlledGameObject == null )
                return Vector3.UnitX;
            if( (object)levelManager_ == null )
                return ControlledGameObject.Forward;
            if( levelManager_.BothPlayersStillPlaying() )
            {
                Vector3 d = 0.5f * ( levelManager_.Player1.GameObject.Forward + levelManager_.Player2.GameObject.Forward );
                return d;
            }
            else
            {
                return ControlledGameObject.Forward;
            }
        }


        /// <summary>
        /// A lost level gives no look-ahead. In co-op the player separation is passed to
        /// Helpers.EasyFade with the co-op fade bounds, going from AheadLength toward 0.
        /// </summary>
        private float CalculateAheadLength()
        {
            if( (object)levelManager_ == null )
                return settings_.AheadLength;
            if( levelManager_.IsLevelStatusLoss() )
                return 0.0f;
            if( levelManager_.BothPlayersStillPlaying() )
            {
                Vector3 d = levelManager_.Player2.GameObject.Position - levelManager_.Player1.GameObject.Position;
                float length = d.Length;
                float result = Helpers.EasyFade( length, GlobalConfig.COOPERATIVE_MODE_AHEAD_FADE_START, GlobalConfig.COOPERATIVE_MODE_AHEAD_FADE_END, settings_.AheadLength, 0.0f );
                return result;
            }
            else
            {
                return settings_.AheadLength;
            }
        }


        /// <summary>
        /// Returns a forward push for the pivot that grows as the players spread apart along the
        /// view direction. It returns 0 outside co-op or when either horizontal vector is too short
        /// to normalise.
        /// </summary>
        private float CalculateDynamicOffsetForward( Vector3 cameraForward )
        {
            if( levelManager_.BothPlayersStillPlaying() == false )
                return 0.0f;

            // The work is done in the horizontal plane, so camera pitch does not weaken the
            // alignment measure.
            cameraForward.Y = 0.0f;
            if( cameraForward.Length < 0.1f )
                return 0.0f;
            cameraForward.Normalize();

            // find angle
            Vector3 d = levelManager_.Player2.GameObject.Position - levelManager_.Player1.GameObject.Position;
            d.Y = 0.0f;
            float currentDistance = d.Length;
            if( currentDistance <= 0.1f )
                return 0.0f;
            d.Normalize();

            // check for distance percent

            float distFactor = Clamp( currentDistance / GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE, 0.0f, 1.0f );
            // The absolute value makes P1→P2 and P2→P1 count the same.
            float cos = Abs( Vector3.Dot( d, cameraForward ) );

            // cos < 1
            cos = Clamp( cos, 0.0f, 1.0f );

            const float MIN_COS = 0.5f; // we remove vector perpendicular to camera
            const float MAX_COS = 1.0f; // we remove vector pointing exactly to camera

            // 1 − acos/π runs from 0.5 (perpendicular) to 1 (along the view), and is mapped onto
            // 0..1. At 60°, cos 0.5 gives 1 − 1/3 ≈ 0.667, which a linear map turns into 0.333.
            float normFactor = Helpers.MapValue( 1.0f - Acos( cos ) / 3.1415927f, MIN_COS, MAX_COS, 0.0f, 1.0f );
            float CAMERA_DYNAMIC_OFFSET_FORWARD = GlobalConfig.CAMERA_DYNAMIC_OFFSET_FORWARD_FLAT * normFactor * distFactor;

            return CAMERA_DYNAMIC_OFFSET_FORWARD;
        }
        #endregion

        /// <summary>
        /// Stops early while the game is running and no player is alive. Once the game has finished
        /// it carries on without one.
        /// </summary>
        void UpdateCameraParametersMulti( float timeStep )
        {
            if( (object)levelManager_ == null || !levelManager_.IsGameFinished() )
            {
                var controlledGameObject = ControlledGameObject;
                if( controlledGameObject == null )
                    return;
            }

            // Accumulated time drives the shake noise and the closeup orbit.
            internalTime_ += timeStep;

            //calculate most used values --- used in all cases

            float zoomOutFactor = levelManager_.CameraZoomFactor;

            Vector3 basePos = CalculateBasePos();
            Vector3 aheadDir = CalculateAheadDir();
            float aheadLength = CalculateAheadLength();
            // Zoom 0 keeps the full look-ahead, 1 keeps 20% and 0.5 keeps 60%.
            aheadLength *= ( 0.2f + 0.8f * ( 1.0f - zoomOutFactor ) );

            //set up elements

            YawPitchRoll angles = YawPitchRoll.FromEuler( GameObject.LocalRotation );

            // This target overrides the Pitch set by ResetToObjectPosRot from the next pass on.
            cameraPitch_.SetValue( settings_.Pitch - settings_.SafePitchLow );


            angles.Yaw = oryginalRotation_.Yaw;

            // Only pitch goes through a spring; yaw and roll come straight from the captured
            // rotation.
            angles.Pitch = cameraPitch_.GetValue();
            angles.Roll = oryginalRotation_.Roll;

            if( levelManager_.IsGameFinished() )
            {
                endCameraTimer_ += timeStep;

                // With speed 0.3 one full swing takes 2π/0.3 ≈ 20.9 time units.
                angles.Yaw = oryginalRotation_.Yaw + END_CAMERA_YAW_AMPLITUDE * Sin( orbitCameraSpeed_ * endCameraTimer_ );
            }

            bool closeup = false;
            // The debug closeup spins the yaw continuously, fixes the length at 13, drops the
            // look-ahead and raises the pivot by 2.
            if( GlobalConfig.ALLOW_DEBUG_KEYS && levelManager_.IsCameraCloseupEnabled() )
            {
                angles.Yaw = oryginalRotation_.Yaw + END_CAMERA_ORBIT_SPEED * internalTime_;
                cameraLengthCurrent_.SetValue( 13.0f ); // setting lenght in effect only directly
                aheadLength = 0.0f;
                basePos += Vector3.UnitY * 2.0f;
                closeup = true;
            }

            // camera shaking configuration
            float cameraShake = Clamp( levelManager_.GetCameraShakeAmplitude(), 0.0f, 1.0f );
            if( cameraShake > 0.0f )
            {
                angles.Yaw += cameraShake * SHAKE_AMPLITUDE_YAW * ( -0.5f + 1.0f * noiseYaw_.CoherentNoiseSmooth( internalTime_ ) );
                angles.Pitch += cameraShake * SHAKE_AMPLITUDE_PITCH * ( -0.5f + 1.0f * noisePitch_.CoherentNoiseSmooth( internalTime_ ) );
                angles.Roll += cameraShake * SHAKE_AMPLITUDE_ROLL * ( -0.5f + 1.0f * noiseRoll_.CoherentNoiseSmooth( internalTime_ ) );
            }

            //update object

            GameObject.LocalRotation = (Euler)angles;

            if( !closeup ) // otherwise overwritten
            {
                // Zoom 0 gives LengthMax and zoom 1 gives LengthMin.
                cameraLengthCurrent_.SetValue( Lerp( settings_.LengthMax, settings_.LengthMin, zoomOutFactor ) );
            }

            float CAMERA_DYNAMIC_OFFSET_FORWARD = 0.0f;
            if( GlobalConfig.USE_SAFE_DISTANCE_CIRCLE )
                CAMERA_DYNAMIC_OFFSET_FORWARD = CalculateDynamicOffsetForward( GameObject.Forward );


            // Y is cleared so the push moves the pivot only horizontally.
            Vector3 offsetForward = ( CAMERA_DYNAMIC_OFFSET_FORWARD + settings_.FlatOffsetForward ) * GameObject.Forward;
            offsetForward.Y = 0.0f;
            // with this we move pivot, and camera in same plane, not affecting rotation
            Vector3 cameraPivotPoint = basePos + offsetForward;
            // The camera sits back along its forward by the spring's current length, so the pivot
            // lies straight ahead of it.
            Vector3 correctedCameraPosition = cameraPivotPoint - GameObject.Forward * cameraLengthCurrent_.GetValue();

            Vector3 offsetAhead = aheadDir * aheadLength;

            // offsetAhead is smoothed like below, everything else smoothed in update, using spring

            cameraOffsetX_.SetValue( offsetAhead.X );
            cameraOffsetZ_.SetValue( offsetAhead.Z );

            // The springs were advanced in OnUpdate before these targets are set, so the final
            // position uses spring values from before this frame's targets.
            cameraPosX_.SetValue( correctedCameraPosition.X );
            cameraPosY_.SetValue( correctedCameraPosition.Y );
            cameraPosZ_.SetValue( correctedCameraPosition.Z );

            // final set pos //Y is currently not smoothed via offset
            GameObject.Position = new Vector3( cameraPosX_.GetValue() + cameraOffsetX_.GetValue(), cameraPosY_.GetValue(), cameraPosZ_.GetValue() + cameraOffsetZ_.GetValue() );
        }

    }
}
