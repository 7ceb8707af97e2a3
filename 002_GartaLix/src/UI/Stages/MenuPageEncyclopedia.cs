/*
 * Builds the encyclopedia menu page: five category tabs, each backed by a MultiPanel that holds
 * one RewardInfoPanel per entry, plus previous and next buttons that cycle through entries in the
 * selected category. Each MultiPanel fills itself from the game config when it is constructed.
 * Turrets and powers are power definitions of one class that are not locked for the profile's
 * number of unlocked levels. Combos are every combo-element definition followed by every pwnage
 * definition. Characters and enemies come from the encyclopedia items of that type, and enemies
 * are kept only when some unlocked map lists them. The page keeps the selected MultiPanel;
 * selecting a tab hides every category, unchecks all tabs, then reveals the chosen category's
 * current entry and checks its tab.
 */
using System;
using System.Collections.Generic;

using Engine;
using Engine.Graphics;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.GameData;

namespace GartaLix.UI.Stages
{
    /// <summary>
    /// The subclasses below differ only in the item type they pass, which decides where the panels
    /// come from.
    /// </summary>
    public abstract class MultiPanel : DisplayClip
    {
        const float delayShowInfo_ = 0.3f;  // time delay in the overview screen after clicking a tab!
        List<RewardInfoPanel> panels_ = new List<RewardInfoPanel>();
        EncyclopediaItem.ItemType itemType_;
        /// <summary>
        /// Starts at 0 and is kept when the tab changes, so returning to a category shows the entry
        /// last viewed there.
        /// </summary>
        int currentIndex_;
        
        public MultiPanel(MenuPageEncyclopedia stage, EncyclopediaItem.ItemType itemType) : base (stage)
        {
            // The number of unlocked levels is used only by the turret and power filter, through
            // IsLocked.
            int numLevel = AppSession.Instance.ActiveProfile.CountUnlockedLevels();
            
            itemType_ = itemType;
            
            if (itemType_ == EncyclopediaItem.ItemType.Turret || itemType_ == EncyclopediaItem.ItemType.Power)
            {
                // Turret selects EquipmentPlayerChrome; Power switches it to EquipmentPlayerCye.
                PowerDefinition.PowerClass powerClass = PowerDefinition.PowerClass.EquipmentPlayerChrome;
                if (itemType_ == EncyclopediaItem.ItemType.Power)
                {
                    powerClass = PowerDefinition.PowerClass.EquipmentPlayerCye;
                }
                
                foreach (PowerDefinition def in GameModel.ConfigRaw.PowerDefinitions)
                {
                    if ( def.ObjectClass == powerClass && ! def.IsLocked( numLevel))
                    {
                        RewardInfoPanel panel = new RewardInfoPanel(stage, stage.MenuWrapper.GetFontsManager(), def, true, false, true, "_hover", false, true, true);
                        AddPanel(panel);                        
                    }                    
                }
            }
            else if ( itemType_ == EncyclopediaItem.ItemType.Combo )
            {
                // Combos have no lock filter. Combo elements are added before pwnages, and that
                // order becomes the order of browsing.
                foreach (ComboElementsDefinition def in GameModel.ConfigRaw.ComboElementsDefinitions)
                {
                    RewardInfoPanel panel = new RewardInfoPanel(stage, stage.MenuWrapper.GetFontsManager(), def, true, false, true, "_hover", false, true, true);
                    AddPanel(panel);
                }
                
                foreach (PwnageDefinition def in GameModel.ConfigRaw.PwnagesDefinitions)
                {
                    RewardInfoPanel panel = new RewardInfoPanel(stage, stage.MenuWrapper.GetFontsManager(), def, true, false, true, "_hover", false, true, true);
                    AddPanel(panel);
                }
            }
            else
            {
                // Covers the remaining types, such as Character and Enemy. The panel order follows
                // the order of EncyclopediaItems.
                foreach (EncyclopediaItem def in GameModel.ConfigRaw.EncyclopediaItems)
                {
                    if (def.Type == itemType_)
                    {
                        if (def.Type == EncyclopediaItem.ItemType.Enemy)
                        {
                            // Check if this enemy is available in this profile
                            bool avail = IsEnemyAvailableForEncyclopedia(def.InternalName);
                            if (!avail)
                            {
                                continue;
                            }
                        }                        
                        RewardInfoPanel panel = new RewardInfoPanel(stage, stage.MenuWrapper.GetFontsManager(), def, true, false, true, "_hover", false, true, true);
                        AddPanel(panel);
                    }
                }
            }
        }
        
