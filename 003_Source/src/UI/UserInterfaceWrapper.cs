/*
 * Owns the in-game UI pages and the two players' circle menus, and forwards lifecycle calls to the
 * pages. OnLoad must run first: it builds the fonts, creates the HUD, debriefing, pause, optional
 * minimap and info card pages in one list, initialises both menus and then loads each page.
 * Update, render, start and dispose walk that list in creation order. Update also places both
 * circle menus over their players on every call, and SetDisplayState chooses which pages are
 * shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Stages;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.UI
{
    public class UserInterfaceWrapper
    {
        [NonSerializable]
        [Browsable(false)]
        internal CircleMenu MenuPlayer1
        {
            get { return menu1_; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal CircleMenu MenuPlayer2 { get { return menu2_; } }

        [Browsable(false)]
        [NonSerializable]
        internal DisplayStageHud Hud { get { return hud_; } }

        [NonSerializable]
        [Browsable(false)]
        internal DisplayStageDlgDebriefing DebriefingScreen { get { return dlgDebriefing_; } }

        [Browsable(false)]
        [NonSerializable]
        internal DisplayStageDlgPause PauseScreen { get { return dlgPause_; } }

        [NonSerializable]
        [Browsable(false)]
        internal DisplayStageInfoCard InfoCard { get { return dlgInfoCard_; } }

        /// <summary>
        /// When false, OnUpdate returns at once, so neither the pages nor the circle menu positions
        /// are updated.
        /// </summary>
        bool enabledUpdate_ = true;
        [Browsable(false)]
        [NonSerializable]
        internal bool EnabledUpdate { get { return enabledUpdate_; } set {enabledUpdate_ = value;} }
        bool enabledRender_ = true;
        [NonSerializable]
        [Browsable(false)]
        internal bool EnabledRender { get { return enabledRender_; } set { enabledRender_ = value; } }

        CircleMenu menu1_;
        CircleMenu menu2_;
        DisplayStageHud hud_;
        DisplayStageDlgDebriefing dlgDebriefing_;
        DisplayStageDlgPause dlgPause_;
        DisplayStageInfoCard dlgInfoCard_;
        /// <summary>
        /// Pages in creation order; every forwarded call walks this list. The circle menus are not
        /// in it, so they receive none of these calls.
        /// </summary>
        List<OsdAbstract> osdSets_;
        MiniMapPage minimap_;
        UiDisplayState displayState_;

        FontsManager fontsManager_;

        public enum UiDisplayState
        {
            AllHidden = 0,
            Hud,
            DlgInfoCard,
            DlgPause,
            DlgVictory,
            DlgLoss
        }

        public UserInterfaceWrapper()
        {

        }

        public void OnLoad(LevelManager levelMgr, LoadEventArgs e)
        {
            fontsManager_ = new FontsManager(levelMgr.GetLanguageCode());
            fontsManager_.InitFontsMainMenu();
            fontsManager_.InitFontsIngame();

            osdSets_ = new List<OsdAbstract>();

            //Create all the pages

            hud_ = new DisplayStageHud(levelMgr);
            osdSets_.Add(hud_);

            dlgDebriefing_ = new DisplayStageDlgDebriefing(levelMgr);
            osdSets_.Add(dlgDebriefing_);

            dlgPause_ = new DisplayStageDlgPause(levelMgr);
            osdSets_.Add(dlgPause_);

            menu1_ = new CircleMenu();
            menu2_ = new CircleMenu();

            // Both menus get the page list as it stands at this point, holding the HUD, debriefing
            // and pause pages; only the second menu is initialised with true.
            menu1_.Initialize(osdSets_, levelMgr, false);
            menu2_.Initialize(osdSets_, levelMgr, true);

            // The minimap page exists only when an application session instance is present, so
            // minimap_ can stay null and is checked wherever it is used.
            if (ObjectSystem.GameData.AppSession.Instance != null)
            {
                minimap_ = new MiniMapPage(levelMgr);
                osdSets_.Add(minimap_);
            }

            dlgInfoCard_ = new DisplayStageInfoCard(fontsManager_, levelMgr);
            osdSets_.Add(dlgInfoCard_);

            //Notify creation 
            foreach (OsdAbstract set in osdSets_)
            {
                // Pages are loaded only after all of them and both menus exist.
                set.OnLoad(e);
            }
        }

        public void OnStart()
        {
            foreach (OsdAbstract set in osdSets_)
            {
                set.OnStart();
            }
        }

        public void Dispose(bool disposing)
        {
            foreach (OsdAbstract set in osdSets_)
            {
                 set.Dispose(disposing);
            }
        }

        public void OnUpdate(UpdateEventArgs e)
        {
            if (!EnabledUpdate) return;

            UpdateMenuEquipment();

            foreach (OsdAbstract set in osdSets_)
            {
                set.OnUpdate(e);
            }
        }

        public void OnRenderLayer(RenderEventArgs e)
        {

            if (!EnabledRender) return;
            foreach (OsdAbstract set in osdSets_)
            {
                set.OnRenderLayer(e);
            }
        }

        public Engine.Graphics.RenderableFont GetFont(FontType type)
        {
            return fontsManager_.GetFont(type);
        }

        /// <summary>
        /// Hides every page first and then shows only what the new state needs, so each call fully
        /// replaces the previous view. Hud shows the HUD plus any minimap, victory and loss share
        /// the debriefing page, and AllHidden leaves everything hidden.
        /// </summary>
        public void SetDisplayState(UiDisplayState state)
        {
            displayState_ = state;

            hud_.Show(false);
            dlgDebriefing_.SetDisplayState(DisplayStageDlgDebriefing.VisiblityState.Hidden);
            dlgPause_.ShowDlg(false);
            dlgInfoCard_.Show(false);

            if (minimap_ != null)
            {
                minimap_.Show(false);
            }

            switch (displayState_)
            {
                case UiDisplayState.Hud:
                    hud_.Show(true);
                    if (minimap_ != null)
                    {
                        minimap_.Show(true);
                    }
                    break;
                case UiDisplayState.DlgInfoCard:
                    dlgInfoCard_.Show(true);
                    break;
                case UiDisplayState.DlgPause:
                    dlgPause_.ShowDlg(true);
                    break;
                case UiDisplayState.DlgVictory:
                case UiDisplayState.DlgLoss:
                    dlgDebriefing_.SetDisplayState(DisplayStageDlgDebriefing.VisiblityState.Visible);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Projects a point half of the player's LabelHpBarOffsetY above its position to the
        /// screen, then maps the result to reference-screen units as x' = (x + 1) * 0.5 * width and
        /// y' = (y - 1) * -0.5 * height. Example: (0, 0) becomes the screen centre, (-1, 1) becomes
        /// (0, 0) and (1, -1) becomes (width, height). A null player or game object gives
        /// Vector2.Zero.
        /// </summary>
        public static Vector2 CalculateMenuPosOnPlayer(NPCController player)
        {
            if (player == null) return Vector2.Zero;
            if (player.GameObject == null) return Vector2.Zero;
            Vector2 screenSize = new Vector2(
                GlobalConfig.REFERENCE_SCREEN_SIZE_X,
                GlobalConfig.REFERENCE_SCREEN_SIZE_Y);
            bool isOnFront = false;
            float distance = 0;
            Vector2 posOffset = new Vector2(0.85f, 0.75f);
            Vector3 manipulationPos = player.GameObject.Position + 
                0.5f * new Vector3(0, player.LabelHpBarOffsetY, 0);
            Vector2 pos = Helpers.ComputePointerLocation(
                player.GameWorld.Camera,
                manipulationPos,
                posOffset, true, out isOnFront, out distance);
            pos.X += 1f;
            pos.Y -= 1f;
            pos.X *= 0.5f;
            pos.Y *= -0.5f;
            pos.X *= screenSize.X;
            pos.Y *= screenSize.Y;
            return pos;
        }

        void UpdateMenuEquipment()
        {
            Vector2 m1 = CalculateMenuPosOnPlayer(menu1_.GetPlayer());
            Vector2 m2 = CalculateMenuPosOnPlayer(menu2_.GetPlayer());
            // Spacing is adjusted only when both menus are visible; otherwise each final position
            // equals its projected one.
            bool areMenuVisible = menu1_.IsVisible && menu2_.IsVisible;
            Vector2 m1Final = m1;
            Vector2 m2Final = m2;
            Vector2 m1Clamped = m1;
            Vector2 m2Clamped = m2;
            float scale = 1;
            if (areMenuVisible)
            {
                // dir points from menu 2 towards menu 1, so adding it moves menu 1 away and
                // subtracting it moves menu 2 away.
                Vector2 dir = m1 - m2;
                float distance = dir.Length;
                Vector2 dirNormalized = dir;
                dirNormalized.Normalize();
                if (GlobalConfig.CIRCLE_MENU_SCALE_WHEN_CLOSE
                    && distance < GlobalConfig.CIRCLE_MENU_DEFAULT_RADIUS * 2)
                {
                    // When the menus are closer than two default radii, they shrink in proportion
                    // to their distance, with the configured minimum as the lower bound. Example:
                    // radius 100 and distance 150 give scale 0.75 unless the minimum is higher.
                    scale = distance / (GlobalConfig.CIRCLE_MENU_DEFAULT_RADIUS * 2);
                    scale = Functions.Clamp(scale, 
                        GlobalConfig.CIRCLE_MENU_SCALE_WHEN_CLOSE_VAL, 
                        1);
                }
                if (GlobalConfig.CIRCLE_MENU_OFFSET_WHEN_CLOSE)
                {
                    // aux is the remaining overlap at the current scale, split evenly between the
                    // two menus. Example: radius 100, scale 0.9 and distance 150 give aux 180 -
                    // 150 = 30, so each menu moves 15 units apart; with scale 0.75 aux is 0 and
                    // nothing moves.
                    float aux = GlobalConfig.CIRCLE_MENU_DEFAULT_RADIUS * 2 * scale - distance;
                    if (aux > 0)
                    {
                        m1Final = m1Clamped + aux * 0.5f * dirNormalized;
                        m2Final = m2Clamped - aux * 0.5f * dirNormalized;
                    }
                }
            }
            // With binding off, the menus sit at fixed reference-screen spots at full scale: menu
            // 1 is 500 units from the right edge and menu 2 is 500 units from the left, both at y
            // 550.
            if (!GlobalConfig.BIND_CIRCLE_MENU)
            {
                m1Final = new Vector2(GlobalConfig.REFERENCE_SCREEN_SIZE_X - 500, 550);
                m2Final = new Vector2(500, 550);
                scale = 1;
            }
            menu1_.SetMenuPos2d(m1, m1Final, scale);
            menu2_.SetMenuPos2d(m2, m2Final, scale);
        }

    }
}
