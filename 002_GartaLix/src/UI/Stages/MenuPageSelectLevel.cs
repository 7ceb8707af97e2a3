/*
 * Builds a level-select menu page: a grid of numbered level buttons plus two tutorial buttons,
 * with focus links for directional navigation and lock and star state taken from the active
 * profile. InitDisplayClips creates the labels and the back button, then InitThumbButtons fills
 * levelThumbButtons_ with the grid buttons followed by the two tutorial buttons.
 * OnCreationCompleted runs after that: it applies lock and star state and calls BuildButtonGrid,
 * which relies on that list order. Clicking a grid button stores the selected map index in the
 * profile and opens the overview page. Tutorial buttons adjust controller types and start the
 * game. Show moves focus back to the button of the saved selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Engine.Audio;
using Engine.Graphics;
using Engine.Framework;

using Engine.Math;

using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Components;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.UI.Generic.Events;

using GartaLix.UI.Components;

namespace GartaLix.UI.Stages
{
    public class MenuPageSelectLevel : MenuPageCommon
	{
        // ************
        // properties *
        // ************
        #region properties

		protected override string ImagePath { get { return GlobalConfig.UI_FILE_MAIN_MENU_LEVEL_INFO; } }
		public override string CameraStateName { get { return "camera_3"; } }

		Vector2 mousePos_ = Vector2.Zero; 

		private SlideButton butBack_;

	
		/// <summary>
		/// BuildButtonGrid reads the count and column values; the buttons are laid out row by row,
		/// buttonGridColumns_ to a row.
		/// </summary>
		private int buttonGridCnt_ = GlobalConfig.UI_LEVEL_SELECT_LEVEL_NUM;
		private int buttonGridRows_ = GlobalConfig.UI_LEVEL_SELECT_LEVEL_ROWS;
		private int buttonGridColumns_ = GlobalConfig.UI_LEVEL_SELECT_LEVEL_COLUMNS;

		/// <summary>
		/// Grid buttons come first, and each one's LevelIndex equals its list position; tutorial1
		/// and tutorial2 follow at positions buttonGridCnt_ and buttonGridCnt_ + 1. Show and
		/// BuildButtonGrid index this list directly.
		/// </summary>
		private List<LevelButton> levelThumbButtons_;

		#endregion // properties

		protected override void InitDisplayClips( DisplayClip rootClip )
        {
			base.InitDisplayClips( rootClip );

			// background area
			rootClip.CreateChild( "background" );

			TextClip titleLabel = rootClip.CreateTextChild( "title_label", MenuWrapper.GetFont( FontType.PageTitle ) ) as TextClip;
			titleLabel.Text = Helpers.GetStringtableText( "page_levels_title" );

			#region Bottom
			
			InitBottomActionHint( base.RootClip, "select_label", "select_icon", "page_levels_play" );

		    // The back button returns to the main page with the leave sound.
		    butBack_ = InitBottomButton( base.RootClip, "back_label", "back_icon", "page_common_back", true, false, e => { MenuWrapper.SetActivePage( MainMenuPageId.Main, MenuSoundAction.Leave ); } );
		    butBack_.SetTextAlign( TextAlignment.TopLeft);

            // The back input from the input manager calls the same click handler, so pressing back
            // and clicking the button behave alike.
            base.InputMgr.HandlerClickedBack = butBack_.OnClick;

			#endregion

			TextClip chapterLabel_One = rootClip.CreateTextChild( "title_chapter_0_label", MenuWrapper.GetFont( FontType.PageTitle ) ) as TextClip;
			TextClip chapterLabel_Two = rootClip.CreateTextChild( "title_chapter_1_label", MenuWrapper.GetFont( FontType.PageTitle ) ) as TextClip;
			TextClip chapterLabel_TriThirteen = rootClip.CreateTextChild( "title_chapter_2_label", MenuWrapper.GetFont( FontType.PageTitle ) ) as TextClip;
			TextClip chapterLabel_Four = rootClip.CreateTextChild( "title_chapter_3_label", MenuWrapper.GetFont( FontType.PageTitle ) ) as TextClip;

			chapterLabel_One.TextAlignment = TextAlignment.TopLeft;
			chapterLabel_Two.TextAlignment = TextAlignment.TopLeft;
			chapterLabel_TriThirteen.TextAlignment = TextAlignment.TopLeft;
			chapterLabel_Four.TextAlignment = TextAlignment.TopLeft;

			chapterLabel_One.Text = Helpers.GetStringtableText( "page_levels_title_chapter_0" );
			chapterLabel_Two.Text = Helpers.GetStringtableText( "page_levels_title_chapter_1" );
			chapterLabel_TriThirteen.Text = Helpers.GetStringtableText( "page_levels_title_chapter_2" );
			chapterLabel_Four.Text = Helpers.GetStringtableText( "page_levels_title_chapter_3" );

		    // The list must exist before InitThumbButtons, which appends to it.
		    levelThumbButtons_ = new List<LevelButton>();

            // map thumbnail buttons
            InitThumbButtons( rootClip );
            Helpers.InitEarlyAccessStamps( rootClip );
        }

        /// <summary>
        /// Kept as fields so BuildButtonGrid can link them to the first two grid buttons.
        /// </summary>
        LevelButton tutorialButton1;
        LevelButton tutorialButton2;

		internal void InitThumbButtons( DisplayClip rootClip )
		{
			RenderableFont font = MenuWrapper.GetFont( FontType.DescriptionSmall );

			// The loop counts from 1 to match clip names such as "level_1_background", and it
			// stores a zero-based LevelIndex. For example, i = 3 uses the "level_3_*" clips, shows
			// number 3 and gets LevelIndex 2.
			for( int i = 1; i <= buttonGridCnt_; ++i )
			{
				LevelButton but = new LevelButton(
					this,
					"level_" + i + "_background",
					"selector",
					"level_" + i + "_label",
					"level_" + i + "_background",
					"level_" + i + "_hover",
					font,
					font );

				but.Text = Helpers.GetStringtableText( "page_levels_map_number", i.ToString() );
				but.SetTextAlign( TextAlignment.Center );
				but.LevelIndex = i - 1;
				// The handler reads but.LevelIndex when the click happens; each pass of the loop
				// declares its own but, so each closure refers to its own button.
				but.OnClick = e =>
				{
					OnClickPlay( but.LevelIndex );
				};	
				
				rootClip.AddChild( but );
				levelThumbButtons_.Add(but);
			}

			// The tutorial buttons get map indices just past the grid. With a grid of 12 they get
			// 12 and 13, while their labels show 1 and 2.
			tutorialButton1 = new LevelButton(
					this,
					"level_tutorial1_background",
					"selector",
					"level_tutorial1_label",
					"level_tutorial1_background",
					"level_tutorial1_hover",
					font,
					font );

			tutorialButton1.Text = Helpers.GetStringtableText( "page_levels_map_number", 1.ToString() );
			tutorialButton1.SetTextAlign( TextAlignment.Center );
			tutorialButton1.LevelIndex = buttonGridCnt_;

			tutorialButton1.OnClick = e =>
			{
				OnStartTutorial( tutorialButton1.LevelIndex );
			};

			tutorialButton1.SetNoStars( true );

			rootClip.AddChild( tutorialButton1 );
			levelThumbButtons_.Add( tutorialButton1 );


			tutorialButton2 = new LevelButton(
					this,
					"level_tutorial2_background",
					"selector",
					"level_tutorial2_label",
					"level_tutorial2_background",
					"level_tutorial2_hover",
					font,
					font );

			tutorialButton2.Text = Helpers.GetStringtableText( "page_levels_map_number", 2.ToString() );
			tutorialButton2.SetTextAlign( TextAlignment.Center );
			tutorialButton2.LevelIndex = buttonGridCnt_ + 1;

			tutorialButton2.OnClick = e =>
			{
				OnStartTutorial( tutorialButton2.LevelIndex );
			};

			tutorialButton2.SetNoStars( true );
			rootClip.AddChild( tutorialButton2 );
			levelThumbButtons_.Add( tutorialButton2 );
		}

		/// <summary>
		/// Caches the last index passed to RefreshLevelInfo; -1 means no level button has focus.
		/// </summary>
		int levelFocused_ = -1;
		/// <summary>
		/// Does nothing when the index is unchanged. Otherwise it records the new index and then
		/// stops early for a missing map definition, a locked level or a profile with no MapInfo
		/// for that map.
		/// </summary>
		internal void RefreshLevelInfo( int levelIndex )
		{
			if( levelFocused_ == levelIndex )
				return;

			levelFocused_ = levelIndex;

		    MapDefinition mapDef = GameModel.GetMapDefinitionByIndex( levelIndex );

            if( mapDef == null )
                return;

			if( AppSession.Instance.ActiveProfile.IsLevelLocked( levelIndex ) )
				return;

		    MapInfo info = AppSession.Instance.ActiveProfile.FindMapInfoForMapDef( mapDef );
		    if( info == null )
		        return;

			int score1 = info.Player1Score;
			int score2 = info.Player2Score;
		}


		/// <summary>
		/// Runs every update. When nothing has focus, or the focused item is not a LevelButton, the
		/// refresh gets -1.
		/// </summary>
		public override void OnUpdate( Engine.Framework.UpdateEventArgs e )
		{
			base.OnUpdate( e );

			LevelButton but = base.InputMgr.GetFocusedItem() as LevelButton;
			if( but == null )
			{
				RefreshLevelInfo( -1 );
				return;
			}

			RefreshLevelInfo( but.LevelIndex );
		}


		/// <summary>
		/// Ignores indices outside GameModel.MapDefinitions, so a tutorial index is stored only if
		/// a map definition exists for it. It also skips the refresh and the save when the index is
		/// already selected.
		/// </summary>
		internal void SetActiveLevel( int levelIndex )
		{
			if( levelIndex < 0 || levelIndex >= GameModel.MapDefinitions.Count )
				return;

			if( AppSession.Instance.ActiveProfile.SelectedMapIndex == levelIndex )
				return;

			AppSession.Instance.ActiveProfile.SelectedMapIndex = levelIndex;
			RefreshLevelInfo( levelIndex );
			AppSession.Instance.ActiveProfile.SaveData();
		}

        /// <summary>
        /// Left and right follow list order, so the last button of a row is linked to the first
        /// button of the next row. Up and down move by one row. With 4 columns and 8 buttons,
        /// button 5 links left to 4, up to 1 and right to 6; it gets no down link because 9 is not
        /// below 8.
        /// </summary>
        internal void BuildButtonGrid()
        {

            for( int i = 0; i < buttonGridCnt_; ++i )
            {
                if( i - 1 >= 0 )
                    levelThumbButtons_[i].FocusSiblingLeft = levelThumbButtons_[i-1];


                if( i - buttonGridColumns_ >= 0 )
                    levelThumbButtons_[i].FocusSiblingUp = levelThumbButtons_[i - buttonGridColumns_];

                if( i + 1 < buttonGridCnt_ )
                    levelThumbButtons_[i].FocusSiblingRight = levelThumbButtons_[i + 1];


                if( i + buttonGridColumns_ < buttonGridCnt_ )
                    levelThumbButtons_[i].FocusSiblingDown = levelThumbButtons_[i + buttonGridColumns_];
            }

			// The tutorials sit above grid buttons 0 and 1, linked in both directions. This needs
			// at least two grid buttons.
			tutorialButton1.FocusSiblingDown = levelThumbButtons_[0];
			tutorialButton1.FocusSiblingRight = tutorialButton2;

			levelThumbButtons_[0].FocusSiblingUp = tutorialButton1;

			tutorialButton2.FocusSiblingDown = levelThumbButtons_[1];
			tutorialButton2.FocusSiblingLeft = tutorialButton1;

			levelThumbButtons_[1].FocusSiblingUp = tutorialButton2;
        }

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();

			// Every button is enabled or disabled from the profile's lock state. Stars are set
			// only when both the map definition and its MapInfo exist; otherwise the star
			// opacities are left as they were.
			foreach( LevelButton levelButton in levelThumbButtons_ )
			{
				//Setup lockness.
				levelButton.SetEnable( AppSession.Instance.ActiveProfile.IsLevelLocked( levelButton.LevelIndex ) == false );

				//Setup the stars.
				MapDefinition mapDef = GameModel.GetMapDefinitionByIndex( levelButton.LevelIndex );
				if( mapDef == null )
					continue;

				MapInfo mapInfo = AppSession.Instance.ActiveProfile.FindMapInfoForMapDef( mapDef );
				if( mapInfo == null )
					continue;

				// Layer [1] of each star shows when its slot index is below the earned count. For
				// example, ScoreStars = 2 with three slots shows slots 0 and 1 and hides slot 2.
				for( int starIdx = 0; starIdx < levelButton.ScoreStars.Length; ++starIdx )
				{
					if( starIdx < mapInfo.ScoreStars )
						levelButton.ScoreStars[starIdx][1].Opacity = 1.0f;
					else
						levelButton.ScoreStars[starIdx][1].Opacity = 0.0f;
				}

				// Slots 0, 1 and 2 map to Challenge1, 2 and 3; any further slots are not touched.
				for( int starIdx = 0; starIdx < levelButton.ChallengeStars.Length; ++starIdx )
				{
					if( starIdx == 0 ) levelButton.ChallengeStars[starIdx][1].Opacity = (mapInfo.Challenge1Completed) ? 1.0f : 0.0f;
					if( starIdx == 1 ) levelButton.ChallengeStars[starIdx][1].Opacity = (mapInfo.Challenge2Completed) ? 1.0f : 0.0f;
					if( starIdx == 2 ) levelButton.ChallengeStars[starIdx][1].Opacity = (mapInfo.Challenge3Completed) ? 1.0f : 0.0f;
				}

			}

			// Focus links are built only after all buttons exist; the first grid button is the
			// default item.
			BuildButtonGrid();

			base.InputMgr.SetDefaultInteractiveItem( levelThumbButtons_[0] );
		}

		private void OnClickPlay( int levelIndex )
		{
			//Set the new level for the profile..
			SetActiveLevel( levelIndex );
			// The selection is saved before the page switches to the overview.
			MenuWrapper.SetActivePage( MainMenuPageId.Overwiew, MenuSoundAction.Enter );
		}

		private void OnStartTutorial( int levelIndex )
		{
			// updated the Chrome to Touchpads for the Tutorial.  Doesn't make sense to force the user to go gyro for the tutorial.
			PlayerProfile player = Helpers.GetCurrentPlayerProfile();

			if( player == null )
			{
				return;
			}

			// After these two steps the Chrome and Cye controller types are never both Keyboard,
			// because a keyboard Cye controller is moved to Pad1.
			player.LevelEquip.ChromeControllerType = LevelEquipment.ControllerType.Keyboard;

			if( player.LevelEquip.CyeControllerType == LevelEquipment.ControllerType.Keyboard )
			{
				player.LevelEquip.CyeControllerType = LevelEquipment.ControllerType.Pad1;
			}

			SetActiveLevel( levelIndex );
			MenuWrapper.OnStartGameDelayed();
			// Input on this page stays disabled while the delayed game start is pending.
			base.InputEnabled = false;
		}

		public override void Show( bool show, bool asPopup )
		{
			base.Show( show, asPopup );

			if( show == true )
			{
				// The saved map index is used directly as a list position. This matches the grid
				// buttons and the two tutorial buttons because of the list order built in
				// InitThumbButtons.
				int mapIndex = AppSession.Instance.ActiveProfile.SelectedMapIndex;

				if( mapIndex >= 0 && mapIndex < levelThumbButtons_.Count )
				{
					LevelButton but = levelThumbButtons_[mapIndex];
					base.InputMgr.SetFocusedItem( but );
				}
			}
		}
	}
}