        /// <summary>
        ///     Checks if this profile has unlocked an enemy which can be seen in the encyclopedia
        /// </summary>
        private bool IsEnemyAvailableForEncyclopedia( string enemyPatternName)
        {
            // Scans the maps in order. Only maps the profile has unlocked are searched, comparing
            // each listed enemy name with an exact string match. It returns true on the first
            // match and false when no unlocked map lists the enemy.
            PlayerProfile profile = AppSession.Instance.ActiveProfile;
                
            foreach (MapDefinition map in GameModel.ConfigRaw.GetAllMaps())
            {
                if (!profile.IsLevelLocked(map.Index))
                {
                    foreach (PatternName patt in map.EnemyNames)
                    {
                        if (patt.Name == enemyPatternName)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
                                    
            // Init the animations of the info panel
            foreach (RewardInfoPanel panel in panels_)
            {
                panel.DynaPosY.InitializeSpring( 100, 3, 0.2f, true);
                panel.DynaPosY.SetCutoff(true, 1, 0.3f);
                panel.Opacity = 0;
                panel.DynaOpacity.InitializeLinear(4, true);
            }
        }
        
        /// <summary>
        /// A panel must be both a child, so it is drawn, and in panels_, so it can be indexed. The
        /// order of calls sets the browsing order.
        /// </summary>
        public void AddPanel(RewardInfoPanel panel)
        {
            AddChild(panel);
            panels_.Add(panel);
        }
        
        public void UpdateCurrentPanel( bool isCathegoryVisible)
        {
            for ( int i = 0 ; i < panels_.Count; ++i)
            {
                RewardInfoPanel panel = panels_[i];

                // A panel is shown only when its category is visible and it is the current entry.
                // Calling with false therefore hides every panel in the category.
                bool isPanelVisible = isCathegoryVisible && i == currentIndex_;
  
                // Animation of the info panel
                if (isPanelVisible)
                {
                    // The shown panel animates to y 0 and full opacity after the delay. Hidden
                    // panels snap at once to y 20 and opacity 0, so a revealed panel slides up
                    // those 20 units as it fades in.
                    panel.DynaPosY.SetValueWithDelay( 0, delayShowInfo_);
                    panel.DynaOpacity.SetValueWithDelay( 1, delayShowInfo_);
                }
                else
                {
                    panel.PosY = 20;
                    panel.Opacity = 0;
                }
            }
        }
        
        public void NextPanel()
        {
            currentIndex_++;
            // Wraps from the last entry to the first. With 3 panels, index 2 becomes 3, which is
            // above 2, so it resets to 0. With no panels it also resets to 0, and
            // UpdateCurrentPanel shows nothing.
            if (currentIndex_ > panels_.Count -1 )
            {
                currentIndex_ = 0;
            }
            
            UpdateCurrentPanel( true);
        }
        
        public void PrevPanel()
        {
            currentIndex_--;
            if (currentIndex_ < 0 )
            {
                // Wraps from the first entry to the last. With 3 panels, index -1 becomes 2. With
                // no panels it becomes -1, which matches no panel.
                currentIndex_ = panels_.Count -1;
            }
            UpdateCurrentPanel( true);
        }
    }
    
    public class CharactersMultiPanel : MultiPanel
    {
        public CharactersMultiPanel(MenuPageEncyclopedia stage) : base (stage, EncyclopediaItem.ItemType.Character)
        {
            
        }
    }
    
    public class EnemiesMultiPanel : MultiPanel
    {
        public EnemiesMultiPanel(MenuPageEncyclopedia stage) : base (stage, EncyclopediaItem.ItemType.Enemy)
        {
            
        }
    }
    
    public class TurretsMultiPanel : MultiPanel
    {
        public TurretsMultiPanel(MenuPageEncyclopedia stage) : base (stage, EncyclopediaItem.ItemType.Turret)
        {
            
        }
    }
    
    public class PowersMultiPanel : MultiPanel
    {
        public PowersMultiPanel(MenuPageEncyclopedia stage) : base (stage, EncyclopediaItem.ItemType.Power)
        {
            
        }
    }
    
    public class CombosMultiPanel : MultiPanel
    {
        public CombosMultiPanel(MenuPageEncyclopedia stage) : base (stage, EncyclopediaItem.ItemType.Combo)
        {
            
        }
    }
    
    public class MenuPageEncyclopedia : MenuPageCommon
    {
        /// <summary>
        /// Names the UI file whose layers are looked up by name in InitDisplayClips.
        /// </summary>
        protected override string ImagePath { get { return GlobalConfig.UI_FILE_MAIN_MENU_ENCYCLOPEDIA; } }
                
        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);
            
            // A container clip with no layer of its own that holds every element on the page,
            // including the five MultiPanels.
            mainGrip_ = rootClip.CreateChild(null, false);
            butClose_ = InitBottomButton(mainGrip_, "back_label", "back_icon", "page_common_back", true, false, 
                new UiActionEventHandler(
                delegate(UiActionEventArgs e)
                {
                    // The back button returns to the overview page without a sound.
                    MenuWrapper.SetActivePage(MainMenuPageId.Overwiew, MenuSoundAction.Silent);
                }));
            butClose_.SetTextAlign(TextAlignment.Center);
            
            mainGrip_.CreateChild("background", false);
            mainGrip_.CreateChild("card_background", false);
            
            
            // Create the buttons
            
            butCharacters_ = InitEncyclopediaButton( mainGrip_, "characters_label", "characters_button", "characters_button_hover", "characters_button_selector", "page_encyclopedia_characters", true,
                new UiActionEventHandler(
                delegate(UiActionEventArgs e)
                {
                    // These delegates read the panel fields only when a tab is clicked, so it does
                    // not matter that the panels are created further down in this method.
                    SetSelectedMultiPanel(butCharacters_, panelCharacters_);
                }));
                
            butEnemies_ = InitEncyclopediaButton( mainGrip_, "enemies_label", "enemies_button", "enemies_button_hover", "enemies_button_selector", "page_encyclopedia_enemies", true,
                new UiActionEventHandler(
                delegate(UiActionEventArgs e)
                {
                    SetSelectedMultiPanel(butEnemies_, panelEnemies_);
                }));
                
            butTurrets_ = InitEncyclopediaButton( mainGrip_, "turrets_label", "turrets_button", "turrets_button_hover", "turrets_button_selector", "page_encyclopedia_turrets", true,
                new UiActionEventHandler(
                delegate(UiActionEventArgs e)
                {
                    SetSelectedMultiPanel(butTurrets_, panelTurrets_);
                }));
            
            butPowers_ = InitEncyclopediaButton( mainGrip_, "powers_label", "powers_button", "powers_button_hover", "powers_button_selector", "page_encyclopedia_powers", true,
                new UiActionEventHandler(
                delegate(UiActionEventArgs e)
                {
                    SetSelectedMultiPanel(butPowers_, panelPowers_);
                }));
                
            butCombos_ = InitEncyclopediaButton( mainGrip_, "combos_label", "combos_button", "combos_button_hover", "combos_button_selector", "page_encyclopedia_combos", true,
                new UiActionEventHandler(
                delegate(UiActionEventArgs e)
                {
                    SetSelectedMultiPanel(butCombos_, panelCombos_);
                }));
                
             butCharacters_.SetTextAlign(TextAlignment.Left);
             butEnemies_.SetTextAlign(TextAlignment.Left);
             butTurrets_.SetTextAlign(TextAlignment.Left);
             butPowers_.SetTextAlign(TextAlignment.Left);
             butCombos_.SetTextAlign(TextAlignment.Left);
             
             // Create the buttons that should switch the pages to previous/next 

            butPrev_ =InitMainButton(mainGrip_, "btn_previous", "btn_previous", "btn_previous_hover", null, false,
                new UiActionEventHandler(
                    delegate(UiActionEventArgs e)
                    {
                        // Previous and next act on whichever category is selected at the time of
                        // the click.
                        OnClickPrev();
                    }));
                    
            butNext_ =InitMainButton(mainGrip_, "btn_next", "btn_next", "btn_next_hover", null, false,
                new UiActionEventHandler(
                    delegate(UiActionEventArgs e)
                    {
                        OnClickNext();
                    }));             
            
            // Create the title
            TextClip title = mainGrip_.CreateTextChild("title_label", MenuWrapper.GetFont(ObjectSystem.UI.FontType.PageTitle), false);
            title.TextColor = Engine.Imaging.Color3.White;
            title.Text = Helpers.GetStringtableText("page_encyclopedia_title");
            
            // Create the multipanels
            panelCharacters_ = new CharactersMultiPanel(this);
            panelEnemies_ = new EnemiesMultiPanel(this);
            panelTurrets_ = new TurretsMultiPanel(this);
            panelPowers_ = new PowersMultiPanel(this);
            panelCombos_ = new CombosMultiPanel(this);
            
            mainGrip_.AddChild(panelCharacters_);
            mainGrip_.AddChild(panelEnemies_);
            mainGrip_.AddChild(panelTurrets_);
            mainGrip_.AddChild(panelPowers_);
            mainGrip_.AddChild(panelCombos_);
            
            // Links keyboard or pad focus among the main buttons and makes the Characters tab the
            // starting focus.
            InitializeFocusLinks(MainButtons, true);
            InputMgr.SetDefaultInteractiveItem(butCharacters_);
            
            // Routes the input manager's back, left and right actions to the same handlers as the
            // close, previous and next buttons.
            InputMgr.HandlerClickedBack = butClose_.OnClick;
            InputMgr.HandlerClickedLeft = butPrev_.OnClick;
            InputMgr.HandlerClickedRight = butNext_.OnClick;
            
        }
        
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
            // The page opens with the Characters category selected, which reveals its current
            // entry.
            SetSelectedMultiPanel(butCharacters_, panelCharacters_);

        }
        
