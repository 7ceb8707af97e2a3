/*
 * Provides a menu option that cycles through a list of choices with left and right arrow buttons,
 * wrapping at either end. On creation it wires the arrows to the click handlers and, for known
 * option names, picks the entry matching the current value in ZombiePlanetOptions; other options
 * start at the first entry. Every index change goes through SetCurrentSelection, which raises
 * HandlerValueChanged and then writes the chosen entry's label into both the normal and the
 * Russian label. Each OptionSelection carries a string-table key plus one typed value used for
 * matching and labelling.
 */
using System;
using System.Collections.Generic;

using Engine.Graphics;
using Engine.Math;

using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;

using GartaLix.UI.Stages;

namespace GartaLix.UI.Components
{
	public class ArrowOptionClip : OptionClip
	{
		protected SelectionClipButton leftArrow_;
		protected SelectionClipButton rightArrow_;

		/// <summary>
		/// Index into selections_; SetCurrentSelection only updates labels when it lies within
		/// 0..Count-1, so with an empty list the arrows leave it at -1 or 0 and no label is
		/// written.
		/// </summary>
		protected int curSelectionIndex_;
		/// <summary>
		/// Nothing in this class adds entries; the list is exposed through Selections, and it must
		/// be filled before OnCreationCompleted runs for the stored option value to be matched.
		/// </summary>
		protected List<OptionSelection> selections_ = new List<OptionSelection>();

		public event ValueChangedEventHandler HandlerValueChanged;
		public List<OptionSelection> Selections
		{
			get { return selections_; }
		}

		public ArrowOptionClip ( DisplayStage stage, MenuPageOptions.OptionName optionName, int number, RenderableFont font, RenderableFont rusFont )
			: base ( stage, OptionType.Arrow, optionName, number, font, rusFont )
		{
			leftArrow_ = new SelectionClipButton ( stage, "btn_left" );
			grip_.AddChild ( leftArrow_ );
			rightArrow_ = new SelectionClipButton ( stage, "btn_right" );
			grip_.AddChild ( rightArrow_ );
		}

		protected override void SetInitialOpacityAndPosition ()
		{
			base.SetInitialOpacityAndPosition ();

			// Arrows share the selection label's height, and they are enabled and visible only
			// when type_ is Arrow, otherwise fully transparent.
			leftArrow_.PosY = selectionLabel_.PosY;
			rightArrow_.PosY = selectionLabel_.PosY;

			leftArrow_.SetEnable ( type_ == OptionType.Arrow );
			leftArrow_.Opacity = (int)type_ == (int)OptionType.Arrow ? 1.0f : 0.0f;
			rightArrow_.SetEnable ( type_ == OptionType.Arrow );
			rightArrow_.Opacity = (int)type_ == (int)OptionType.Arrow ? 1.0f : 0.0f;
		}

		#region Events

		protected override void OnCreationCompleted ()
		{
			base.OnCreationCompleted ();

			// Both arrow buttons route to the same handlers as left/right input, so they get the
			// same focus check and wrap-around.
			leftArrow_.HandlerClickedAccept += delegate ( UiActionEventArgs e )
			{
			  OnClickLeft ();
			};
			rightArrow_.HandlerClickedAccept += delegate ( UiActionEventArgs e )
			{
			  OnClickRight ();
			};

			// Matching compares the entries' typed properties with the stored value; if no entry
			// matches, the index keeps its current value, no event fires and the labels are not
			// written.
			switch ( optionName_ )
			{
				case MenuPageOptions.OptionName.language:
					SetSelection ( ZombiePlanetOptions.Instance.LanguageCode );
					break;

				case MenuPageOptions.OptionName.video_antialiasing:
					SetSelection ( ZombiePlanetOptions.Instance.AntialiasingMode );
					break;

				case MenuPageOptions.OptionName.video_resolution:
					SetSelection ( ZombiePlanetOptions.Instance.ScreenSize );
					break;

				case MenuPageOptions.OptionName.video_vsync:
					SetSelection ( ZombiePlanetOptions.Instance.DisplaySynchronization );
					break;

				case MenuPageOptions.OptionName.video_shadows:
					SetSelection ( ZombiePlanetOptions.Instance.ShadowsEnabled );
					break;

				// Options without a stored value start at the first entry.
				default:
					curSelectionIndex_ = 0;
					SetCurrentSelection ();
					break;
			}
		}

