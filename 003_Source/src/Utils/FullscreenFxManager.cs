/*
 * Drives the full-screen effects and the music for a level. FullscreenFxManager.Initialize builds
 * the damage, radial-blur, fade and marker controllers, and they stay null until then. Its
 * OnUpdate then updates all four each frame and its OnRenderLayer renders the damage and fade
 * layers, each gated by its enable flag. RadialBlurFxController fades in a blur and desaturation
 * when either player is dying or dead, centred on a smoothed screen point. DynamicMusicManager
 * takes the level's background and event music components, sets their gains, and fades the fight
 * music in or out on a type change.
 */
using System;
using System.ComponentModel;

using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Math;
using Engine.Imaging;
using Engine.Framework;

using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem.Utils
{
	public class RadialBlurFxController : FullscreenFx
	{
		RadialBlur component_ = null;

		bool onePlayerIsDead_ = false;

		/// <summary>
		/// Fade amount from 0 to 1 for the death effect; it drives the blur angle, the desaturation
		/// and the low-pass filter gain together.
		/// </summary>
		GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat visibility_ = GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat.Zero;

		float angleMin_ = Functions.Radians( 1.0f );
		float angleMax_ = Functions.Radians( 3.0f );

		/// <summary>
		/// Noise source that makes the blur angle wobble between angleMin_ and angleMax_.
		/// </summary>
		GartaLix.ObjectSystem.SoltaNia.Utils.PseudoNoiseGen noiseAngle_ = new GartaLix.ObjectSystem.SoltaNia.Utils.PseudoNoiseGen( 4545679, 3.0f );

		GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat focusPosX_ = GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat.Zero;
		GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat focusPosZ_ = GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat.Zero;

		public RadialBlurFxController( LevelManager levelMgr, float visibilityVelocity )
			: base( levelMgr )
		{
			// Linear ramp, so at a velocity of 0.5 the effect takes about two seconds to go from 0
			// to 1.
			visibility_.InitializeLinear( visibilityVelocity, false );

			// Springs ease the focus point toward its target so the blur centre does not jump
			// between reactors.
			focusPosX_.InitializeSpring( 30.0f, 2.0f, 0.25f, true );
			focusPosZ_.InitializeSpring( 30.0f, 2.0f, 0.3f, true );

			// Without a RadialBlur component the controller stays inert, because OnUpdate and
			// SetSaturation both return early.
			component_ = LevelMgr.GameWorld.Components.TryGetItemOfType<RadialBlur>();
			if( component_ == null )
			{
				Console.WriteLine( @"WARNING: component RadialBlur not found." );
			}
			else
			{
				component_.LayerMask = RenderLayers.Layer13;

				component_.ShaderPath = "shaders\\PostProcessRadialBlurSaturation.cgfx";
			}
		}

		public override void OnUpdate( UpdateEventArgs e )
		{
			base.OnUpdate( e );

			if( component_ == null )
			{
				return;
			}

			// Player1 and Player2 are both dereferenced, so both must exist while the effect runs.
			onePlayerIsDead_ = LevelMgr.Player1.IsDyingOrDead || LevelMgr.Player2.IsDyingOrDead;


			visibility_.SetValue( onePlayerIsDead_ ? 1.0f : 0.0f );
			visibility_.Update( e.TimeStep );

			float effectiveVisibility = visibility_.GetValue();

			// Below MIN_OPACITY the blur is switched off, but the filter gain and saturation below
			// are still updated.
			bool visible = effectiveVisibility > MIN_OPACITY;
			component_.Visible = visible;

			float angleNoiseSample = 0.0f;

			LevelMgr.SetLowPassFilterGain( effectiveVisibility );

			if( visible )
			{
				Cocon targetReactor = null;

				NPCController target = LevelMgr.AlivePlayer;
				if( target != null )
				{
					// Focuses on the reactor closest to the surviving player.
					targetReactor = LevelMgr.FindClosestReactor( target.GameObject.Position );
					
					// if no reactor is found, target the player
					Vector3 point3 = ( targetReactor != null ) ? targetReactor.GameObject.Position : target.GameObject.Position;

					focusPosX_.SetValue( point3.X );
					focusPosZ_.SetValue( point3.Z );

					focusPosX_.Update( e.TimeStep );
					focusPosZ_.Update( e.TimeStep );

					// Only X and Z are smoothed; Y keeps the raw height of the target.
					point3.X = focusPosX_.GetValue();
					point3.Z = focusPosZ_.GetValue();

					float distance = 0.0f;
					bool isInFront = false;
					Camera camera = LevelMgr.GameWorld.Camera;
					Vector2 scale2 = new Vector2( 1.0f, 1.0f );
					// Projects the smoothed world point onto the screen for the blur centre.
					Vector2 point2 = Helpers.ComputePointerLocation( camera, point3, scale2, true, out isInFront, out distance );

					component_.Center = point2;
				}

				angleNoiseSample = noiseAngle_.CoherentNoiseSmooth( e.Time );

				float angleInterval = angleMax_ - angleMin_;
				// Angle scales with visibility: with visibility 1 and a noise sample of 0, the
				// angle is 1 + 2 * 0.5 = 2 degrees, expressed in radians.
				component_.Angle = effectiveVisibility * ( angleMin_ + angleInterval * ( 0.5f + 0.5f*angleNoiseSample ) );
			}


			// Saturation is the inverse of visibility, so the screen reaches full grey when the
			// effect is fully on.
			SetSaturation( 1.0f - effectiveVisibility );
		}

		private void SetSaturation( float saturation )
		{
			if( component_ == null )
			{
				return;
			}

			component_.Shader.SetParameterSingle( "Saturation", saturation);
			component_.LayerMask = RenderLayers.Layer12;
		}

	}

	public class MarkersFxController : FullscreenFx
	{
		MarkerRenderer markerRenderer_ = null;

		/// <summary>
		/// The renderer is fetched, but OnUpdate does nothing with it.
		/// </summary>
		public MarkersFxController( LevelManager levelMgr )
			: base( levelMgr )
		{
            markerRenderer_ = LevelMgr.GameWorld.Components.TryGetItemOfType<MarkerRenderer>();

		}

		public override void OnUpdate(UpdateEventArgs e)
		{
		}
	}

	public class FullscreenFxManager
	{
		bool enabledUpdate_ = true;

		[Browsable( false )]
		[NonSerializable]
		internal bool EnabledUpdate
		{
			get { return enabledUpdate_; }
			set { enabledUpdate_ = value; }
		}

		bool enabledRender_ = true;
		[Browsable( false )]
		[NonSerializable]
		internal bool EnabledRender
		{
			get { return enabledRender_; }
			set { enabledRender_ = value; }
		}

		LevelManager levelMgr_ = null;
		/// <summary>
		/// Must run before OnUpdate or OnRenderLayer, because both call the controllers without
		/// checking for null.
		/// </summary>
		public void Initialize( LevelManager levelMgr)
		{
			levelMgr_ = levelMgr;

			fxDamage_ = new DamageFxController( levelMgr, "interface\\fullscreen\\damage.png", Engine.Imaging.Color3.White, Engine.Imaging.BlendMode.Additive, 0.8f );
			fxRadialBlur_ = new RadialBlurFxController( levelMgr, 0.5f );
			fxFade_ = new FadeFxController( levelMgr, Engine.Imaging.Color3.Black, .8f );
			fxMarkers_ = new MarkersFxController( levelMgr );
		}

		DamageFxController fxDamage_ = null;
		public DamageFxController FxDamage
		{
			get { return fxDamage_; }
		}

		RadialBlurFxController fxRadialBlur_ = null;
		public RadialBlurFxController FxRadialBlur
		{
			get { return fxRadialBlur_; }
		}

		FadeFxController fxFade_ = null;
		public FadeFxController FxFade
		{
			get { return fxFade_; }
		}

		MarkersFxController fxMarkers_ = null;



		/// <summary>
		/// Only the damage and fade effects render here; the radial blur works through its engine
		/// component.
		/// </summary>
		public void OnRenderLayer( RenderEventArgs e )
		{
			if( !enabledRender_ )
			{
				return;
			}

			fxDamage_.OnRenderLayer( e );
			fxFade_.OnRenderLayer( e );
		}

		internal void OnUpdate(UpdateEventArgs e)
		{
			if( !enabledUpdate_ )
			{
				return;
			}

			fxDamage_.OnUpdate( e );
			fxRadialBlur_.OnUpdate( e );
			fxFade_.OnUpdate( e );
			fxMarkers_.OnUpdate( e );
		}
	}

	public class DynamicMusicManager
	{
		Engine.ObjectSystem.BackgroundMusic musicDefault_;
		Engine.ObjectSystem.EventMusic musicFight_;

		public enum MusicType
		{
			Default,
			Fight
		}

		MusicType currentMusicType_ = MusicType.Default;

		float GAIN_MUSIC_DEFAULT = 0.50f;
		float GAIN_MUSIC_FIGHT = 0.5f;

		/// <summary>
		/// Either music component may be missing; each setting is applied only to the components
		/// that were found.
		/// </summary>
		internal void Initialize( GartaLix.ObjectSystem.LevelManager levelManager )
		{
			musicDefault_ = levelManager.GameWorld.Components.TryGetItemOfType<Engine.ObjectSystem.BackgroundMusic>();
			musicFight_ = levelManager.GameWorld.Components.TryGetItemOfType<Engine.ObjectSystem.EventMusic>();

			if( musicDefault_ != null )
			{
				musicDefault_.Gain = GAIN_MUSIC_DEFAULT;
			}

			if( musicFight_ != null )
			{
				musicFight_.Gain = GAIN_MUSIC_FIGHT;
			}


			// The file prefix is added to each stored path once per call, so a second Initialize
			// on the same components would add it again.
			if( GlobalConfig.LOAD_MUSIC_FROM_FILESYSTEM )
			{
				if( musicDefault_ != null )
				{
					musicDefault_.MusicPath = "file://" + musicDefault_.MusicPath;
				}
				if( musicFight_ != null )
				{
					musicFight_.MusicPath = "file://" + musicFight_.MusicPath;
				}
			}
		}

		/// <summary>
		/// Repeated calls with the current type do nothing, and only the fight track fades; the
		/// default music is left playing as it is.
		/// </summary>
		internal void SetMusicType( MusicType musicType )
		{
			if( musicFight_ == null )
			{
				return;
			}

			if( currentMusicType_ == musicType )
			{
				return;
			}

			currentMusicType_ = musicType;

			if( currentMusicType_ == MusicType.Fight )
			{
				musicFight_.FadeIn( GlobalConfig.MUSIC_FIGHT_TRANSITION_FADE_IN );
			}
			else
			{
				musicFight_.FadeOut( GlobalConfig.MUSIC_FIGHT_TRANSITION_FADE_OUT );
			}
		}
	}
}
