using System;
using System.IO;
using System.Reflection;

using Engine.Framework;
using Engine.Math;

using GartaLix.GameStates;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.Utils;
using GartaLix.UI;
using GartaLix.UI.Stages;

using Xunit;

namespace GartaLix.Tests
{
    /// <summary>
    /// The main menu driven with the keyboard: each press is handed to the pages as InputHandlerUi hands a key of the
    /// keyboard player to them (its handler for the key's action), then the menu runs on for a second.
    /// </summary>
    public class MenuTests : IDisposable
    {
        /// <summary>
        /// Names of private handlers of InputHandlerUi, called by reflection in Press; a rename
        /// there fails these tests only at run time.
        /// </summary>
        private const string Up = "OnClickedUp";
        private const string Down = "OnClickedDown";
        private const string Left = "OnClickedLeft";
        private const string Right = "OnClickedRight";
        private const string Accept = "OnClickedAccept";
        private const string Back = "OnClickedBack";

        /// <summary>
        /// Field initializers run before the constructor body, so the menu's options and profile go
        /// to this folder. Dispose closes the menu before it.
        /// </summary>
        private readonly ConfigHome configHome_ = new ConfigHome();
        private Menu menu_;

        public MenuTests()
        {
            menu_ = new Menu();
        }

        public void Dispose()
        {
            menu_.Dispose();
            configHome_.Dispose();
        }

        [Fact]
        public void PlayOnTheMainPageOpensTheLevelSelectionAndBackReturns()
        {
            Assert.Same(menu_.Page(MainMenuPageId.Main), menu_.Current);

            menu_.Press(Accept);
            Assert.Same(menu_.Page(MainMenuPageId.SelectLevel), menu_.Current);

            menu_.Press(Back);
            Assert.Same(menu_.Page(MainMenuPageId.Main), menu_.Current);
        }

        [Fact]
        public void OptionsOnTheMainPageOpensTheOptionsAndBackReturns()
        {
            menu_.Press(Down, Accept);
            Assert.Same(menu_.Page(MainMenuPageId.Options), menu_.Current);

            menu_.Press(Back);
            Assert.Same(menu_.Page(MainMenuPageId.Main), menu_.Current);
        }

        [Fact]
        public void QuitOnTheMainPageFinishesTheGame()
        {
            menu_.Press(Down, Down, Accept);
            menu_.Game.Update();

            Assert.True(menu_.Game.IsFinished);
        }

        [Fact]
        public void AChangedOptionIsWrittenByApplyAndReadBackOnRestart()
        {
            // Options, the audio group, sound effects one step down
            menu_.Press(Down, Accept, Down, Accept, Left);
            // Sound starts at 1.0 and one step left takes 0.1 off: 0.9. The next start steps from
            // 0.9 to 0.8.
            Assert.Equal(0.9f, ZombiePlanetOptions.Instance.SoundGain, 3);
            // Moving the slider changes the value in memory only; nothing is written before apply.
            Assert.False(File.Exists(ZombiePlanetOptions.LocalPath));

            menu_.Click(MainMenuPageId.Options, "applyBtn_");
            Assert.True(File.Exists(ZombiePlanetOptions.LocalPath));

            // A new menu reads the options file again, as a restart would.
            menu_.Dispose();
            menu_ = new Menu();
            Assert.Equal(0.9f, ZombiePlanetOptions.Instance.SoundGain, 3);

            // the slider starts from the value read back
            menu_.Press(Down, Accept, Down, Accept, Left);
            Assert.Equal(0.8f, ZombiePlanetOptions.Instance.SoundGain, 3);
        }

        [Fact]
        public void ChoosingALevelStoresItInTheProfileAndOpensTheOverview()
        {
            // the first level won unlocks the second on the next start
            AppSession.Instance.ActiveProfile.OnLevelCompleted(new MapInfo());
            // The unlock shows only in a menu built after the level is completed.
            menu_.Dispose();
            menu_ = new Menu();

            // the level selection opens on the profile's level, the first; the second is chosen
            menu_.Press(Accept, Right, Accept);
            Assert.Same(menu_.Page(MainMenuPageId.Overwiew), menu_.Current);
            // Read from the file, so choosing the level has already saved the profile.
            Assert.Equal(1, PlayerProfile.LoadData(ZombiePlanetGame.PlayerProfileLocalPath).SelectedMapIndex);

            menu_.Press(Back);
            Assert.Same(menu_.Page(MainMenuPageId.SelectLevel), menu_.Current);
        }