		/// <summary>
		/// Clicks are ignored unless the clip has focus, except in mouse input mode, where an
		/// unfocused clip still responds.
		/// </summary>
		protected override void OnClickLeft ()
		{
			// don't allow interaction to invisible clips
			if ( !focused_ && Stage.InputMgr.GetInputMode () != InputHandlerUi.InputMode.Mouse ) return;

			// handle
			base.OnClickLeft ();

			// Steps back one entry, wrapping from the first to the last: with three entries, index
			// 0 becomes 2.
			if ( curSelectionIndex_ > 0 )
				curSelectionIndex_--;
			else
				curSelectionIndex_ = selections_.Count - 1;

			// refresh
			SetCurrentSelection ();
		}

		protected override void OnClickRight ()
		{
			// don't allow interaction to invisible clips
			if ( !focused_ && Stage.InputMgr.GetInputMode () != InputHandlerUi.InputMode.Mouse ) return;

			// handle
			base.OnClickRight ();

			// Steps forward one entry, wrapping from the last back to 0: with three entries, index
			// 2 becomes 0.
			if ( curSelectionIndex_ < selections_.Count - 1 )
				curSelectionIndex_++;
			else
				curSelectionIndex_ = 0;

			// refresh
			SetCurrentSelection ();
		}

		#endregion

		/// <summary>
		/// Enables or disables both arrow buttons together with the base clip.
		/// </summary>
		public override void SetEnable ( bool enable )
		{
			base.SetEnable ( enable );

			leftArrow_.SetEnable ( enable );
			rightArrow_.SetEnable ( enable );
		}

		/// <summary>
		/// Returns null when the index is past the end of the list or the clip's type is not Arrow.
		/// </summary>
		public OptionSelection GetCurrentSelection ()
		{
			if ( curSelectionIndex_ < selections_.Count && (int)type_ == (int)OptionType.Arrow )
				return Selections[curSelectionIndex_];
			else
				return null;
		}

		/// <summary>
		/// Uses ordinal, case-sensitive string equality; the first matching entry wins.
		/// </summary>
		public void SetSelection ( String lang )
		{
			for ( int i = 0; i < selections_.Count; i++ )
			{
				if ( lang == selections_[i].Language )
				{
					curSelectionIndex_ = i;
					SetCurrentSelection ();
					break;
				}
			}
		}

		public void SetSelection ( Vector2 res )
		{
			for ( int i = 0; i < selections_.Count; i++ )
			{
				if ( res == selections_[i].Resolution )
				{
					curSelectionIndex_ = i;
					SetCurrentSelection ();
					break;
				}
			}
		}
		
		public void SetSelection ( AntialiasingMode aamode )
		{
			for ( int i = 0; i < selections_.Count; i++ )
			{
				if ( aamode == selections_[i].AAMode )
				{
					curSelectionIndex_ = i;
					SetCurrentSelection ();
					break;
				}
			}
		}

		public void SetSelection ( DisplaySynchronization vsync )
		{
			for ( int i = 0; i < selections_.Count; i++ )
			{
				if ( vsync == selections_[i].VSync )
				{
					curSelectionIndex_ = i;
					SetCurrentSelection ();
					break;
				}
			}
		}

		/// <summary>
		/// Entries made by the other constructors keep Enabled at false, so this match is only
		/// meaningful on a list built with the bool constructor.
		/// </summary>
		public void SetSelection ( bool enabled )
		{
			for ( int i = 0; i < selections_.Count; i++ )
			{
				if ( enabled == selections_[i].Enabled )
				{
					curSelectionIndex_ = i;
					SetCurrentSelection ();
					break;
				}
			}
		}

