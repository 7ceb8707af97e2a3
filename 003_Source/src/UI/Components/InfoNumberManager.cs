/*
 * Keeps a fixed pool of floating number labels bound to destroyable components. The constructor
 * builds three outlined fonts and creates every InfoNumber child hidden. ShowLabel either adds a
 * value into an existing same-sign summing label for that component or claims the next slot in
 * round-robin order, overwriting whatever that slot showed. Show fades the whole pool through
 * DynaOpacity.
 */
namespace GartaLix.ObjectSystem.UI.Components
{
    using System.Collections.Generic;

    using Engine.Graphics;
    using Engine.Imaging;
    using Engine.Framework;

    using GartaLix.ObjectSystem.BasicComponents;
    using GartaLix.ObjectSystem.UI.Generic.Components;
    using GartaLix.ObjectSystem.UI.Generic.Stages;
    using GartaLix.ObjectSystem.Utils;
    using Engine.ObjectSystem;

    //===========================================================================

    public class InfoNumberManager : DisplayClip
    {
        /// <summary>
        /// A capacity of zero turns ShowLabel into a no-op and creates no labels.
        /// </summary>
        private static readonly int maxCapacity_ = GlobalConfig.MAX_NUM_OF_INFO_NUMBERS;

        List<InfoNumber> numbers_;
        /// <summary>
        /// This is the next slot to claim. It wraps and is never checked for being idle, so the
        /// oldest label is reused.
        /// </summary>
        int firstFree_;

        RenderableFont smallFont_;
        RenderableFont mainFont_;
        RenderableFont bigFont_;

        GameWorld currentWorld_;

        Dictionary<InfoNumber.InfoSize, RenderableFont> infoNumberFontSet_;

        #region Initialize Fonts

        /// <summary>
        /// Builds three fonts that differ only in size (30, 35, 40). The dictionary maps each
        /// InfoSize to one of them for the labels to switch between.
        /// </summary>
        void InitFonts( LevelManager levelMgr )
        {
            var fontPath = FontsManager.GetFontPath( levelMgr.GetLanguageCode(), FontsManager.FontsPathType.Numbers );

            smallFont_ = new RenderableFont( fontPath , 30 );
            smallFont_.SubpixelAccuracy = true;
            smallFont_.CoordSystem = FontCoordSystem.ScreenNormalized;
            smallFont_.FontEffects = FontEffects.Outline;
            smallFont_.OutlineColor = Engine.Imaging.Color3.Black;
            smallFont_.OutlineWidth = 2.0f;
            smallFont_.OutlineOpacity = 1.0f;

            mainFont_ = new RenderableFont( fontPath, 35 );
            mainFont_.SubpixelAccuracy = true;
            mainFont_.CoordSystem = FontCoordSystem.ScreenNormalized;
            mainFont_.FontEffects = FontEffects.Outline;
            mainFont_.OutlineColor = Engine.Imaging.Color3.Black;
            mainFont_.OutlineWidth = 2.0f;
            mainFont_.OutlineOpacity = 1.0f;

            bigFont_ = new RenderableFont( fontPath, 40 );
            bigFont_.SubpixelAccuracy = true;
            bigFont_.CoordSystem = FontCoordSystem.ScreenNormalized;
            bigFont_.FontEffects = FontEffects.Outline;
            bigFont_.OutlineColor = Engine.Imaging.Color3.Black;
            bigFont_.OutlineWidth = 2.0f;
            bigFont_.OutlineOpacity = 1.0f;

            infoNumberFontSet_ = new Dictionary<InfoNumber.InfoSize, RenderableFont>()
            {
                {InfoNumber.InfoSize.Small, smallFont_},
                {InfoNumber.InfoSize.Medium, mainFont_},
                {InfoNumber.InfoSize.Big, bigFont_}
            };
        }

        #endregion

        /// <summary>
        /// Fonts must exist before the loop, since every label receives mainFont_ and the font set.
        /// </summary>
        public InfoNumberManager( DisplayStage stage, LevelManager levelMgr )
            : base( stage )
        {

            currentWorld_ = levelMgr.GameWorld;

            numbers_ = new List<InfoNumber>();
            firstFree_ = 0;

            InitFonts( levelMgr );

            for( int i = 0; i < maxCapacity_; i++ )
            {
                var number = new InfoNumber( stage, mainFont_, infoNumberFontSet_ );
                AddChild( number );
                number.Opacity = 0.0f;
                numbers_.Add( number );
            }

            DynaOpacity.InitializeLinear( 5.0f, true );
        }