        [Fact]
        public void ALockedLevelCannotBeChosen()
        {
            // level_02 follows level_01, which the new profile has not completed: the focus stays on level_01
            Assert.True(AppSession.Instance.ActiveProfile.IsLevelLocked(1));

            menu_.Press(Accept, Right, Right, Accept);

            Assert.Equal(0, AppSession.Instance.ActiveProfile.SelectedMapIndex);
        }

        [Fact]
        public void TheFirstTutorialButtonStartsTheFirstTutorial()
        {
            // the tutorial buttons sit above the grid's first row
            menu_.Press(Accept, Up, Accept);

            Assert.Equal("tutorial_01", ((ZombiePlanetWorldState)menu_.Game.GameState).GameWorld.Name);
        }

        [Fact]
        public void BackInAnOptionsGroupReturnsToTheGroupsBeforeLeavingThePageAndSavesOnLeaving()
        {
            menu_.Press(Down, Accept, Accept, Back);
            Assert.Same(menu_.Page(MainMenuPageId.Options), menu_.Current);
            Assert.False(File.Exists(ZombiePlanetOptions.LocalPath));

            menu_.Press(Back);
            Assert.Same(menu_.Page(MainMenuPageId.Main), menu_.Current);
            Assert.True(File.Exists(ZombiePlanetOptions.LocalPath));
        }

        [Fact]
        public void OptionValuesStepWithLeftAndRight()
        {
            // video group: antialiasing, the third option, steps through its modes and wraps round
            menu_.Press(Down, Accept, Accept, Down, Down, Right);
            Assert.Equal(AntialiasingMode.Msaa2x, ZombiePlanetOptions.Instance.AntialiasingMode);

            menu_.Press(Left, Left);
            Assert.Equal(AntialiasingMode.Msaa8x, ZombiePlanetOptions.Instance.AntialiasingMode);

            // audio group: sound effects start at the top of the slide bar and stay there
            menu_.Press(Back, Down, Accept, Right);
            Assert.Equal(1.0f, ZombiePlanetOptions.Instance.SoundGain, 3);
        }

        [Fact]
        public void ANewResolutionIsKeptOnlyWhenTheQuestionIsAnswered()
        {
            Vector2 original = ZombiePlanetOptions.Instance.ScreenSize;

            // video group: the resolution, the first option, set to the display's mode
            menu_.Press(Down, Accept, Accept, Right);
            menu_.Click(MainMenuPageId.Options, "applyBtn_");
            Assert.Same(menu_.Page(MainMenuPageId.Rus), menu_.Current);
            Assert.Equal(Host.DisplaySize, ZombiePlanetOptions.Instance.ScreenSize);

            // no answer: the old resolution comes back and the question closes
            menu_.Update(11.0f);
            Assert.Same(menu_.Page(MainMenuPageId.Options), menu_.Current);
            Assert.Equal(original, ZombiePlanetOptions.LoadOrDefault().ScreenSize);

            // asked again and answered yes: kept and saved
            menu_.Press(Right);
            menu_.Click(MainMenuPageId.Options, "applyBtn_");
            menu_.Press(Up, Accept);
            Assert.Same(menu_.Page(MainMenuPageId.Options), menu_.Current);
            Assert.Equal(Host.DisplaySize, ZombiePlanetOptions.LoadOrDefault().ScreenSize);
        }

        /// <summary>
        /// The main menu as the program opens it with <c>menu</c> on its command line, without a window: options and
        /// string table as <c>MainForm.OnShown</c> loads them, the game's data as <c>ZombiePlanetGame.OnLoad</c> loads
        /// it, then <c>LoadMainMenu</c>. Options and profile are kept in the user's configuration folder.
        /// </summary>
        private sealed class Menu : IDisposable
        {
            private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            private const float Step = 0.1f;

