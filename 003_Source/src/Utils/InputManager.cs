/*
 * Turns one player character's device input into the owning controller's steering flags, weapon
 * aim point, facing and menu, pause, zoom and character-switch actions. RefreshInterfacePreset
 * picks a binding-name prefix, mouse use and an AI flag from the level equipment, based on the
 * character's name and the switch-interface setting. Every binding is then looked up as that
 * prefix plus an action name. OnUpdate, or the reduced OnUpdateStunned and OnUpdatePause, reads
 * buttons and axes each frame. One-shot actions fire only on press edges, using previous-state
 * fields stored at the end of each call.
 */
using System;

using Engine.ObjectSystem;
using Engine.Input;
using Engine.Graphics;
using Engine.Math;
using Engine.Physics;

using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Weapons; 
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Utils
{
  internal class InputManager
  {
    /// <summary>
    /// Binding-name prefixes. UpdateSwitchCharacters compares the current prefix with the two
    /// keyboard ones, so holding Shift masks the switch button only for keyboard presets.
    /// </summary>
    public static readonly string PresetPrefixKeyboard0 = "K0_";
    public static readonly string PresetPrefixKeyboard1 = "K1_";
    public static readonly string PresetPrefixPad0 = "P0_";
    public static readonly string PresetPrefixPad1 = "P1_";

    /// <summary>
    /// Button states from the previous update. An action fires only when its button is down now and
    /// was up then, so holding a key triggers it once.
    /// </summary>
    private bool prevStateToggleMenu_;
    private bool prevStateUseBoost_;
    private bool prevStateSwitchCharacters_;
    private bool prevStateManipulate_;
    private bool prevStateCancel_;
    private bool prevStateAnalogTriggerL_;
    private bool prevStateAnalogTriggerR_;
    private bool prevStatePauseGame_;
    private bool prevStateShowHint_;
    /// <summary>
    /// Set by RefreshInterfacePreset. When true, aim and circle-menu navigation come from the mouse
    /// cursor instead of the aim stick.
    /// </summary>
    private bool useMousePointer_;
    /// <summary>
    /// Nothing in this class changes it after initialisation, so OnUpdate takes the hold branch.
    /// Pressing opens the circle menu, and releasing runs its selection and closes it.
    /// </summary>
    private bool menuModeHold_ = true;
    /// <summary>
    /// RefreshAll sets it and every UpdateSwitchCharacters call clears it. Because OnUpdate runs
    /// OnUpdatePause before UpdateSwitchCharacters, both pausing and switching are suppressed for
    /// the first update after a refresh.
    /// </summary>
    private bool switchCharactersLocked_;
    private string interfacePresetPrefix_ = "";
    private NPCController owner_;
    private bool isUsingAi_;
    /// <summary>
    /// Last aim direction, kept between frames so the weapon target holds still when no new aim
    /// input arrives.
    /// </summary>
    private Vector3 shootDir_ = Vector3.Zero;
    
    public InputManager(NPCController owner)
    {
      owner_ = owner;
    }
    
    public bool SwitchCharactersLocked
    {
      get { return switchCharactersLocked_; }
      set { switchCharactersLocked_ = value; }
    }

    public bool MenuModeHold
    {
      get { return menuModeHold_; }
    }

    internal bool IsUsingAi()
    {
      return isUsingAi_;
    }

    /// <summary>
    /// Only player characters are refreshed. Clearing the toggle-menu and left-trigger previous
    /// states means a press that began before the refresh produces no release edge, so hold mode
    /// does not run a menu selection by mistake.
    /// </summary>
    internal void RefreshAll()
    {
      if (!owner_.IsPlayer)
      {
        return;
      }
      this.RefreshInterfacePreset();

      this.SwitchCharactersLocked = true;
      this.prevStateToggleMenu_ = false;
      this.prevStateAnalogTriggerL_ = false;
    }

    /// <summary>
    /// Player 1 normally takes the Cye controller type and player 2 the Chrome one; the
    /// switch-interface setting swaps them, so player 2 with switching on uses CyeControllerType.
    /// Objects with any other name keep their previous prefix, mouse and AI settings.
    /// </summary>
    internal void RefreshInterfacePreset()
    {
      LevelEquipment e = owner_.LevelMgr.GetLevelEquipment();
      bool switchPlayers = this.owner_.LevelMgr.GetSwitchInterface();
      string name1 = this.owner_.GameObject.Name;
      if (name1 == GlobalConfig.NAME_PLAYER_1)
      {
        if (!switchPlayers)
        {
          interfacePresetPrefix_ = LevelEquipment.GetInterfacePrefix(e.CyeControllerType);
          this.useMousePointer_ = LevelEquipment.GetInterfaceUseMouse(e.CyeControllerType);
          isUsingAi_ = (e.CyeControllerType == LevelEquipment.ControllerType.AiControl);
        }
        else
        {
          interfacePresetPrefix_ = LevelEquipment.GetInterfacePrefix(e.ChromeControllerType);
          this.useMousePointer_ = LevelEquipment.GetInterfaceUseMouse(e.ChromeControllerType);
          isUsingAi_ = (e.ChromeControllerType == LevelEquipment.ControllerType.AiControl);
        }
      }
      else if (name1 == GlobalConfig.NAME_PLAYER_2)
      {
        if (!switchPlayers)
        {
          interfacePresetPrefix_ = LevelEquipment.GetInterfacePrefix(e.ChromeControllerType);
          this.useMousePointer_ = LevelEquipment.GetInterfaceUseMouse(e.ChromeControllerType);
          isUsingAi_ = (e.ChromeControllerType == LevelEquipment.ControllerType.AiControl);
        }
        else
        {
          interfacePresetPrefix_ = LevelEquipment.GetInterfacePrefix(e.CyeControllerType);
          this.useMousePointer_ = LevelEquipment.GetInterfaceUseMouse(e.CyeControllerType);
          isUsingAi_ = (e.CyeControllerType == LevelEquipment.ControllerType.AiControl);
        }
      }

      if (owner_ != null)
      {
        // Resets aim to the character's current facing, so a fresh preset starts by aiming
        // straight ahead.
        this.shootDir_ = owner_.GameObject.Forward;
      }
    }

    /// <summary>
    /// Returns whether the switch button was newly pressed, even while locked, so OnUpdate can stop
    /// the same press from also opening the circle menu. It does not store
    /// prevStateSwitchCharacters_; each caller does that after calling it.
    /// </summary>
    private bool UpdateSwitchCharacters(string bindNameSwitchCharacters)
    {
      bool eitherShiftKeyPressed = false;
      if ((interfacePresetPrefix_ == PresetPrefixKeyboard0) ||
          (interfacePresetPrefix_ == PresetPrefixKeyboard1))
      {
        eitherShiftKeyPressed = InputHandler.IsKeyDown(KeyCode.LeftShift) ||
                                InputHandler.IsKeyDown(KeyCode.RightShift);
      }

      bool switchCharacters = (!eitherShiftKeyPressed) &&
        InputHandler.IsButtonDown(bindNameSwitchCharacters) && 
        (!prevStateSwitchCharacters_);

      if (switchCharacters && (!this.SwitchCharactersLocked))
      {
        this.OnInputSwitchCharacters();
      }
      // Cleared on every call, so the lock set by RefreshAll lasts exactly one call.
      this.SwitchCharactersLocked = false;
      return switchCharacters;
    }

    internal void OnUpdatePause()
    {
      // AI-driven characters and gameplay-triggered pauses are skipped, so the player cannot
      // unpause a pause started by gameplay.
      if (isUsingAi_)
      {
        return;
      }
      if (owner_.LevelMgr.IsGamePausedByGameplay)
      {
        return;
      }

      string bindPauseGame = (interfacePresetPrefix_ + "PauseGame");
      bool pauseGame = InputHandler.IsButtonDown(bindPauseGame) &&
        (!prevStatePauseGame_);
      if (pauseGame && (!this.SwitchCharactersLocked))
      {
        this.ActionPauseGame();
      }
      // Stored after the action, so the next call compares against this frame's state.
      prevStatePauseGame_ = InputHandler.IsButtonDown(bindPauseGame);
    }

    internal void OnUpdateStunned()
    {
      if (isUsingAi_)
      {
        return;
      }
      if (owner_.LevelMgr.IsGameFinished())
      {
        return;
      }
      // Only character switching is read here. Because OnUpdate is not storing the switch button's
      // previous state on this path, it is stored below to keep edge detection correct.
      string bindSwitchCharacters = (interfacePresetPrefix_ + "SwitchCharacters");
      this.UpdateSwitchCharacters(bindSwitchCharacters);

      prevStateSwitchCharacters_ = InputHandler.IsButtonDown(bindSwitchCharacters);
    }

    internal void OnUpdate(float timeStep)
    {
      // AI characters return before the steering flags are cleared, leaving their flags untouched.
      // For players the flags are reset every frame, so a finished game leaves the character idle.
      if (isUsingAi_)
      {
        return;
      }

      owner_.SteerForward = false;
      owner_.SteerActionShoot = false;
      owner_.SteerActionShootSecondary = false;
      owner_.SteerActionWalkToPos = false;

      if (owner_.LevelMgr.IsGameFinished())
      {
        return;
      }

      OnUpdatePause();

      // movement directs
      Vector3 camForwardDir = (Vector3.UnitZ * owner_.GameWorld.Scene.ActiveCamera.Orientation);
      camForwardDir.Y = 0.0f;
      camForwardDir.Normalize();
      Vector3 camSideDir = Vector3.Cross(camForwardDir, Vector3.UnitY);

      string bindForward = (interfacePresetPrefix_ + "Forward");
      string bindBackward = (interfacePresetPrefix_ + "Backward");
      string bindLeft = (interfacePresetPrefix_ + "Left");
      string bindRight = (interfacePresetPrefix_ + "Right");
      string bindAnalogLeftRight = (interfacePresetPrefix_ + "AnalogLeftRight");
      string bindAnalogForwardBackward = (interfacePresetPrefix_ + "AnalogForwardBackward");

      // actions
      string bindFire = (interfacePresetPrefix_ + "ToolPrimary");
      string bindFire2 = (interfacePresetPrefix_ + "ToolPrimary2");
      string bindFireSecondary = (interfacePresetPrefix_ + "ToolSecondary");
      string bindAnalogToolLeftRight = (interfacePresetPrefix_ + "AnalogToolLeftRight");
      string bindAnalogToolForwardBackward = (interfacePresetPrefix_ + "AnalogToolForwardBackward");
      string bindToogleMenu = (interfacePresetPrefix_ + "ToggleMenu");
      string bindBoost = (interfacePresetPrefix_ + "Boost");
      string bindSwitchCharacters = (interfacePresetPrefix_ + "SwitchCharacters");
      string bindManipulate = (interfacePresetPrefix_ + "Manipulate");
      string bindCancel = (interfacePresetPrefix_ + "Cancel");
      string bindAnalogTriggers = (interfacePresetPrefix_ + "AnalogTriggers");
      string zoomIn = (interfacePresetPrefix_ + "ZoomIn");
      string zoomOut = (interfacePresetPrefix_ + "ZoomOut");
      string zoomAnalog = (interfacePresetPrefix_ + "ZoomAnalog");

      // circle menu shortcuts
      string bindMenuShortcut1 = (interfacePresetPrefix_ + "MenuShortcut1");
      string bindMenuShortcut2 = (interfacePresetPrefix_ + "MenuShortcut2");
      string bindMenuShortcut3 = (interfacePresetPrefix_ + "MenuShortcut3");
      string bindShowHint = (interfacePresetPrefix_ + "ShowHint");

      // key stats and actions
      float triggers = 
        InputHandler.GetAxisAbsoluteNormalized(bindAnalogTriggers);
      bool triggersPressedL = !Functions.ApproxEquals(
        triggers, 0.0f, GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS) && triggers > 0.0f;
      bool triggersPressedR = !Functions.ApproxEquals(
        triggers, 0.0f, GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS) && triggers < 0.0f;
      bool triggersDownStateL = (triggersPressedL && (!prevStateAnalogTriggerL_));

      // Zoom buttons scale by the frame time, while the analog axis uses 0.1 times its value, so
      // -0.5 zooms out by 0.05. Both paths do nothing unless the level equipment's UsePlayerAi is
      // set.
      if (InputHandler.IsButtonDown(zoomIn))
      {  
        ActionZoomIn(timeStep);
      }
      else if (InputHandler.IsButtonDown(zoomOut))
      {
        ActionZoomOut(timeStep);
      }

      float zoomAxis = InputHandler.GetAxisRelativeNormalized(zoomAnalog);
      if (!Functions.ApproxEquals(zoomAxis, 0.0f,
          GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS))
      {
        if (zoomAxis > 0.0f)
        {
          ActionZoomIn(0.1f * zoomAxis);
        }
        else
        {
          ActionZoomOut(-0.1f * zoomAxis);
        }
      }

      bool showHintDownState = InputHandler.IsButtonDown(bindShowHint) &&
                               (!prevStateShowHint_);
      if (showHintDownState)
      {
        ActionShowHint();
      }

      bool act3DownState = InputHandler.IsButtonDown(bindManipulate) &&
                           (!prevStateManipulate_);
      if (act3DownState)
      {
        ActionManipulate();
      }

      bool cancelDownState = InputHandler.IsButtonDown(bindCancel) && (!prevStateCancel_);
      if (cancelDownState)
      {
        owner_.OnPlayerPressedCancelAction();
      }

      bool useBoost = InputHandler.IsButtonDown(bindBoost) && (!prevStateUseBoost_);
      if (useBoost)
      {
        owner_.ActionUseBoost();
      }

      // Evaluated before the menu handling, so a switch press in the same frame neither opens nor
      // toggles the circle menu.
      bool switchCharacters = this.UpdateSwitchCharacters(bindSwitchCharacters);

      // Hold mode: a press edge of the toggle button or left trigger opens the menu, and a release
      // edge of either runs the selection and closes it.
      if (menuModeHold_)
      {
        bool toggleMenuDownState = InputHandler.IsButtonDown(bindToogleMenu) &&
                                   (!prevStateToggleMenu_);
        if (toggleMenuDownState || triggersDownStateL)
        {
          if (!switchCharacters)
          {
            HandleCircleMenuHoldMode(true);
          }
        }
        
        bool toggleMenuUpState = InputHandler.IsButtonDown(bindToogleMenu) ==
                                 false && prevStateToggleMenu_;
        bool triggersUpStateL = !triggersPressedL && prevStateAnalogTriggerL_;
        if (toggleMenuUpState || triggersUpStateL)
        {
          HandleCircleMenuHoldMode(false);
        }
      }
      else
      {
        bool toggleMenuDownState = InputHandler.IsButtonDown(bindToogleMenu) &&
                                   (!prevStateToggleMenu_);
        if (toggleMenuDownState || triggersDownStateL)
        {
          if (!switchCharacters)
          {
            ToggleCircleMenu();
          }
        }
      }

      // actions continued
      if (InputHandler.IsButtonDown(bindFire) ||
          InputHandler.IsButtonDown(bindFire2) ||
          (triggersPressedR))
      {
        owner_.SteerActionShoot = true;
      }
      if (InputHandler.IsButtonDown(bindFireSecondary))
      {
        owner_.SteerActionShootSecondary = true;
      }

      Vector3 leftStickPos = Vector3.Zero;
      // Movement is read unless the circle menu is visible, or always when BIND_CIRCLE_MENU is
      // set. Digital and analog input add together. Analog axes are subtracted, so a positive
      // left-right value moves like Right and a positive forward-backward value moves like
      // Backward.
      if (GlobalConfig.BIND_CIRCLE_MENU || (!IsCircleMenuVisible()))
      {
        if (InputHandler.IsButtonDown(bindForward))
        {
          leftStickPos += camForwardDir;
        }
        if (InputHandler.IsButtonDown(bindBackward))
        {
          leftStickPos -= camForwardDir;
        }
        if (InputHandler.IsButtonDown(bindLeft))
        {
          leftStickPos += camSideDir;
        }
        if (InputHandler.IsButtonDown(bindRight))
        {
          leftStickPos -= camSideDir;
        }

        float axisLeftRight = InputHandler.GetAxisAbsoluteNormalized(bindAnalogLeftRight);
        float axisForwardBackward = InputHandler.GetAxisAbsoluteNormalized(bindAnalogForwardBackward);
        if (!Functions.ApproxEquals(axisLeftRight, 0.0f,
          GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS))
        {
          leftStickPos -= axisLeftRight * camSideDir;
        }
        if (!Functions.ApproxEquals(axisForwardBackward, 0.0f,
          GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS))
        {
          leftStickPos -= axisForwardBackward * camForwardDir;
        }
      }

      Vector3 mouseTargetPosition = Vector3.Zero;
      // With the mouse, the target is the raycast hit under the cursor. If nothing is hit,
      // mouseTargetPosition stays zero and shootDir_ keeps its previous value. Here shootDir_ is
      // not normalised.
      if (useMousePointer_)
      {
        Vector2 mouse01 = new Vector2(
          InputHandler.GetMouseAxisAbsoluteNormalized(Axis.X),
          InputHandler.GetMouseAxisAbsoluteNormalized(Axis.Y));

        ContactPoint cp;
        GameObject gobj = Physmath.GetGameObjectUnderMouse(
          owner_.GameWorld, owner_.GameWorld.Camera, mouse01,
          ElrelinCollisionCategories.RaycastMouse,
          ElrelinCollisionCategories.MousePlane, out cp);
        if (gobj != null)
        {
          mouseTargetPosition = cp.WorldPosition;
          shootDir_ = (mouseTargetPosition - owner_.GameObject.Position);
        }
      }
      else
      {
        // The aim stick uses the shooting dead zone. When it is idle, aim follows the movement
        // direction; with no movement either, the previous aim is kept. The target sits
        // SHOOTING_DIR_DISTANCE_MULTIPLER along the aim from the character.
        Vector3 rightStickPos = Vector3.Zero;

        float axisLeftRight = InputHandler.GetAxisAbsoluteNormalized(bindAnalogToolLeftRight);
        float axisForwardBackward = InputHandler.GetAxisAbsoluteNormalized(bindAnalogToolForwardBackward);
        bool updatedShootDir = false;
        if (!Functions.ApproxEquals(axisLeftRight, 0.0f,
          GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_SHOOTING))
        {
          rightStickPos -= axisLeftRight * camSideDir;
          updatedShootDir = true;
        }
        if (!Functions.ApproxEquals(axisForwardBackward, 0.0f,
          GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_SHOOTING))
        {
          rightStickPos -= axisForwardBackward * camForwardDir;
          updatedShootDir = true;
        }

        if (updatedShootDir)
        {
          shootDir_ = rightStickPos;
          shootDir_.Normalize();
        }
        else if (leftStickPos.LengthSquared > 0.0f)
        {
          shootDir_ = leftStickPos;
          shootDir_.Normalize();
        }

        mouseTargetPosition = owner_.GameObject.Position +
          (shootDir_ * GlobalConfig.SHOOTING_DIR_DISTANCE_MULTIPLER);
      }
      owner_.SetTargetPositionForWeapons(mouseTargetPosition);

      // While the menu is open, its navigation angle comes from the mouse offset around the menu
      // centre or from the aim stick. With the stick, the angle changes only outside the dead
      // zone, and the selection is marked invalid otherwise.
      CircleMenu menu = owner_.GetCircleMenu();
      if (menu != null && menu.IsVisible)
      {
        if (useMousePointer_)
        {
          bool angleValid;
          float angle = GetMenuMouseAngle(out angleValid);
          menu.SetNavigationAngle(angle);
          menu.SetSelectionIsValid(angleValid);
        }
        else
        {         
          float axisLeftRight = InputHandler.GetAxisAbsoluteNormalized(bindAnalogToolLeftRight);
          float axisForwardBackward = InputHandler.GetAxisAbsoluteNormalized(bindAnalogToolForwardBackward);
          
          bool valid = false;
          if (!Functions.ApproxEquals(axisLeftRight, 0.0f,
            GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS))
          {
            valid = true;
          }
          if (!Functions.ApproxEquals(axisForwardBackward, 0.0f,
            GlobalConfig.AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS))
          {
            valid = true;
          }

          if (valid)
          {
            Vector2 shootDir2d = new Vector2(axisLeftRight, axisForwardBackward);
            menu.SetNavigationAngle(Helpers.GetAngleFromVector(shootDir2d));
          }
          menu.SetSelectionIsValid(valid);
        }
      }

      // Normalising gives unit length for diagonals and any analog magnitude. The movement yaw set
      // here is overwritten below whenever auto-rotation or primary fire is active.
      if (leftStickPos.LengthSquared > 0.0f)
      {
        leftStickPos.Normalize();
        float yaw = YawPitchRoll.FromForward(leftStickPos).Yaw;
        owner_.SetInputYaw(yaw);
        owner_.MoveDir = leftStickPos;
        owner_.SteerForward = true;
      }

      // are forced to turn towards shoot dir?
      if (LevelManager.AutoRotateHero)
      {
        owner_.SetInputYaw(YawPitchRoll.FromForward(shootDir_).Yaw);
      }
      else if (owner_.WeaponSlotPrimary.GetActiveWeapon().IsShooting)
      {
        owner_.SetInputYaw(YawPitchRoll.FromForward(shootDir_).Yaw);
      }

      // update prev state
      prevStateToggleMenu_ = InputHandler.IsButtonDown(bindToogleMenu);
      prevStateUseBoost_ = InputHandler.IsButtonDown(bindBoost);
      prevStateSwitchCharacters_ = InputHandler.IsButtonDown(bindSwitchCharacters);      
      prevStateManipulate_ = InputHandler.IsButtonDown(bindManipulate);
      prevStateCancel_ = InputHandler.IsButtonDown(bindCancel);
      prevStateAnalogTriggerL_ = triggersPressedL;
      prevStateAnalogTriggerR_ = triggersPressedR;
      prevStateShowHint_ = InputHandler.IsButtonDown(bindShowHint);
    }

    /// <summary>
    /// Cancels any build in progress and runs the menu action for the slot. The menu is closed only
    /// when that action was found.
    /// </summary>
    private void ActionShortcut(int slotIndex)
    {
      WeaponBuilder builder = owner_.GetWeaponBuilder();
      if (builder == null)
      {
        return;
      }
      builder.ActionBuildCancel();

      bool found = owner_.HandleMenuAction(slotIndex);
      if (!found)
      {
        return;
      }

      CircleMenu menu = owner_.GetCircleMenu();
      if (menu != null)
      {
        menu.Close();
      }
    }

    /// <summary>
    /// Three cases: a running game pauses; a paused game without the screen that IsRusShown reports
    /// resumes; a paused game with that screen shown hides it but stays paused.
    /// </summary>
    private void ActionPauseGame()
    {
      if (owner_.LevelMgr.IsGameFinished())
      {
        return;
      }

      if (!owner_.LevelMgr.IsGamePaused)
      {
        owner_.LevelMgr.PauseGame(true);
      }
      else if ((owner_.LevelMgr.IsGamePaused) && (!owner_.LevelMgr.UiWrapper.PauseScreen.IsRusShown()))
      {
        owner_.LevelMgr.PauseGame(false);
      }
      else if ((owner_.LevelMgr.IsGamePaused) && (owner_.LevelMgr.UiWrapper.PauseScreen.IsRusShown()))
      {
        owner_.LevelMgr.UiWrapper.PauseScreen.ShowRUS(false);
      }
    }

    /// <summary>
    /// Zooming, like character switching, works only when the level equipment's UsePlayerAi is set.
    /// </summary>
    private void ActionZoomIn(float timeStep)
    {
      if (!owner_.LevelMgr.GetLevelEquipment().UsePlayerAi)
      {
        return;
      }
      owner_.LevelMgr.CameraZoomIn(timeStep);
    }

    private void ActionZoomOut(float timeStep)
    {
      if (!owner_.LevelMgr.GetLevelEquipment().UsePlayerAi)
      {
        return;
      }
      owner_.LevelMgr.CameraZoomOut(timeStep);
    }

    private void OnInputSwitchCharacters()
    {
      if (!owner_.LevelMgr.GetLevelEquipment().UsePlayerAi)
      {
        return;
      }

      WeaponBuilder builder = owner_.GetWeaponBuilder();
      // Switching is refused with a failure sound while the builder is carrying something.
      if (builder.IsCarrying())
      {
        owner_.PlaySound("tower_throw_failed");
        return;
      }

      owner_.LevelMgr.SwitchCharacters(true);
    }

    /// <summary>
    /// The 0..1 mouse position is scaled by the OSD size into the same space as the menu centre.
    /// The selection is valid only strictly between the inner and outer radii; with radii of 50 and
    /// 200, a distance of 120 is valid and 30 is not. The angle is returned either way.
    /// </summary>
    internal float GetMenuMouseAngle(out bool angleValid)
    {
      CircleMenu menu = owner_.GetCircleMenu();
      if (menu == null)
      {
        angleValid = false;
        return 0.0f;
      }

      Vector2 cMenuCenter = menu.GetCenterPos();

      Vector2 mousePos = Helpers.GetMousePos01();
      Vector2 osdSize = menu.GetOsdDimensions();
      mousePos.X *= osdSize.X;
      mousePos.Y *= osdSize.Y;
      Vector2 shootDir = mousePos - cMenuCenter;

      angleValid = shootDir.Length > GlobalConfig.CIRCLE_MENU_SELECTION_RADIUS_INNER &&
        shootDir.Length < GlobalConfig.CIRCLE_MENU_SELECTION_RADIUS_OUTER;
      return Helpers.GetAngleFromVector(shootDir);
    }

    private bool IsCircleMenuVisible()
    {
      CircleMenu menu = owner_.GetCircleMenu();
      if (menu == null)
      {
        return false;
      }
      return menu.IsVisible;
    }

    private void ToggleCircleMenu()
    {
      // A cancellable action consumes the press, so the menu toggles only when nothing was
      // cancelled. It is also not toggled while hacking.
      bool cancelled = owner_.OnPlayerPressedCancelAction();
      if (cancelled)
      {
        return;
      }

      CircleMenu menu = owner_.GetCircleMenu();
      if (menu == null)
      {
        return;
      }
      if (owner_.IsHacking()) {
        return;
      }
      menu.ToggleShow();
    }

    /// <summary>
    /// The checks run in order. An active carry, hack or cancellable power weapon is cancelled
    /// instead of opening or closing the menu, on both press and release.
    /// </summary>
    private void HandleCircleMenuHoldMode(bool open)
    {
      CircleMenu menu = owner_.GetCircleMenu();
      if (menu == null)
      {
        return;
      }

      WeaponBuilder builder = owner_.GetWeaponBuilder();
      if (builder == null)
      {
        return;
      }

      if (!owner_.CanUseCircleMenu)
      {
        return;
      }

      if (owner_.IntervalActionsMgr.HasOneTimeAction(IntervalActionId.DisableInputByWeapon))
      {
        return;
      }

      if (builder.IsCarrying())
      {
        builder.OnCancelAction();
        return;
      }
      if (builder.IsHacking()) {
        builder.OnCancelAction();
        return;
      }

      if (owner_.IsUsingCancelablePowerWeapon())
      {
        owner_.CancelPowerWeapon();
        return;
      }

      if (open)
      {
        menu.Open();
        return;
      }
      // On release, the selection is applied before closing, and only if the menu is still
      // showing.
      if (menu.IsVisible)
      {
        menu.HandleMenuActions();
        menu.Close();
      }
    }

    private void ActionShowHint()
    {
      owner_.LevelMgr.ShowHintsDialog();
    }

    private void ActionManipulate()
    {
      // when circle menu is up, disable manipulation
      if (IsCircleMenuVisible())
      {
        return;
      }
      WeaponBuilder builder = owner_.GetWeaponBuilder();
      if (builder == null)
      {
        return;
      }

      // Building is ignored. Moving accepts the placement, hacking cancels the hack, and any other
      // state begins manipulation.
      if (builder.WorkStateProp == WeaponBuilder.WorkState.BuildingTower)
      {
        return;
      }

      if (builder.WorkStateProp == WeaponBuilder.WorkState.MovingTower)
      {
        builder.ActionMoveAccept();
        return;
      }
      if (builder.WorkStateProp == WeaponBuilder.WorkState.Hacking) {
        builder.ActionHackCancel();
        return;
      }

      builder.ActionManipulateInit();
    }
  }
}
