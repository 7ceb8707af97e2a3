/*
 * Game subclass that starts the application: it shows a loading screen, sets up the session,
 * configuration, model, player profile and Steam data, then picks the first game state from the
 * command line or the intro. It switches between levels and the main menu, driving the loading
 * screen by hand with progress values, and each frame pumps Steam callbacks and the network
 * session. Static helpers build the per-user data path and delete the profile locally and in Steam
 * storage.
 */
using System;
using System.IO;
using SteamApiNet;

using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Framework;
using Engine.Input;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.UI;
using GartaLix.UI.Stages;
using GartaLix.GameStates;

namespace GartaLix
{
  public class ZombiePlanetGame : Game
  {
    /// <summary>
    /// Null when the running Game instance is not a ZombiePlanetGame.
    /// </summary>
    public static ZombiePlanetGame Current
    {
      get
      {
        return Instance as ZombiePlanetGame;
      }
    }

    /// <summary>
    /// Only an explicit dispose releases the loading screen and clears the field, after which
    /// RenderLoadingScreen does nothing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (loadingScreen_ != null)
        {
          loadingScreen_.Dispose(disposing);
          loadingScreen_ = null;
        }
      }

      base.Dispose(disposing);
    }

    

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);


      // Built and started first so LoadLevel and LoadMainMenu can draw it during the loading that
      // follows.
      loadingScreen_ = new LoadingScreen(ZombiePlanetOptions.Instance.LanguageCode);
      loadingScreen_.OnLoad(null);
      loadingScreen_.OnStart();


      AppSession.Initialize();

      LoadConfiguration();
      GameModel.Initialize(true, true);
      
      AppSession.Instance.InitPlayerProfile(DataStoragePath(false));
      AppSession.Instance.InitSteamData();


      // Outside retail mode the first argument picks the start: menu, cutscene or a level path;
      // for example arena becomes worlds/arena.world, while a path with its own directory or
      // extension keeps it.
      if (!Project.RetailMode && CommandLine.Count > 0)
      {
        string levelPath = CommandLine.GetValue<string>(0);
        if (levelPath == "menu")
        {
          LoadMainMenu(MainMenuPageId.Main, false, false);
        }
        else if (levelPath == "cutscene")
        {
          GameState = new CutsceneState();
        }
        else
        {
          if (!System.IO.Path.HasExtension(levelPath))
          {
            levelPath += ".world";
          }
          if (System.IO.Path.GetDirectoryName(levelPath).Length == 0)
          {
            levelPath = System.IO.Path.Combine("worlds", levelPath);
          }

          LoadLevel(levelPath, true, false);
        }
      }

      // Falls back to the intro when no argument set a state.
      if (GameState == null)
      {
        GameState = new IntroState();
      }
    }



    /// <summary>
    /// With a loading screen, world creation reports into 0 to 0.25 of the bar, its load event into
    /// 0.5 to 0.75 and its start event into 0.75 to 1.0; load progress 0.5 draws (2 + 0.5) / 4 =
    /// 0.625.
    /// </summary>
    public void LoadLevel(string path, bool showLoadingScreen, bool doCleanup)
    {
      if (doCleanup)
      {
        MenuAssistant.DoExplicitCleanup();
      }

      ZombiePlanetWorldState gs = null;
      if (showLoadingScreen)
      {
        gs = new ZombiePlanetWorldState(path, false, false, progress => this.RenderLoadingScreen(progress / 4));
        gs.GameWorld.RaiseLoadEvent(new LoadEventArgs(false, false, progress => this.RenderLoadingScreen((2.0f + progress) / 4)));
        gs.GameWorld.RaiseStartEvent(new StartEventArgs(progress => this.RenderLoadingScreen((3.0f + progress) / 4)));
      }
      else
      {
        gs = new ZombiePlanetWorldState(path, true, false, null);
      }

      GameState = gs;
    }


    public void LoadMainMenu(MainMenuPageId destPageId, bool showLoadingScreen, bool doCleanup)
    {
      if (doCleanup)
      {
        MenuAssistant.DoExplicitCleanup();
      }

      if (showLoadingScreen)
      {
        RenderLoadingScreen(-1);
      }

      MainMenuState gs = new MainMenuState();
      gs.SetActivePage(destPageId, MenuSoundAction.Silent);
      GameState = gs;
    }



    public static string PlayerProfileFileName
    {
      get
      {
        return GlobalConfig.PROFILE_FILE_NAME;
      }
    }

    public static string PlayerProfileLocalDirectory
    {
      get
      {
        return DataStoragePath(null, false);
      }
    }

    public static string PlayerProfileLocalPath
    {
      get
      {
        return DataStoragePath(false);
      }
    }


    public static string DataStoragePath(bool createDir)
    {
      return DataStoragePath(GlobalConfig.PROFILE_FILE_NAME, createDir);
    }

    /// <summary>
    /// Builds ApplicationData/CompanyName/Name and appends fname unless it is null or empty;
    /// createDir creates only the base folder.
    /// </summary>
    public static string DataStoragePath(string fname, bool createDir)
    {
      string basePath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Program.CompanyName), Program.Name);

      if (createDir)
      {
        Directory.CreateDirectory(basePath);
      }

      string fullPath = string.IsNullOrEmpty(fname) ? basePath : Path.Combine(basePath, fname);

      return fullPath;
    }


    public static void DeletePlayerProfile()
    {
      if (SteamApi.SteamRemoteStorage != null)
      {
        SteamApi.SteamRemoteStorage.FileDelete(ZombiePlanetGame.PlayerProfileFileName);
      }

      try
      {
        if (File.Exists(PlayerProfileLocalPath))
        {
          File.Delete(PlayerProfileLocalPath);
        }
      }
      catch (System.SystemException)
      {
        // Ignore this exception because if the platform or user has deleted the file
        // while this function is being executed, we are fine.
      }
    }



    /// <summary>
    /// After the base update, pumps Steam callbacks when a client exists and updates the network
    /// session when present.
    /// </summary>
    protected override void OnUpdate(EventArgs e)
    {
      base.OnUpdate(e);

      if (SteamApi.SteamClient != null)
      {
        SteamApi.RunCallbacks();
      }

      if (AppSession.Instance.Network != null)
      {
        AppSession.Instance.Network.OnUpdate(e);
      }
    }


    /// <summary>
    /// Draws one loading frame outside the normal loop: sets the bar, updates with fixed 1.0
    /// arguments, paints and swaps buffers immediately.
    /// </summary>
    private void RenderLoadingScreen(float progress)
    {
      if (loadingScreen_ != null)
      {
        loadingScreen_.SetProgress(progress);
        loadingScreen_.OnUpdate(new UpdateEventArgs(1.0f, 1.0f));
        loadingScreen_.PaintOsd(Renderer.Current);

        Renderer.Current.SwapBuffers();
      }
    }

    private LoadingScreen loadingScreen_;
  }
}