            private static readonly MethodInfo SetInputMode_ = typeof(InputHandlerUi).GetMethod("SetInputMode", Private);

            private readonly Host game_;
            private readonly MainMenuState state_;
            private readonly MainMenuWrapper wrapper_;
            private float time_;

            public Menu()
            {
                this.game_ = new Host();
                this.game_.LoadOptions();
                this.game_.StartSession();
                this.game_.LoadMainMenu(MainMenuPageId.Main, false, false);
                this.game_.Update();

                this.state_ = (MainMenuState)this.game_.GameState;
                // Private field, read by reflection; a rename there fails at run time.
                this.wrapper_ = (MainMenuWrapper)typeof(MainMenuState).GetField("menuWrapper_", Private).GetValue(this.state_);

                // The player uses the keyboard; the menu takes input once it has loaded.
                SetInputMode_.Invoke(this.Page(MainMenuPageId.Main).InputMgr, new object[] { InputHandlerUi.InputMode.Keyboard });
                // The menu ignores input until INPUT_DELAY_MENU_LOADED has passed; the extra half
                // second is a margin.
                this.Update(GlobalConfig.INPUT_DELAY_MENU_LOADED + 0.5f);
            }

            public ZombiePlanetGame Game
            {
                get { return this.game_; }
            }

            /// <summary>
            /// Gets the page that takes the input.
            /// </summary>
            public MenuPageCommon Current
            {
                get
                {
                    MenuPageCommon current = null;
                    // At most one page may take input at a time; null when none does.
                    foreach (MainMenuPageId id in Enum.GetValues(typeof(MainMenuPageId)))
                    {
                        if (id != MainMenuPageId.None && this.Page(id).InputEnabled)
                        {
                            Assert.Null(current);
                            current = this.Page(id);
                        }
                    }

                    return current;
                }
            }

            public MenuPageCommon Page(MainMenuPageId id)
            {
                return this.wrapper_.GetPage(id);
            }

            /// <summary>
            /// Presses keys one after the other: the page that takes the input gets the key's action.
            /// </summary>
            public void Press(params string[] handlers)
            {
                foreach (string handler in handlers)
                {
                    MenuPageCommon page = this.Current;
                    Assert.NotNull(page);
                    typeof(InputHandlerUi).GetMethod(handler, Private).Invoke(page.InputMgr, new object[] { new UiActionEventArgs() });
                    // A second after each key lets page changes finish before the next key reads
                    // Current.
                    this.Update(1.0f);
                }
            }

            /// <summary>
            /// Clicks a button of a page (the page's field that holds it) with the mouse: the pointer over the button
            /// gives it the focus, the left button accepts it.
            /// </summary>
            public void Click(MainMenuPageId pageId, string buttonField)
            {
                MenuPageCommon page = this.Page(pageId);
                InteractiveClip button = (InteractiveClip)page.GetType().GetField(buttonField, Private).GetValue(page);
                // Mouse mode only for the click, then back to keyboard so later presses act as
                // keys.
                SetInputMode_.Invoke(page.InputMgr, new object[] { InputHandlerUi.InputMode.Mouse });
                page.InputMgr.SetFocusedItem(button);
                typeof(InputHandlerUi).GetMethod("OnClickedAcceptFromMouse", Private).Invoke(page.InputMgr, new object[] { new UiActionEventArgs() });
                SetInputMode_.Invoke(page.InputMgr, new object[] { InputHandlerUi.InputMode.Keyboard });
                this.Update(1.0f);
            }

            /// <summary>
            /// Runs the menu state as the game loop does, by steps of 0.1 s, while it is the game's state.
            /// </summary>
            public void Update(float seconds)
            {
                // Stops as soon as the menu is no longer the game's state, for example after a
                // level starts or the game quits. Every step is a full 0.1 s, so a remainder costs
                // a whole step: Update(0.25f) runs three steps.
                for (; seconds > 0.0f && this.game_.GameState == this.state_; seconds -= Step)
                {
                    this.time_ += Step;
                    Host.UpdateState(this.state_, this.time_, Step);
                }
            }

            public void Dispose()
            {
                this.game_.Dispose();
            }
        }
    }
}