		/// <summary>
		/// The event is raised before the labels change, and even when the index is out of range;
		/// listeners calling GetCurrentSelection already see the new index.
		/// </summary>
		private void SetCurrentSelection ()
		{
			// event to tell all who listens about value changed
			if ( HandlerValueChanged != null ) HandlerValueChanged ( new EventArgs () );

			if ( curSelectionIndex_ >= 0 && curSelectionIndex_ <= Selections.Count - 1 )
			{
				// The Russian-font label replaces the normal one only on the language option while
				// the language code is "ru"; both labels receive the same text so either can be
				// shown.
				if ( ( ZombiePlanetOptions.Instance.LanguageCode == "ru" ) && ( optionName_ == MenuPageOptions.OptionName.language ) )
				{
					selectionLabel_.Opacity = 0f;
					rusSelectionLabel_.Opacity = 1f;
				}
				else
				{
                    selectionLabel_.Opacity = 1f;
					rusSelectionLabel_.Opacity = 0f;
				}
				selectionLabel_.Text = selections_[curSelectionIndex_].GetLabel ( optionName_ );
				rusSelectionLabel_.Text = selections_[curSelectionIndex_].GetLabel ( optionName_ );
			}
		}

		/// <summary>
		/// One choice in the list; each constructor sets Text and one typed value, leaving the
		/// other properties at their defaults.
		/// </summary>
		public class OptionSelection
		{
			public string Text { get; set; }
			public Vector2 Resolution { get; set; }
			public String Language { get; set; }
			public AntialiasingMode AAMode { get; set; }
			public DisplaySynchronization VSync { get; set; }
			public Boolean Enabled { get; set; }

			public OptionSelection ( String text )
			{
				Text = text;
			}

			public OptionSelection ( String text, String lang )
			{
				Text = text;
				Language = lang;
			}

			public OptionSelection ( String text, Vector2 size )
			{
				Text = text;
				Resolution = size;
			}
			
			public OptionSelection ( String text, AntialiasingMode aamode )
			{
				Text = text;
				AAMode = aamode;
			}

			public OptionSelection ( String text, DisplaySynchronization vsync )
			{
				Text = text;
				VSync = vsync;
			}

			public OptionSelection ( String text, Boolean enabled )
			{
				Text = text;
				Enabled = enabled;
			}

			/// <summary>
			/// Treats Text as a string-table key and builds the shown string differently per
			/// option; the language option shows Text as is.
			/// </summary>
			public virtual String GetLabel ( MenuPageOptions.OptionName name )
			{
				switch ( name )
				{
					case MenuPageOptions.OptionName.video_resolution:
						// X and Y are passed as format arguments, e.g. "1920" and "1080".
						return Helpers.GetStringtableText ( Text, Resolution.X.ToString (), Resolution.Y.ToString () );
					case MenuPageOptions.OptionName.language:
						return Text;
					case MenuPageOptions.OptionName.video_vsync:
						// Appends the enum member's name to the key, giving Text + "_" + the VSync
						// name.
						return Helpers.GetStringtableText ( Text + "_" + VSync.ToString () );
					case MenuPageOptions.OptionName.video_shadows:
						// Shadows look up the key with an _on or _off suffix.
						return Helpers.GetStringtableText ( Text + "_" + ( Enabled ? "on" : "off" ) );
					case MenuPageOptions.OptionName.video_antialiasing:
						// The enum value is the sample count: Msaa4x gives 4 and looks up
						// Text_value with the argument "4"; None gives 0 and looks up Text_none.
						int count = (int)AAMode;
						if ( count == 0 )
							return Helpers.GetStringtableText ( Text + "_none" );
						else
							return Helpers.GetStringtableText ( Text + "_value", count.ToString () );
					default:
						return Helpers.GetStringtableText ( Text );
				}
			}
		}
	}
}
