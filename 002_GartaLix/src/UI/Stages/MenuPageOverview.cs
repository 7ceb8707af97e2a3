/*
 * Builds and refreshes the main-menu overview page for the currently selected level: minimap,
 * enemy icons, score and challenge stars, per-player XP bars, equipment slots, and the navigation
 * and popup buttons. InitDisplayClips creates every clip once, in a fixed order, and captures the
 * active profile into playerProfile_. Most later methods return early while that field is null.
 * Show(true) then re-reads the current map definition and map info and mostly toggles Opacity on
 * the precreated clips instead of creating new ones. The left and right arrows move the profile's
 * map index, re-run Show and save. OnUpdate re-checks on every update whether Play may be pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Framework;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Challenges;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;
using GartaLix.UI.Components;

namespace GartaLix.UI.Stages
{
  public class MenuPageOverwiew: MenuPageCommon
  {
    /// <summary>
    /// Hidden "turret_active_slot_N" clips, created in InitItemsSlots and handed out in list order
    /// to turret slots by UpdateSlotsFromData.
    /// </summary>
    private List<DisplayClip> turretGrip_ = new List<DisplayClip>();
    /// <summary>
    /// Turret slot widgets, one per slot index below MenuPageEquipmentPopup.NUM_OF_TURRETS_SLOTS,
    /// in index order.
    /// </summary>
    private List<EquipSlotForOverview> slotsTurrets_ = new List<EquipSlotForOverview>();
    /// <summary>
    /// Trap counterpart of turretGrip_, filled with "trap_active_slot_N" clips.
    /// </summary>
    private List<DisplayClip> trapGrip_ = new List<DisplayClip>();
    private List<EquipSlotForOverview> slotsTraps_ = new List<EquipSlotForOverview>();

    /// <summary>
    /// Number of enemy icon positions and labels. SetEnemiesList places visible icons into these by
    /// index, so a map may show at most this many icon-backed enemies.
    /// </summary>
    private static int enemyIconSlotsCnt_ = 6;
    /// <summary>
    /// SetScoreData writes levelScoreLabels_ at indices 0 to 2 directly, so this count must stay at
    /// least 3.
    /// </summary>
    private static int scoreStarsCnt_ = 3;
    /// <summary>
    /// SetScoreData writes the challenge star lists at indices 0 to 2 directly, and SetTextData
    /// reads md.Challenges by these indices, so the count must fit both.
    /// </summary>
    private static int challengeStarsCnt_ = 3;

    private PushButton butPlay_;
    private PushButton butTurrets_;
    private PushButton butPowers_;
    private PushButton butTurretUpgrades_;
    private PushButton butPowerUpgrades_;
    private PushButton butEncyclopedia_;
    /// <summary>
    /// The four indicators are shown or hidden in UpdateIndicators: "new" ones from new rewards,
    /// "Sp" ones from skill points above zero.
    /// </summary>
    private PulsingIndicator indicatorPowersNew_;
    private PulsingIndicator indicatorPowersSp_;
    private PulsingIndicator indicatorTurretsNew_;
    private PulsingIndicator indicatorTurretsSp_;


    
    private PushButton butBack_;
    private PushButton butRight_;
    private PushButton butLeft_;

    private TextClip lblMapTitle_;
    /// <summary>
    /// Icon clip per character pattern name. SetEnemiesList assigns slots in the order this
    /// dictionary enumerates.
    /// </summary>
    private Dictionary<string, DisplayClip> enemyIcons_;
    /// <summary>
    /// Parent of every minimap icon. SetMinimapIcon moves it rather than the icons, so the selected
    /// icon lands at a fixed spot.
    /// </summary>
    private DisplayClip minimapGrip_;

    /// <summary>
    /// Keyed by "minimap_" + GfxLayerName, with the same string SetMinimapIcon builds for the
    /// lookup.
    /// </summary>
    private Dictionary<string, DisplayClip> minimapIcons_;
    /// <summary>
    /// Only the positions of these slot clips are used: SetEnemiesList copies them onto the visible
    /// enemy icons.
    /// </summary>
    private List<DisplayClip> enemyIconSlots_;
    private List<TextClip> enemyIconSlotsLabels_;

    private TextClip scoreSumLabel_;
    private List<TextClip> levelScoreLabels_;
    private List<DisplayClip> levelScoreStars_;
    private List<DisplayClip> levelScoreStarsEmpty_;

    private List<DisplayClip> challengeStars_;
    private List<DisplayClip> challengeStarsEmpty_;
    private List<TextClip> challengeStarsLabel_;

    private TextClip chromeXPLevel_;
    private TextClip chromeXPParams_;
    private PushOverBar chromeXPBar_;
    private TextClip cyeXPLevel_;
    private TextClip cyeXPParams_;
    private PushOverBar cyeXPBar_;

    private ChooseControllerToggleButton cyeControllerClip_;
    private ChooseControllerToggleButton chromeControllerClip_;

    private PlayerProfile playerProfile_;

    protected override string ImagePath { get { return GlobalConfig.UI_FILE_MAIN_MENU_OVERVIEW; } }
    public override string CameraStateName { get { return "camera_4"; } }
    /// <summary>
    /// Played after a successful left/right level change. Empty means no sound. InitDisplayClips
    /// sets it to "default_button_hover".
    /// </summary>
    private string soundIdHover_ = "";
    public string SoundIdHover
    {
      get { return soundIdHover_; }
      set { soundIdHover_ = value; }
    }
    
    /// <summary>
    /// Creates one hidden icon for each character pattern that is a PCharacter with IsUsingIcon
    /// set, plus enemyIconSlotsCnt_ hidden slot markers and labels. Patterns of other types, or
    /// without icons, never get an entry, so SetEnemiesList skips them. Two patterns with the same
    /// PatternName would make Dictionary.Add throw.
    /// </summary>
    internal void InitEnemyIcons(DisplayClip rootClip)
    {
      enemyIcons_ = new Dictionary<string, DisplayClip>();
      CharacterPatternsCollection cpDiz = GameModel.GetAllCharacterPatterns();

      foreach (CharacterPattern cd in cpDiz)
      {
        PCharacter c = cd as PCharacter;

        if (c == null || !c.IsUsingIcon)
          continue;
        var di = rootClip.CreateChild(c.PatternName, false);
        di.Opacity = 0f;//hide all enemy icons        
        enemyIcons_.Add(c.PatternName, di);
      }

      enemyIconSlots_ = new List<DisplayClip>();
      // Clip names are 1-based ("enemyIconSlot1"…), while list indices are 0-based, hence i - 1.
      for (int i = 1; i <= enemyIconSlotsCnt_; i++)
      {
        enemyIconSlots_.Add(rootClip.CreateChild("enemyIconSlot" + i, false));
        enemyIconSlots_[i - 1].Opacity = 0f;//hide all enemy icons        
      }

      enemyIconSlotsLabels_ = new List<TextClip>();
      for (int i = 1; i <= enemyIconSlotsCnt_; i++)
      {
        var lb = rootClip.CreateTextChild("enemyIconSlot" + i + "_label", MenuWrapper.GetFont(FontType.DescriptionTiny), false);
        lb.TextAlignment = Engine.Graphics.TextAlignment.Center;
        lb.Opacity = 0f;//hide all lables        
        enemyIconSlotsLabels_.Add(lb);
      }

    }
    /// <summary>
    /// Needs playerProfile_ to be assigned first. With a profile, locked levels get no minimap
    /// icon. Without one, every map gets an icon.
    /// </summary>
    internal void InitMinimapIcons(DisplayClip rootClip)
    {
      // Created with a null name, so it serves only as a movable container for the icons below.
      minimapGrip_ = rootClip.CreateChild(null, false);
      
      minimapIcons_ = new Dictionary<string, DisplayClip>();
      foreach (MapDefinition md in GameModel.ConfigRaw.GetAllMaps())
      {
        if(playerProfile_ != null)
        {
          // A locked map is absent from minimapIcons_, so SetMinimapIcon for it finds no match and
          // leaves every icon hidden.
          if(playerProfile_.IsLevelLocked(md.Index))
            continue;
        }

        
        string name = "minimap_" + md.GfxLayerName;
        var di = minimapGrip_.CreateChild(name, false);
        di.Opacity = 0f;//hide all minimap icons       
        minimapIcons_.Add(name, di);
      }
    }
    /// <summary>
    /// Creates the map title, the bottom hint, the summed-score label and one centred label per
    /// score star and per challenge star. Their texts are filled later by SetTextData and
    /// SetScoreData.
    /// </summary>
    internal void InitLabels(DisplayClip rootClip)
    {
      lblMapTitle_ = rootClip.CreateTextChild("title_label", MenuWrapper.GetFont(FontType.PageTitle), false);
      lblMapTitle_.TextColor = Engine.Imaging.Color3.White;
      
      InitBottomActionHint(RootClip,"info_label", "select_icon", "page_overview_select_info");

      scoreSumLabel_ = rootClip.CreateTextChild("score_sum_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);
      scoreSumLabel_.TextColor = Engine.Imaging.Color3.White;
      scoreSumLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;
      levelScoreLabels_ = new List<TextClip>();
      for (int i = 0; i < scoreStarsCnt_; i++)
      {
        // Names are 1-based ("level_score_1_label"…), matching the star clip names in
        // InitStaticClips.
        var lb = rootClip.CreateTextChild("level_score_" + (i + 1) + "_label", MenuWrapper.GetFont(FontType.DescriptionTiny), false);
        lb.TextColor = Engine.Imaging.Color3.White;
        lb.TextAlignment = Engine.Graphics.TextAlignment.Center;
        levelScoreLabels_.Add(lb);
      }

      challengeStarsLabel_ = new List<TextClip>();
      for (int i = 0; i < challengeStarsCnt_; i++)
      {
        var lb = rootClip.CreateTextChild("challenge_" + (i + 1) + "_label", MenuWrapper.GetFont(FontType.DescriptionTiny), false);
        lb.TextColor = Engine.Imaging.Color3.White;
        lb.TextAlignment = Engine.Graphics.TextAlignment.Center;
        challengeStarsLabel_.Add(lb);
      }
    }
    /// <summary>
    /// Creates the background and player icons plus paired filled/empty star clips. Each pair
    /// starts with only the empty star visible, and SetScoreData later keeps exactly one of each
    /// pair shown.
    /// </summary>
    internal void InitStaticClips(DisplayClip rootClip)
    {
      rootClip.CreateChild("background", false);

      rootClip.CreateChild("cy_icon", false);
      rootClip.CreateChild("chrome_icon", false);

      levelScoreStars_ = new List<DisplayClip>();
      levelScoreStarsEmpty_ = new List<DisplayClip>();
      for (int i = 1; i <= scoreStarsCnt_; i++)
      {
        levelScoreStars_.Add(rootClip.CreateChild("star_score_" + i, false));
        levelScoreStars_[i - 1].Opacity = 0f;
        levelScoreStarsEmpty_.Add(rootClip.CreateChild("star_score_" + i + "_empty", false));
        levelScoreStarsEmpty_[i - 1].Opacity = 1f;
      }

      challengeStars_ = new List<DisplayClip>();
      challengeStarsEmpty_ = new List<DisplayClip>();
      for (int i = 0; i < challengeStarsCnt_; i++)
      {
        DisplayClip csc = rootClip.CreateChild("star_challenge_" + (i + 1), false);
        csc.Opacity = 0f;
        challengeStars_.Add(csc);

        DisplayClip csee = rootClip.CreateChild("star_challenge_" + (i + 1) + "_empty", false);
        csee.Opacity = 1f;
        challengeStarsEmpty_.Add(csee);
      }
    }
    /// <summary>
    /// Creates the main buttons with their click actions. It routes input-manager handlers
    /// (controllers, action, back) to the same OnClick methods the buttons use, sets Play as the
    /// default focus and links focus between MainButtons.
    /// </summary>
    internal void InitButtons(DisplayClip rootClip)
    {

      //turrets/traps upgrade
      butPowers_ = InitMainButton(rootClip, "powers_button_label", "powers_button", "powers_button_hover", "page_overview_powers", true,
        (UiActionEventArgs e) => { MenuWrapper.ShowPopup(MainMenuPageId.EquipmentCye, MenuSoundAction.Enter); });
      // Both upgrade popups pass an extra 1.0f to ShowPopup, which the equipment popups do not.
      butPowerUpgrades_ = InitMainButton(rootClip, "power_upgrades_button_label", "power_upgrades_button", "power_upgrades_button_hover", "page_overview_power_upgrades", true,
        (UiActionEventArgs e) => { MenuWrapper.ShowPopup(MainMenuPageId.PowerUpgrades, MenuSoundAction.Enter, 1.0f); });
      butTurrets_ = InitMainButton(rootClip, "turrets_button_label", "turrets_button", "turrets_button_hover", "page_overview_turrets", true,
        (UiActionEventArgs e) => { MenuWrapper.ShowPopup(MainMenuPageId.EquipmentChrome, MenuSoundAction.Enter); });
      butTurretUpgrades_ = InitMainButton(rootClip, "turret_upgrades_button_label", "turret_upgrades_button", "turret_upgrades_button_hover", "page_overview_turret_upgrades", true,
        (UiActionEventArgs e) => { MenuWrapper.ShowPopup(MainMenuPageId.TurretUpgrades, MenuSoundAction.Enter, 1.0f); });
      //start game
      
      butPlay_ = InitMainButton(rootClip, "play_button_label", "play_button", "play_button_hover", "page_overview_play", true,
        (UiActionEventArgs e) => { OnClickStartGame(); });
      butPlay_.SetTextAlign(Engine.Graphics.TextAlignment.Left);


      butTurrets_.SetTextAlign(Engine.Graphics.TextAlignment.Left);
      butPowers_.SetTextAlign(Engine.Graphics.TextAlignment.Left);
      butPowerUpgrades_.SetTextAlign(Engine.Graphics.TextAlignment.Left);
      butTurretUpgrades_.SetTextAlign(Engine.Graphics.TextAlignment.Left);

      // Uses the InitMainButton overload with an extra null argument and the bottom-button fonts.
      // The action button on the input manager is bound to this button below.
      butEncyclopedia_ = InitMainButton(rootClip, "encyclopedia_label", "encyclopedia_button", "encyclopedia_button_hover",null,"page_overview_encyclopedia", false,
        (UiActionEventArgs e) => { MenuWrapper.ShowPopup(MainMenuPageId.Encyclopedia, MenuSoundAction.Enter); }, MenuWrapper.GetFont(FontType.BottomButtons), MenuWrapper.GetFont(FontType.BottomButtonsFocus));
      butEncyclopedia_.SetTextAlign(Engine.Graphics.TextAlignment.Center);

      InitControlsIcon(this, rootClip, "encyclopedia_icon");

      // Back leaves for the SelectLevel page. The input manager's back handler is pointed at the
      // same OnClick further down.
      butBack_ = InitBottomButton(RootClip, "back_label", "back_icon", "page_common_back", true, false,
        (UiActionEventArgs e) => { MenuWrapper.SetActivePage(MainMenuPageId.SelectLevel, MenuSoundAction.Leave); });
      butBack_.SetTextAlign(Engine.Graphics.TextAlignment.Center);
      // The arrow buttons pass null for the text key and are enabled or disabled per level in
      // RefreshButtons.
      butRight_ = InitMainButton(rootClip, "btn_right", "btn_right", "btn_right_hover", null, false,
       (UiActionEventArgs e) => { OnClickRight(); });

      butLeft_ = InitMainButton(rootClip, "btn_left", "btn_left", "btn_left_hover", null, false,
       (UiActionEventArgs e) => { OnClickLeft(); });


      //choose controllers for next mission
      chromeControllerClip_ = new ChooseControllerToggleButton(this, true);
      cyeControllerClip_ = new ChooseControllerToggleButton(this, false);
      rootClip.AddChild(chromeControllerClip_);
      rootClip.AddChild(cyeControllerClip_);
      InputMgr.HandlerClickedControllersCye = cyeControllerClip_.OnClick;
      InputMgr.HandlerClickedControllersChrome = chromeControllerClip_.OnClick;
      InputMgr.HandlerClickedActionButton = butEncyclopedia_.OnClick;

      // Indicators start with the default Opacity until UpdateIndicators runs in Show. Each gets a
      // different last argument (0, 0.3, 0.6, 0.9).
      indicatorPowersNew_ = new PulsingIndicator(this, "communicator_new_powers", 0);
      indicatorPowersSp_ = new PulsingIndicator(this, "communicator_sp_power_upgrades", 0.3f);
      indicatorTurretsNew_ = new PulsingIndicator(this, "communicator_new_turrets", 0.6f);
      indicatorTurretsSp_ = new PulsingIndicator(this, "communicator_sp_turret_upgrades", 0.9f);
      rootClip.AddChild(indicatorPowersNew_);
      rootClip.AddChild(indicatorPowersSp_);
      rootClip.AddChild(indicatorTurretsNew_);
      rootClip.AddChild(indicatorTurretsSp_);

      InputMgr.InitAdditionalHandlersForOverview();
      // Assigned after InitAdditionalHandlersForOverview, so this back handler is the one in place
      // once setup finishes.
      InputMgr.HandlerClickedBack = butBack_.OnClick;
      InputMgr.SetDefaultInteractiveItem(butPlay_);
      MenuPageCommon.InitializeFocusLinks(MainButtons, true);

   }


    /// <summary>
    /// Creates the two XP bars and their level and progress labels. The values are written only in
    /// OnCreationCompleted.
    /// </summary>
    private void InitXPInfo(DisplayClip rootClip)
    {

      chromeXPBar_ = new PushOverBar(this);
      chromeXPBar_.InitBar("chrome_xp_bar_inactive", "chrome_xp_bar_active", "chrome_xp_bar_hover", null);
      rootClip.AddChild(chromeXPBar_);

      cyeXPBar_ = new PushOverBar(this);
      cyeXPBar_.InitBar("cye_xp_bar_inactive", "cye_xp_bar_active", "cye_xp_bar_hover", null);
      rootClip.AddChild(cyeXPBar_);


      chromeXPLevel_ = rootClip.CreateTextChild("chrome_level_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);
      chromeXPParams_ = rootClip.CreateTextChild("chrome_xp_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);

      cyeXPLevel_ = rootClip.CreateTextChild("cye_level_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);
      cyeXPParams_ = rootClip.CreateTextChild("cye_xp_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);

      chromeXPLevel_.TextAlignment = Engine.Graphics.TextAlignment.Center;
      chromeXPParams_.TextAlignment = Engine.Graphics.TextAlignment.Left;

      cyeXPLevel_.TextAlignment = Engine.Graphics.TextAlignment.Center;
      cyeXPParams_.TextAlignment = Engine.Graphics.TextAlignment.Left;
    }


    /// <summary>
    /// Runs the setup steps in a dependent order. The profile is captured first because
    /// InitMinimapIcons and InitItemsSlots read it. If there is no session or active profile,
    /// playerProfile_ stays null, item slots are skipped and every minimap is created.
    /// </summary>
    protected override void InitDisplayClips(DisplayClip rootClip)
    {
      base.InitDisplayClips(rootClip);

      if (AppSession.Instance != null && AppSession.Instance.ActiveProfile != null)
      {
        playerProfile_ = AppSession.Instance.ActiveProfile;
      }
      
      InitButtons(rootClip);
      InitStaticClips(rootClip);//just static clips
      InitMinimapIcons(rootClip);
      InitEnemyIcons(rootClip);//on/off according to the selected level
      InitLabels(rootClip);
      InitXPInfo(rootClip);
      // Turret slots first, then trap slots. Each call fills its own lists, so the order only
      // affects child order under RootClip.
      InitItemsSlots(true);
      InitItemsSlots(false);

      Helpers.InitEarlyAccessStamps(rootClip);
      SoundIdHover = "default_button_hover";
    }
    /// <summary>
    /// Registers the left/right input handlers, then fills the XP labels and bars once per player.
    /// Progress within a level is (points − exp of current level) / (exp of next level − exp of
    /// current level). Example: levels worth 100 and 250 with 160 points give 60 / 150, shown as
    /// "60", "150" and bar 0.4. At or above MaxExperienceLevel the bar is full and the
    /// "maximum_level" text replaces the numbers.
    /// </summary>
    protected override void OnCreationCompleted()
    {
      base.OnCreationCompleted();
      InputMgr.HandlerClickedLeft = new UiActionEventHandler(e => OnClickLeft());
      InputMgr.HandlerClickedRight = new UiActionEventHandler(e => OnClickRight());

      // Handlers are registered before this check, so the arrows still respond without a profile.
      // OnClickLeft and OnClickRight then do nothing.
      if (playerProfile_ == null)
        return;
      int lvlbase_chrome = ExperienceSystemManager.CalculateExpFromLevel(playerProfile_.ChromeExpLevel);
      int expInLvl_chrome = (playerProfile_.ChromeExpPoints - lvlbase_chrome);
      int lvlNext_chrome = ExperienceSystemManager.CalculateExpFromLevel(playerProfile_.ChromeExpLevel + 1);
      int expNextLvl_chrome = lvlNext_chrome - lvlbase_chrome;
      float progress_chrome = expInLvl_chrome / (float)expNextLvl_chrome;

      int lvlbase_cye = ExperienceSystemManager.CalculateExpFromLevel(playerProfile_.CyeExpLevel);
      int expInLvl_cye = (playerProfile_.CyeExpPoints - lvlbase_cye);
      int lvlNext_cye = ExperienceSystemManager.CalculateExpFromLevel(playerProfile_.CyeExpLevel + 1);
      int expNextLvl_cye = lvlNext_cye - lvlbase_cye;
      float progress_cye = expInLvl_cye / (float)expNextLvl_cye;

      chromeXPLevel_.Text = Helpers.GetStringtableText("page_overview_players_level", playerProfile_.ChromeExpLevel.ToString());
      if (playerProfile_.ChromeExpLevel >= GameModel.ConfigRaw.GetExperienceSystemSettings().MaxExperienceLevel)
      {
        chromeXPParams_.Text = Helpers.GetStringtableText("maximum_level");
        chromeXPBar_.SetValue(1.0f);
      } else
      {
        chromeXPParams_.Text = Helpers.GetStringtableText("val_over_val", expInLvl_chrome.ToString(), expNextLvl_chrome.ToString());
        chromeXPBar_.SetValue(progress_chrome);
      }
      
      cyeXPLevel_.Text = Helpers.GetStringtableText("page_overview_players_level", playerProfile_.CyeExpLevel.ToString());

      if (playerProfile_.CyeExpLevel >= GameModel.ConfigRaw.GetExperienceSystemSettings().MaxExperienceLevel)
      {
        cyeXPParams_.Text = Helpers.GetStringtableText("maximum_level");
        cyeXPBar_.SetValue(1.0f);
      } else
      {
        cyeXPParams_.Text = Helpers.GetStringtableText("val_over_val", expInLvl_cye.ToString(), expNextLvl_cye.ToString());
        cyeXPBar_.SetValue(progress_cye);
      }

      


    }

    /// <summary>
    /// Builds slots for traps or turrets. First come GlobalConfig.NUM_OF_EQUIP_SLOTS hidden grip
    /// clips. Then one EquipSlotForOverview per slot index, locked when no power definition exists
    /// for that index or when the definition reports locked for the profile's CountUnlockedLevels
    /// value. Ends by matching grips to slots.
    /// </summary>
    private void InitItemsSlots(bool isTrap)
    {
      if (playerProfile_ == null)
        return;

      var le = playerProfile_.LevelEquip;
      var countLockedLevels = playerProfile_.CountUnlockedLevels();

      // The widget count comes from the equipment popup's slot totals, while the grip count comes
      // from GlobalConfig. The two need not be equal, and UpdateSlotsFromData handles a shortfall
      // of grips.
      int maxSlots = isTrap ? MenuPageEquipmentPopup.NUM_OF_TRAPS_SLOTS : MenuPageEquipmentPopup.NUM_OF_TURRETS_SLOTS;          
      List<EquipSlotForOverview> slots = isTrap ? slotsTraps_ : slotsTurrets_;
      List<DisplayClip> dcs = isTrap ? trapGrip_ : turretGrip_;
      int mini_slots_num = GlobalConfig.NUM_OF_EQUIP_SLOTS;
      string name = isTrap ? "trap_" : "turret_";

      for (int i = 0; i < mini_slots_num; i++)
      {
        var dc = RootClip.CreateChild(name + "active_slot_" + (i + 1), false);
        dc.Opacity = 0f;
        dcs.Add(dc);
      }

      //init slots
      for (int i = 0; i < maxSlots; i++)
      {
        var pd = MenuPageEquipmentPopup.GetPowerDefBySlotIndex(isTrap, i);
        bool locked = false;
        if (pd != null)
        {
          locked = pd.IsLocked(countLockedLevels);
        } else
        {
          locked = true;
        }
        var slot = new EquipSlotForOverview(this, i, isTrap, locked, pd);
        RootClip.AddChild(slot);
        slots.Add(slot);
      }

      UpdateSlotsFromData(slots, dcs);
    }

    /// <summary>
    /// Hiding only calls the base. Showing refreshes slots and enemies first. If there is no
    /// current map definition, it stops there, leaving minimap, texts, scores, arrows, controller
    /// graphics and indicators as they were.
    /// </summary>
    public override void Show(bool show, bool asPopup)
    {
      base.Show(show, asPopup);
      if (!show)
        return;

      UpdateSlotsFromData(slotsTraps_, trapGrip_);
      UpdateSlotsFromData(slotsTurrets_, turretGrip_);
      SetEnemiesList();
      
      MapDefinition m = Helpers.GetCurrentMapDefinition();
      if (m == null)
        return;

      SetMinimapIcon(m);
      SetTextData(m);
      SetScoreData();
      RefreshButtons();
      cyeControllerClip_.RefreshGfx();
      chromeControllerClip_.RefreshGfx();

      UpdateIndicators();
    }
    
    /// <summary>
    /// Reads AppSession.Instance.ActiveProfile directly rather than playerProfile_.
    /// HasAnyNewReward(true) drives the powers indicator and HasAnyNewReward(false) the turrets
    /// one.
    /// </summary>
    private void UpdateIndicators()
    {
      bool showPowersNew = AppSession.Instance.ActiveProfile.HasAnyNewReward(true);
      bool showTurretsNew = AppSession.Instance.ActiveProfile.HasAnyNewReward(false);

      indicatorPowersNew_.Opacity = showPowersNew ? 1f: 0f;
      indicatorTurretsNew_.Opacity = showTurretsNew ? 1f : 0f;

      indicatorPowersSp_.Opacity = AppSession.Instance.ActiveProfile.CyeSkillPoints > 0 ? 1f : 0f;
      indicatorTurretsSp_.Opacity = AppSession.Instance.ActiveProfile.ChromeSkillPoints > 0 ? 1f : 0f;
    }


    /// <summary>
    /// Walks the slots in order and offers each the next unused grip, or null once grips run out. A
    /// grip is consumed only when UpdateFromData returns true. Example: 4 slots, 3 grips, where
    /// slot 1 returns false. Slot 0 takes grip 0, slot 1 is offered grip 1 without using it, slot 2
    /// takes grip 1 and slot 3 takes grip 2.
    /// </summary>
    public void UpdateSlotsFromData(List<EquipSlotForOverview> slotslist, List<DisplayClip> slotsGrips)
    {
      int grip_maxidx = slotsGrips.Count;
      int grip_idx = 0;
      foreach (var slot in slotslist)
      {
        DisplayClip g = null;
        if (grip_idx < grip_maxidx)
          g = slotsGrips[grip_idx];
        bool usedGrip = slot.UpdateFromData(g);
        if (usedGrip)
          grip_idx++;
      }
    }
    /// <summary>
    /// Shows the icons for the current map's enemies and lays them out. First every icon and label
    /// is hidden. Then each enemy name with a known icon is shown. Finally the visible icons are
    /// moved onto consecutive slot positions, each with a label from "encyclopedia_name_" + pattern
    /// name.
    /// </summary>
    internal void SetEnemiesList()
    {
      MapDefinition m = Helpers.GetCurrentMapDefinition();
      if (m == null)
        return;

      PatternNamesCollection enemylist = m.EnemyNames;
      foreach (var i in enemyIcons_)
      {
        i.Value.Opacity = 0f;
      }

      // Names without an icon entry are skipped. A name listed twice only sets Opacity to 1 again,
      // so it still takes one slot.
      foreach (var name in enemylist)
      {
        if (enemyIcons_.ContainsKey(name.Name))
        {
          enemyIcons_[name.Name].Opacity = 1f;
        }
      }
      foreach (var el in enemyIconSlotsLabels_)
      {
        el.Opacity = 0f;
      }
      int idx = 0;
      foreach (var i in enemyIcons_)
      {
        // Opacity set in the loop above serves as the "on this map" flag, which works because only
        // the exact values 0 and 1 are written there.
        if (i.Value.Opacity == 1f)
        {
          i.Value.PosX = enemyIconSlots_[idx].PosX;
          i.Value.PosY = enemyIconSlots_[idx].PosY;
          enemyIconSlotsLabels_[idx].Opacity = 1f;
          enemyIconSlotsLabels_[idx].Text = Helpers.GetStringtableText("encyclopedia_name_" + i.Key);
          idx++;
        }
      }
    }
    /// <summary>
    /// Shows only the icon whose key matches the map's layer name and shifts the grip so that grip
    /// offset plus icon offset equals (0, −0.2 × REFERENCE_SCREEN_SIZE_Y). Example: an icon at
    /// (300, 100) with a reference height of 1080 puts the grip at (−300, −316).
    /// </summary>
    internal void SetMinimapIcon(MapDefinition md)
    {
      if (md == null)
        return;

      if (minimapIcons_ == null)
        return;

      string name = "minimap_" + md.GfxLayerName;
      foreach (var i in minimapIcons_)
      {
        if (i.Key.Equals(name))
        {
          i.Value.Opacity = 1f;

          minimapGrip_.PosX = -i.Value.PosX;
          minimapGrip_.PosY = -GlobalConfig.REFERENCE_SCREEN_SIZE_Y * 0.2f - i.Value.PosY;

        } else
        {
          i.Value.Opacity = 0f;
        }
        
      }
    }
    /// <summary>
    /// Sets the map title from the 0-based index as a 1-based number, so Index 0 shows "1".
    /// Challenge labels are cleared first. With the wrong challenge count they stay blank and a
    /// warning goes to the console.
    /// </summary>
    internal void SetTextData(MapDefinition md)
    {
      if (playerProfile_ == null)
        return;

      lblMapTitle_.Text = Helpers.GetStringtableText("page_overview_map_name", (md.Index+1).ToString());

      for (int i = 0; i < challengeStarsCnt_; i++)
      {
        challengeStarsLabel_[i].Text = "";
      }

      if (md.Challenges.Count == GlobalConfig.PROPER_CHALLENGES_CNT)
      {

        for (int i = 0; i < challengeStarsCnt_; i++)
        {
          // The description array picks the stringtable overload: none or empty passes no
          // arguments, and one or two entries are passed through. A longer array leaves that label
          // blank.
          var descr = md.Challenges[i].AuxilliaryDescription();

          if (descr == null || descr.Length == 0)
          {
            challengeStarsLabel_[i].Text = Helpers.GetStringtableText("challenge_" + md.Challenges[i].Name);
          } else if(descr != null && descr.Length==1)
          {
            challengeStarsLabel_[i].Text = Helpers.GetStringtableText("challenge_" + md.Challenges[i].Name, descr[0]);
          }else if(descr != null && descr.Length==2)
          {
            challengeStarsLabel_[i].Text = Helpers.GetStringtableText("challenge_" + md.Challenges[i].Name, descr[0], descr[1]);
          }          
        }
      } else
      {
        Console.WriteLine("WARNING: Wrong challenges number: " + md.Challenges.Count + "\t , should be: "+GlobalConfig.PROPER_CHALLENGES_CNT);
      }
    }
    /// <summary>
    /// Total stars over every map in the profile: score stars plus one per completed challenge.
    /// Example: 2 score stars with challenges 1 and 3 done gives 4. Without a profile, 0.
    /// </summary>
    internal int GetAllStars()
    {
      int ret = 0;
      if (playerProfile_ == null)
        return ret;

      foreach (var mi in playerProfile_.MapInfos)
      {
        ret += mi.ScoreStars;
        if (mi.Challenge1Completed)
          ret++;
        if (mi.Challenge2Completed)
          ret++;
        if (mi.Challenge3Completed)
          ret++;        
      }
      return ret;
    }
    /// <summary>
    /// Fills score texts and stars for the current map and returns early without map info or
    /// definition. The score shown is the sum of both players' scores. The first threshold label
    /// uses the finish text when ScoreStarLevel1 is 0 or less.
    /// </summary>
    internal void SetScoreData()
    {
      MapInfo mi = Helpers.GetCurrentMapInfo();
      if (mi == null)
        return;

      MapDefinition md = Helpers.GetCurrentMapDefinition();
      if (md == null)
        return;            

      scoreSumLabel_.Text = Helpers.GetStringtableText("page_overview_score_info", (mi.Player1Score + mi.Player2Score).ToString());
      levelScoreLabels_[0].Text = (md.ScoreStarLevel1 > 0) ? Helpers.GetStringtableText("page_overview_score_level_info", md.ScoreStarLevel1.ToString()) : Helpers.GetStringtableText("page_overview_finish_level_info");
      levelScoreLabels_[1].Text = Helpers.GetStringtableText("page_overview_score_level_info", md.ScoreStarLevel2.ToString());
      levelScoreLabels_[2].Text = Helpers.GetStringtableText("page_overview_score_level_info", md.ScoreStarLevel3.ToString());


      // Fills star i when i < ScoreStars. Example: 2 stars fill indices 0 and 1 and leave 2 empty.
      // Any value of 3 or more fills all three.
      for (int i = 0; i < scoreStarsCnt_; i++)
      {
        if (i < mi.ScoreStars)
        {
          levelScoreStars_[i].Opacity = 1f;
          levelScoreStarsEmpty_[i].Opacity = 0f;
        } else
        {
          levelScoreStars_[i].Opacity = 0f;
          levelScoreStarsEmpty_[i].Opacity = 1f;
        }
      }

      //challenge
      challengeStars_[0].Opacity = mi.Challenge1Completed ? 1f : 0f;
      challengeStarsEmpty_[0].Opacity = mi.Challenge1Completed ? 0f : 1f;
      challengeStars_[1].Opacity = mi.Challenge2Completed ? 1f : 0f;
      challengeStarsEmpty_[1].Opacity = mi.Challenge2Completed ? 0f : 1f;
      challengeStars_[2].Opacity = mi.Challenge3Completed ? 1f : 0f;
      challengeStarsEmpty_[2].Opacity = mi.Challenge3Completed ? 0f : 1f;
    }
    /// <summary>
    /// Moves to the previous level only if the profile allows it. The page is redrawn with Show
    /// before the profile is saved, and the hover sound plays afterwards.
    /// </summary>
    private void OnClickLeft()
    {
      if (playerProfile_ == null)
        return;

      if (!playerProfile_.IsPreviousLevelAvailable())
        return;

      playerProfile_.DecreaseMapIndex();
      Show(true, false);
      playerProfile_.SaveData();
      if (!string.IsNullOrEmpty(soundIdHover_))
        PlaySound(soundIdHover_);
    }
    /// <summary>
    /// Mirror of OnClickLeft for the next level.
    /// </summary>
    private void OnClickRight()
    {
      if (playerProfile_ == null)
        return;
      
      if (!playerProfile_.IsNextLevelAvailable())
        return;

      playerProfile_.IncreaseMapIndex();
      Show(true, false);
      playerProfile_.SaveData();
      
      if(!string.IsNullOrEmpty(soundIdHover_))
        PlaySound(soundIdHover_);
    }
    /// <summary>
    /// Enables each arrow only when the profile reports a level in that direction.
    /// </summary>
    private void RefreshButtons()
    {
      if (playerProfile_ == null)
        return;

      butLeft_.SetEnable(playerProfile_.IsPreviousLevelAvailable());
      butRight_.SetEnable(playerProfile_.IsNextLevelAvailable());
    }

    /// <summary>
    /// Requests the delayed game start, then sets InputEnabled to false.
    /// </summary>
    private void OnClickStartGame()
    {
      MenuWrapper.OnStartGameDelayed();      
      InputEnabled = false;
    }

    /// <summary>
    /// On every update, Play is enabled only while the two players' controller types differ. This
    /// overrides any enable state set elsewhere on the next update.
    /// </summary>
    public override void OnUpdate(UpdateEventArgs e)
    {
      base.OnUpdate(e);
      if (AppSession.Instance.ActiveProfile.LevelEquip.CyeControllerType == AppSession.Instance.ActiveProfile.LevelEquip.ChromeControllerType)
      {
        //denied
        butPlay_.SetEnable(false);
      } else
      {
        //ok
        butPlay_.SetEnable(true);
      }
    }
    /// <summary>
    /// Redraws both controller toggles, the same step Show performs.
    /// </summary>
    internal void RefreshControllersGfx()
    {
      cyeControllerClip_.RefreshGfx();
      chromeControllerClip_.RefreshGfx();
    }
  }
}
