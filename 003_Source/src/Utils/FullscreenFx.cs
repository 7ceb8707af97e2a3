/*
 * Draws full-screen colour overlays on top of the level. A base class holds the LevelManager and
 * offers empty update and render hooks. Two subclasses each keep an opacity that they advance on
 * update, and each draws one full-screen quad in its own rendering layer. The fade controller
 * blends a flat colour whose DynamicFloat opacity Enable sets to 1 or 0. The damage controller
 * works out its opacity each update from the lowest life fraction among living players, pulsing
 * while that is critical, and can draw a clamped texture instead of flat colour. Its OnRenderLayer
 * only reads what the last OnUpdate stored.
 */
using System;


using Engine;
using Engine.Math;
using Engine.Framework;
using Engine.Graphics;
using Engine.ObjectSystem;

using Engine.Physics;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Weapons;
using Engine.Input;
using GartaLix.ObjectSystem.WeaponSlots;
using Engine.Imaging;

using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Utils
{
    /// <summary>
    /// Both hooks are empty, so a subclass overrides only the ones it needs and can still call
    /// base.
    /// </summary>
    public abstract class FullscreenFx
    {
        /// <summary>
        /// Overlays at or below this opacity are skipped entirely rather than drawn almost
        /// invisibly.
        /// </summary>
        public static readonly float MIN_OPACITY = GlobalConfig.MIN_OPACITY;

        private LevelManager levelMgr_;
        protected LevelManager LevelMgr
        {
            get { return levelMgr_; }
        }

        public FullscreenFx( LevelManager levelMgr )
        {
            levelMgr_ = levelMgr;
        }

        public virtual void OnRenderLayer( RenderEventArgs e )
        {
        }


        public virtual void OnUpdate( UpdateEventArgs e )
        {
        }

    }


    public class FadeFxController : FullscreenFx
    {
        private DynamicFloat opacity_ = DynamicFloat.Zero;
        private Color3 color_ = Color3.White;

        public FadeFxController( LevelManager levelMgr, Color3 color, float opacityVelocity )
            : base ( levelMgr )
        {
            color_ = color;

            opacity_ = new DynamicFloat();
            // The value is set to 1.0 and then Reset is called, in that order, the same pairing
            // BlinkDamage uses when it restarts its animation.
            opacity_.InitializeLinear( opacityVelocity, true );

            opacity_.SetValue( 1.0f );
            opacity_.Reset();
        }

        public override void OnUpdate( UpdateEventArgs e )
        {
            base.OnUpdate( e );

            // Advances the opacity animation by the frame's time step; OnRenderLayer reads the
            // value directly from the DynamicFloat.
            opacity_.Update( e.TimeStep );
        }

        public override void OnRenderLayer( RenderEventArgs e )
        {
            base.OnRenderLayer( e );

            if( e.Layer == RenderingLayers.FadeEffect )
            {
                float a = opacity_.GetValue();
                // A faded-out overlay issues no draw call.
                if( a <= MIN_OPACITY )
                    return;

                RenderableQuad quad = RenderableQuad.Fullscreen;
                quad.Render( e.Renderer, color_, a, Engine.Imaging.BlendMode.Alpha );
            }
        }


        internal void Enable( bool enable )
        {
            // Unlike the constructor, no Reset follows the new value here.
            opacity_.SetValue( enable == true ? 1.0f : 0.0f );
        }
    }




    public class DamageFxController : FullscreenFx
    {
        /// <summary>
        /// A life fraction below this counts as critical: 0.2 means under 20% of full life points.
        /// </summary>
        public static readonly float LIFE_POINTS_CRITICAL_01 = 0.2f;


        private DynamicFloat opacity_ = DynamicFloat.Zero;
        private Color3 color_ = Color3.White;
        private BlendMode blendMode_ = BlendMode.Alpha;

        /// <summary>
        /// pulseFrequency_ is in cycles per unit of e.Time, and pulseAmplitude_ is added and
        /// subtracted around the base opacity while a player is critical.
        /// </summary>
        float pulseFrequency_ = 0.9f;
        float pulseAmplitude_ = 0.1f;

        private Map map_;
        /// <summary>
        /// Written by OnUpdate and read by OnRenderLayer; it stays zero until the first update.
        /// </summary>
        float finalOpacity_;


        public DamageFxController( LevelManager levelMgr, string fileName, Color3 color, Engine.Imaging.BlendMode blendMode, float opacityVelocity )
            : base( levelMgr )
        {
            color_ = color;
            blendMode_ = blendMode;

            opacity_ = new DynamicFloat();
            opacity_.InitializeLinear( opacityVelocity, true );

            // A null or empty file name leaves map_ null, and rendering then uses flat colour
            // only.
            if( string.IsNullOrEmpty( fileName ) == false )
            {
                map_ = (Map)AssetBuilder.BuildTexture( fileName );
                map_.SetWrapMode( Engine.Imaging.WrapMode.Clamp );
            }
        }



        public override void OnUpdate( UpdateEventArgs e )
        {
            base.OnUpdate( e );

            opacity_.Update( e.TimeStep );


            float minLifePoints01 = GetMinPlayersLifePoints01();

            // Example: Player1 at 0.1 and Player2 at 0.9 gives 0.1, which is below 0.2, so the
            // overlay pulses; if GetValue returns 0.7, amplitude 0.1 swings it between 0.6 and
            // 0.8.
            if( minLifePoints01 < LIFE_POINTS_CRITICAL_01 )
            {
                opacity_.SetValue( 0.7f );
                finalOpacity_ = opacity_.GetValue() + pulseAmplitude_ * Functions.Sin( e.Time * pulseFrequency_ * Functions.Pi * 2.0f );
            }
            else
            {
                opacity_.SetValue( 0.0f );
                finalOpacity_ = opacity_.GetValue();
            }
        }

        public override void OnRenderLayer( RenderEventArgs e )
        {
            base.OnRenderLayer( e );

            if( e.Layer == RenderingLayers.DamageEffect )
            {
                float a = finalOpacity_;
                if( a <= MIN_OPACITY )
                    return;

                RenderableQuad quad;

                if( map_ == null )
                {
                    quad = RenderableQuad.Fullscreen;
                    quad.Render( e.Renderer, color_, a, blendMode_ );
                }
                else
                {
                    quad = RenderableQuad.Fullscreen;
                    quad.Render( e.Renderer, color_, a, map_, blendMode_ );
                }
            }
        }


        /// <summary>
        /// Returns the lower life fraction of the two players, ignoring a player who is dying or
        /// dead. If both are, Player1 is tested first, so Player2's fraction is returned.
        /// </summary>
        private float GetMinPlayersLifePoints01()
        {
            float ch1 = LevelMgr.Player1.LifePoints.Value01;
            float ch2 = LevelMgr.Player2.LifePoints.Value01;


            if( LevelMgr.Player1.IsDyingOrDead == true )
                return ch2;

            if( LevelMgr.Player2.IsDyingOrDead == true )
                return ch1;


            return Engine.Math.Functions.Min( ch1, ch2 );
        }


        /// <summary>
        /// Chooses a flash strength from the hit player's life fraction. Below 0.2 gives opacity
        /// 1.0 and duration 0.2, below 0.4 gives 0.7 and 0.5, below 0.6 gives 0.3 and 0.8, and
        /// anything else gives 0.0 and 1.0.
        /// </summary>
        internal void BlinkDamage( ZombieController player )
        {
            float currentOpacity = opacity_.GetValue();


            float opacity = 0.0f;
            float duration = 0.0f;


            float lifePts01 = player.LifePoints.Value01;
            if( lifePts01 < LIFE_POINTS_CRITICAL_01 )
            {
                opacity = 1.0f;
                duration = 0.2f;
            }
            else
            if( lifePts01 < 0.4f )
            {
                opacity = 0.7f;
                duration = 0.5f;
            }
            else
            if( lifePts01 < 0.6f )
            {
                opacity = 0.3f;
                duration = 0.8f;
            }
            else
            {
                opacity = 0.0f;
                duration = 1.0f;
            }


            // A weaker flash never replaces a stronger one that is still showing. At current
            // opacity 0.7, a hit at life 0.5 (opacity 0.3) is ignored.
            if( opacity < currentOpacity )
                return;


            opacity_.SetValue( opacity );
            opacity_.Reset();

            // The duration goes to InitializeLinear after the value is set and reset, in the
            // argument slot where the constructor passes opacityVelocity.
            opacity_.InitializeLinear( duration, true );
        }
    }
}
