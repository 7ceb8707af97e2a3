/*
 * Groups static menu callbacks that act on the running game through ZombiePlanetGame.Current and
 * read the active profile from AppSession. They open main-menu pages, start or restart the
 * profile's active map, advance to the next map, and, when enabled in the config, dispose the game
 * world.
 */
using System;

using Engine;
using Engine.Graphics;
using Engine.ObjectSystem;
using Engine.Input;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using Color = Engine.Imaging.Color3;

namespace GartaLix.UI
{
    public static class MenuAssistant
    {
        #region Delegates

        internal static void LoadMainMenu(MainMenuPageId destPageId)
        {
            ZombiePlanetGame.Current.LoadMainMenu(destPageId,true, true);
        }

        internal static void TryAgain()
        {
            // Reloads the active map directly. Unlike OnClickStartGame, it does not check whether
            // the level is locked.
            ZombiePlanetGame.Current.LoadLevel(AppSession.Instance.ActiveProfile.ActiveMap.WorldFilePath,true,true);
        }

        public static void OnClickStartGame()
        {
            int levelIndex = AppSession.Instance.ActiveProfile.SelectedMapIndex;
            // For a locked level, it only logs a message and returns, so the menu stays as it is.
            if(AppSession.Instance.ActiveProfile.IsLevelLocked(levelIndex))
            {
                Console.WriteLine("OnClickStartGame: Level is locked.");
                return;
            }
            
            ZombiePlanetGame.Current.LoadLevel(AppSession.Instance.ActiveProfile.ActiveMap.WorldFilePath,true,true);
        }

        internal static void NextLevel(bool tutorial)
        {
            // no increase map index in the tutorial
            if(tutorial)
            {
                LoadMainMenu(MainMenuPageId.SelectLevel);
                return;
            }
            
            // Advances the profile to its next map before returning to the overview page.
            AppSession.Instance.ActiveProfile.IncreaseMapIndex();
            LoadMainMenu(MainMenuPageId.Overwiew);
        }


        internal static void DoExplicitCleanup()
        {
            if(! ObjectSystem.Utils.GlobalConfig.ENABLE_EXPLICIT_CLEANUP)
            {
                return;
            }
            
            // Cleanup only happens while the current state is a GameWorldState. The world is
            // disposed first and GC.Collect then runs, so its memory is reclaimed right away
            // instead of at the next collection.
            Engine.Framework.GameWorldState gws = ZombiePlanetGame.Current.GameState as Engine.Framework.GameWorldState;            
            if(gws == null)
            {
                Console.WriteLine("WARNING: DoExplicitCleanup() incorrect game state");
                return;
            }            
            
            gws.GameWorld.Dispose();
            GC.Collect();
        }
        
        #endregion
    }
}