        private MultiPanel GetSelectedMultiPanel()
        {
            return currSelectedMultiPanel_;
        }
        
        private void OnClickPrev()
        {
            MultiPanel panel = GetSelectedMultiPanel();
            // Guards the time before any category has been selected.
            if (panel == null)
            {
                return;
            }
            panel.PrevPanel();
        }
        
        private void OnClickNext()
        {
            MultiPanel panel = GetSelectedMultiPanel();
            if (panel == null)
            {
                return;
            }
            panel.NextPanel();
        }
        
        /// <summary>
        /// Hiding every category before showing the chosen one means only one category's panel is
        /// ever visible. A null button or panel leaves all categories hidden and all tabs
        /// unchecked.
        /// </summary>
        private void SetSelectedMultiPanel( PushButton button, MultiPanel multiPanel)
        {
            currSelectedMultiPanel_ = multiPanel;
            
            // Hide all panels
            panelCharacters_.UpdateCurrentPanel(false);
            panelEnemies_.UpdateCurrentPanel(false);
            panelTurrets_.UpdateCurrentPanel(false);
            panelPowers_.UpdateCurrentPanel(false);
            panelCombos_.UpdateCurrentPanel(false);
            
            butCharacters_.Checked = false;
                butEnemies_.Checked = false;
                butTurrets_.Checked = false;
                butPowers_.Checked = false;
                butCombos_.Checked = false;
            
            if (currSelectedMultiPanel_ != null)
            {                
                currSelectedMultiPanel_.UpdateCurrentPanel(true);
            }
            
            if (button != null)
            {
                button.Checked = true;
            }
        }
        #region Private fields
        DisplayClip mainGrip_ = null;
        SlideButton butClose_ = null;
        
        PushButton butCharacters_ = null;
        PushButton butEnemies_ = null;
        PushButton butTurrets_ = null;
        PushButton butPowers_ = null;
        PushButton butCombos_ = null;
        
        PushButton butPrev_ = null;
        PushButton butNext_ = null;
        
        MultiPanel panelCharacters_ = null;
        MultiPanel panelEnemies_ = null;
        MultiPanel panelTurrets_ = null;
        MultiPanel panelPowers_ = null;
        MultiPanel panelCombos_ = null;
        
        /// <summary>
        /// Set by SetSelectedMultiPanel and read by OnClickPrev and OnClickNext.
        /// </summary>
        MultiPanel currSelectedMultiPanel_ = null;
        #endregion        
    }
}