        /// <summary>
        /// This only sets the opacity target; the linear DynaOpacity set up in the constructor
        /// moves toward it.
        /// </summary>
        public void Show( bool show )
        {
            DynaOpacity.SetValue( show ? 1.0f : 0.0f );
        }

        protected override void Update( Engine.Framework.UpdateEventArgs e )
        {
            base.Update( e );
        }

        #region Public Interface

        /// <summary>
        /// Linear scan over every slot, idle ones included.
        /// </summary>
        public bool HasComponent( DestroyableComponent component )
        {
            foreach( var number in numbers_ )
            {
                if( number.BoundComponent == component )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Medium-size, default-behaviour, non-summing label with text and no background.
        /// </summary>
        public void ShowLabel( DestroyableComponent component, string text, Engine.Imaging.Color4 color,
            float duration, float offset3dUp, float offset3dUpAnim,
            Engine.Math.Vector2 offset2d, bool follows )
        {
            ShowLabel( component, text, color, duration, offset3dUp, offset3dUpAnim,
                offset2d, follows, InfoNumber.InfoSize.Medium,
                InfoNumber.Behavior.Default, false, false, InfoNumber.InfoBGType.Default, true );

        }

        public void ShowLabel( DestroyableComponent component, string text, Engine.Imaging.Color4 color,
            float duration, float offset3dUp, float offset3dUpAnim,
            Engine.Math.Vector2 offset2d, bool follows,
            InfoNumber.InfoSize keySize, InfoNumber.Behavior behaviorType = InfoNumber.Behavior.Default, bool sumUp = false, bool showBG = false, InfoNumber.InfoBGType bgType = InfoNumber.InfoBGType.Default, bool showText = true )
        {

            if( maxCapacity_ == 0 )
                return;

            // The slot is picked up front but is only used, and firstFree_ only moves, when no
            // merge happens.
            var component_ = numbers_[firstFree_];

            bool needsReplacement = false;

            float cur = 0;
            // Non-numeric text counts as 0. A product with 0 is never positive, so such text
            // always gets a fresh slot.
            if( !float.TryParse( text, out cur ) )
                cur = 0;

            InfoNumber foundNumber = null;

            foreach( var number in numbers_ )
            {
                // Values merge only on the same component with the same sign. Shown −20 plus new
                // −15 gives a product of 300 and merges to −35; shown 20 plus −15 takes a new
                // slot.
                if( number.BoundComponent == component && number.SumUp && number.DisplayedValue * cur > 0.0f )
                {
                    needsReplacement = true;
                    foundNumber = number;
                    break;
                }
            }

            if( needsReplacement && foundNumber != null )
            {
                var val = foundNumber.DisplayedValue + cur;

                // The merged total picks the font by magnitude against the two OSD borders.
                if( Engine.Math.Functions.Abs( val ) < GlobalConfig.OSD_DAMAGE_BORDER_SMALL_FONT )
                {
                     foundNumber.SetFontSize( InfoNumber.InfoSize.Small );
                }
                else if( Engine.Math.Functions.Abs( val ) < GlobalConfig.OSD_DAMAGE_BORDER_MEDIUM_FONT )
                {
                    foundNumber.SetFontSize( InfoNumber.InfoSize.Medium );
                }
                else
                {
                    foundNumber.SetFontSize( InfoNumber.InfoSize.Big );
                }

                foundNumber.ResetSumUp( val.ToString() );
            }
            else
            {
                    component_.BindComponent(component, currentWorld_, text, color,
                        duration, offset3dUp, offset3dUpAnim,
                        offset2d, follows, keySize, behaviorType
                        );

                    component_.ShowBG(showBG, bgType, showText);

                    component_.SumUp = sumUp;

                    // With capacity 4, slot 3 advances to 4 and wraps to 0.
                    firstFree_ += 1;
                    if( firstFree_ >= maxCapacity_ )
                        firstFree_ = 0;
            }
        }
        #endregion
    }
}
