/*
 * Builds and drives one player's heads-up display under a caller-supplied grip clip: boost,
 * hit-point and experience bars, a stack of face clips, score and level labels, three message
 * panels, and two markers attached to the stage root. Whether the player is the level manager's
 * Player2 picks the "chrome" layer names, sets the bars to FromRight and right-aligns the labels;
 * otherwise the "cy"/"cye" layers and centred labels are used. The constructor only stores
 * references. OnCreationCompleted and Update both use clips that InitClips creates, so InitClips
 * must run first. Update takes a time step, refreshes every element from the player's state, and
 * counts down the level-up display that SetLevelUp starts.
 */
#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Engine.Graphics;
using Engine.Imaging;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;
#endregion

namespace GartaLix.ObjectSystem.UI.Components
{
	/// <summary>
	/// This is the 'system' GFX set handler for platyer hud clips
	/// </summary>
	public class PlayerHudSet : DisplayClip
	{
		#region public fields
		#endregion

		#region private fields

		/// <summary>
		/// Player whose boost, life points, damage, score and death state feed every element; it is
		/// also compared with the level manager's Player2 to pick the layout variant.
		/// </summary>
		private NPCController player_;
		private LevelManager levelMgr_;

		/// <summary>
		/// Parent for the bars, face grip, messages and labels; the hack and level-up markers go to
		/// the stage root instead.
		/// </summary>
		private DisplayClip mainGrip_;

		/// <summary>
		/// True for Player2. It selects "_chrome" layer names, FromRight bars and UpRight label
		/// alignment; otherwise "cy"/"cye" layers and centred labels are used.
		/// </summary>
		private bool isChrome_;

		private PushOverBar boostBar_;
		private PushOverBar healthBar_;
		private PushOverBar xpBar_;
		private DisplayClip levelUpIcon_;

		private HackMarker hackMarker_;

		/// <summary>
		/// Filled by InitFaces in the order neutral, damaged, death; UpdateFaceState makes at most
		/// one of them visible and uses these indices.
		/// </summary>
		private List<DisplayClip> faces_;
		private DisplayClip faceGrip_;
		/// <summary>
		/// Last DamageAbsorbed value seen; any change starts the face jitter.
		/// </summary>
		private float damage_;

		private TextClip scoreLabel_;
		private TextClip levelLabel_;

		/// <summary>
		/// Level-up countdown, decreased by Update's timeStep. While it is &gt;= 0 the XP bar shows
		/// full in PowerUp state and the level-up icon is visible. It starts at 0, which counts as
		/// active, so the first Update with a positive step drops it below zero and runs the reset
		/// branch once.
		/// </summary>
		private float levelUpInfoCnt_;
		/// <summary>
		/// Loaded into levelUpInfoCnt_ by SetLevelUp. With a timeStep of 0.5, the 10th Update
		/// leaves 0.0, which is still active, and the 11th reaches -0.5 and resets.
		/// </summary>
		private static readonly float LEVELUP_MESSAGE_TIME = 5.0f;
		private BindableMarker lvlUpMarker_;
		/// <summary>
		/// Face overlay raised by SetLevelUp and cleared when the countdown ends; it is not in
		/// faces_, so UpdateFaceState never hides it.
		/// </summary>
		private DisplayClip levelUpFace_;

		private HudMessage msgSavePartner_;
		private HudMessage msgHackReactor_;
		private HudMessage msgUnderAttack_;

		#endregion

		#region public properties

		public NPCController Player { get { return player_; } }

		public HudMessage MsgSave { get { return msgSavePartner_; } }
		public HudMessage MsgHack { get { return msgHackReactor_; } }
		public HudMessage MsgUnderAttack { get { return msgUnderAttack_; } }


		#endregion

		#region constructor / destructor

		/// <summary>
		/// No clips exist after this; InitClips creates them.
		/// </summary>
		public PlayerHudSet(DisplayStage stage, DisplayClip mainGrip, NPCController player, LevelManager levelMgr)
			:base(stage)
		{
			// Init data members
			this.player_ = player;
			this.levelMgr_ = levelMgr;
			this.mainGrip_ = mainGrip;

			// Reference comparison against the level manager's second player; it fixes the layout
			// variant for the lifetime of this HUD.
			isChrome_ = (player_ == levelMgr_.Player2);
		}

		#endregion

		#region private functions

		#region subclip factories

		private void InitBoostBar()
		{
			boostBar_ = new PushOverBar(Stage);
			boostBar_.FromRight = isChrome_;
			mainGrip_.AddChild(boostBar_);

			// First is the normal fill layer and Second the death fill; the Update methods switch
			// to Second while the player IsDead.
			Dictionary<PushOverBar.ActiveFullClip, string> fullLayers = new Dictionary<PushOverBar.ActiveFullClip, string>();
			fullLayers.Add(PushOverBar.ActiveFullClip.First, (isChrome_ ? "full_boost_bar_chrome" : "full_boost_bar_cy"));
			fullLayers.Add(PushOverBar.ActiveFullClip.Second, (isChrome_ ? "death_boost_bar_chrome" : "death_boost_bar_cy"));

			if (isChrome_)
			{
				// Argument order is background, empty layer, full-layer map, hover layer; the
				// hit-point and XP bars use the same pattern.
				boostBar_.InitBar(
					"background_boost_bar_chrome",
					"empty_boost_bar_chrome",
					fullLayers,
					"full_boost_bar_chrome_hover");
			}
			else
			{
				boostBar_.InitBar(
					"background_boost_bar_cy",
					"empty_boost_bar_cy",
					fullLayers,
					"full_boost_bar_cy_hover");
			}
		}

		private void InitHpBar()
		{
			healthBar_ = new PushOverBar(Stage);
			healthBar_.FromRight = isChrome_;
			mainGrip_.AddChild(healthBar_);

			Dictionary<PushOverBar.ActiveFullClip, string> fullLayers = new Dictionary<PushOverBar.ActiveFullClip, string>();
			fullLayers.Add(PushOverBar.ActiveFullClip.First, (isChrome_ ? "full_hitpoint_bar_chrome" : "full_hitpoint_bar_cy"));
			fullLayers.Add(PushOverBar.ActiveFullClip.Second, (isChrome_ ? "death_hitpoint_bar_chrome" : "death_hitpoint_bar_cy"));

			if (isChrome_)
			{
				healthBar_.InitBar(
					"background_hitpoint_bar_chrome",
					"empty_hitpoint_bar_chrome",
					fullLayers,
					"full_hitpoint_bar_chrome_hover");
			}
			else
			{
				healthBar_.InitBar(
					"background_hitpoint_bar_cy",
					"empty_hitpoint_bar_cy",
					fullLayers,
					"full_hitpoint_bar_cy_hover");
			}
		}

		private void InitXPBar()
		{
			xpBar_ = new PushOverBar(Stage);
			xpBar_.FromRight = isChrome_;
			mainGrip_.AddChild(xpBar_);

			Dictionary<PushOverBar.ActiveFullClip, string> fullLayers = new Dictionary<PushOverBar.ActiveFullClip, string>();
			fullLayers.Add(PushOverBar.ActiveFullClip.First, (isChrome_ ? "full_xp_bar_chrome" : "full_xp_bar_cy"));
			fullLayers.Add(PushOverBar.ActiveFullClip.Second, (isChrome_ ? "death_xp_bar_chrome" : "death_xp_bar_cy"));

			if (isChrome_)
			{
				xpBar_.InitBar(
					"background_xp_bar_chrome",
					"empty_xp_bar_chrome",
					fullLayers,
					"full_xp_bar_chrome_hover");
			}
			else
			{
				xpBar_.InitBar(
					"background_xp_bar_cy",
					"empty_xp_bar_cy",
					fullLayers,
					"full_xp_bar_cy_hover");
			}

			// Create level up icon
			levelUpIcon_ = xpBar_.CreateChild(
				(isChrome_ ? "level_up_chrome" : "level_up_cye"), false);
		}

		/// <summary>
		/// The unnamed grip groups all face clips, so the spring on its Y position moves the whole
		/// face stack together.
		/// </summary>
		private void InitFaces()
		{
			// Create faces
			faceGrip_ = mainGrip_.CreateChild(null, false);
			faces_ = new List<DisplayClip>();
			faces_.Add(faceGrip_.CreateChild(
				(isChrome_ ? "chrome_icon" : "cy_icon"), false));
			faces_.Add(faceGrip_.CreateChild(
				(isChrome_ ? "chrome_icon_damage" : "cy_icon_damage"), false));
			faces_.Add(faceGrip_.CreateChild(
				(isChrome_ ? "chrome_icon_death" : "cy_icon_death"), false));

			// Level up face variant will mask all other faces
			levelUpFace_ = faceGrip_.CreateChild(
				(isChrome_ ? "chrome_icon_level_up" : "cy_icon_level_up"), false);
		}

		private void InitHackMarker(RenderableFont hackMarkerFont)
		{
			// The hack marker is added to the stage root, not to mainGrip_, so it is placed
			// independently of this HUD's grip.
			hackMarker_ = new HackMarker(Stage, levelMgr_, hackMarkerFont, player_);
			Stage.RootClip.AddChild(hackMarker_);
		}

		private void InitLevelUpMarker(RenderableFont hackMarkerFont)
		{
			// Uses the world camera so the marker can follow a world target; SetLevelUp and Update
			// bind and unbind that target.
			lvlUpMarker_ = new BindableMarker(Stage, levelMgr_.GameWorld.Camera, hackMarkerFont);
			lvlUpMarker_.SetText(Helpers.GetStringtableText("msg_level_up"));
			Stage.RootClip.AddChild(lvlUpMarker_);
		}

		/// <summary>
		/// Each message gets a background and a label layer chosen by variant. The save and hack
		/// messages get stringtable text here; the under-attack one gets none.
		/// </summary>
		private void InitMessages(RenderableFont largeMessageFont)
		{
			// Create messages

			msgSavePartner_ = new HudMessage(Stage);
			msgSavePartner_.InitializeMessage(
				(isChrome_ ? "communicator_save_background_chrome" : "communicator_save_background"),
				(isChrome_ ? "communicator_save_label_chrome" : "communicator_save_label"), largeMessageFont);
			msgSavePartner_.Label.Text = Helpers.GetStringtableText("msg_save_partner");
			mainGrip_.AddChild(msgSavePartner_);

			msgHackReactor_ = new HudMessage(Stage);
			msgHackReactor_.InitializeMessage(
				(isChrome_ ? "communicator_hack_background_chrome" : "communicator_hack_background"),
				(isChrome_ ? "communicator_hack_label_chrome" : "communicator_hack_label"), largeMessageFont);
			msgHackReactor_.Label.Text = Helpers.GetStringtableText("msg_hack_generator");
			mainGrip_.AddChild(msgHackReactor_);

			msgUnderAttack_ = new HudMessage(Stage);
			msgUnderAttack_.InitializeMessage(
				(isChrome_ ? "communicator_reactor_under_attack_chrome" : "communicator_reactor_under_attack_cye"),
				"communicator_label", largeMessageFont);	// Same for both
			mainGrip_.AddChild(msgUnderAttack_);
		}

		#endregion

		/// <summary>
		/// Called by external to create the system items
		/// </summary>
		public void InitClips(RenderableFont hackMarkerFont, RenderableFont numbersFont, RenderableFont smallNumbersFont, RenderableFont largeMessageFont)
		{
			// Create boost bar
			InitBoostBar();

			// Create hp bar
			InitHpBar();

			// Create xp bar
			InitXPBar();

			// Create faces
			InitFaces();

			// Create link marker (self-adding)
			InitHackMarker(hackMarkerFont);

			// Level-Up icon (self-adding)
			InitLevelUpMarker(hackMarkerFont);


			// Create messages
			InitMessages(largeMessageFont);

			// Create score text
			scoreLabel_ = mainGrip_.CreateTextChild(
				(isChrome_ ? "chrome_gamepoints_label" : "cye_gamepoints_label"),
				numbersFont, false);

			// Create level text
			levelLabel_ = mainGrip_.CreateTextChild(
				(isChrome_ ? "chrome_level_label" : "cye_level_label"),
				smallNumbersFont, false);

			// Chrome labels are right-aligned, matching the chrome bars being set to FromRight.
			if (isChrome_)
			{
				scoreLabel_.TextAlignment = TextAlignment.UpRight;
				levelLabel_.TextAlignment = TextAlignment.UpRight;
			}
			else
			{
				scoreLabel_.TextAlignment = TextAlignment.Center;
				levelLabel_.TextAlignment = TextAlignment.Center;
			}
		}

		#region protected functions

		/// <summary>
		/// Depends on InitClips having created boostBar_, faceGrip_, levelUpIcon_ and levelUpFace_.
		/// </summary>
		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();

			// Init boost hint
			boostBar_.Opacity = (player_.CanUseBoost ? 1 : 0);

			// Init face position dynamic
			faceGrip_.DynaPosY.InitializeSpring(10.0f, 300.0f, 1.0f, true);

			// LevelUp icon effect
			levelUpIcon_.DynaOpacity.InitializeLinear(3.0f, false);

			// LevelUp face effect
			levelUpFace_.DynaOpacity.InitializeLinear(3.0f, false);
			// The level-up face starts hidden, with its dynamic reset, until SetLevelUp sets it to
			// 1.
			levelUpFace_.Opacity = 0;
			levelUpFace_.DynaOpacity.Reset();
		}

		/// <summary>
		/// While boost is active, the bar shows remaining boost time in PowerUp colour. Otherwise
		/// it shows stored points as a fraction of the maximum, in PowerUp only when enough points
		/// remain to use it and the player is not dying or dead.
		/// </summary>
		private void UpdateBoostBar()
		{
			// Update hint opacity
			boostBar_.Opacity = (player_.CanUseBoost ? 1 : 0);

			// Update visual value
			if (player_.IsBoostActive())
			{
				boostBar_.State = PushOverBar.BarState.PowerUp /* Nitro yellow */;
				boostBar_.SetValue(player_.GetBoostTime01());
			}
			else
			{
				// Optional blinking effect is override by barState
				boostBar_.State = (player_.BoostPoints<GlobalConfig.BOOST_POINTS_MIN_TO_USE
					|| player_.IsDyingOrDead?
					PushOverBar.BarState.Normal : PushOverBar.BarState.PowerUp);	// "Nitro" hint class

				// Multiplying by 1.0f forces floating-point division. For example, 30 points with
				// a maximum of 100 gives 0.3.
				float ratioBoostToUse = (player_.BoostPoints*1.0f / (GlobalConfig.BOOST_POINTS_MAX*1.0f));
				boostBar_.SetValue(ratioBoostToUse);
			}

			// Select if bar should be flushed by inactive layer
			boostBar_.SetActiveFullClipLayer(
				player_.IsDead?
				PushOverBar.ActiveFullClip.Second
				: PushOverBar.ActiveFullClip.First);
		}

		/// <summary>
		/// Critical blinking applies only while alive and strictly below the threshold. At exactly
		/// the threshold the bar is Normal, while UpdateFaceState already shows the damaged face.
		/// </summary>
		private void UpdateHpBar()
		{
			// Update visual value
			healthBar_.SetValue(player_.LifePoints.Value01);

			// Update optional blinking effect
			if (player_.LifePoints.Value01<GlobalConfig.LIFE_POINTS_CRITICAL_01
				&& !player_.IsDead)
			{
				healthBar_.State = PushOverBar.BarState.Critical;
			}
			else
			{
				healthBar_.State = PushOverBar.BarState.Normal;
			}

			// Select if bar should be flushed by inactive layer
			healthBar_.SetActiveFullClipLayer(
				player_.IsDead?
				PushOverBar.ActiveFullClip.Second
				: PushOverBar.ActiveFullClip.First);
		}

		/// <summary>
		/// During the level-up countdown, the real experience value is replaced by a full bar and
		/// the icon is shown; the level label follows the variant's level status.
		/// </summary>
		private void UpdateXPBar()
		{
			// Select if bar should be flushed by inactive layer
			xpBar_.SetActiveFullClipLayer(
				player_.IsDead?
				PushOverBar.ActiveFullClip.Second
				: PushOverBar.ActiveFullClip.First);

			// Show level-up color over bar
			xpBar_.State = (levelUpInfoCnt_>=0
					? PushOverBar.BarState.PowerUp : PushOverBar.BarState.Normal);

			// Update visual value
			xpBar_.SetValue(levelUpInfoCnt_ >= 0 ? 1 :
				levelMgr_.GetExpValueForPlayer(player_));

			// Only show icon when updating
			levelUpIcon_.Opacity = (levelUpInfoCnt_ >= 0 ? 1 : 0);

			// Update level text
			if (isChrome_)
				levelLabel_.Text = Helpers.GetStringtableText("player_level_status_info", levelMgr_.ChromeLevelStatusForLevel.ToString());
			else
				levelLabel_.Text = Helpers.GetStringtableText("player_level_status_info", levelMgr_.CyeLevelStatusForLevel.ToString());
		}

		#region main update

		/// <summary>
		/// Picks one face from three bands of Value01: above the critical threshold gives neutral,
		/// from just above 0 up to and including the threshold gives damaged, and 0 or below gives
		/// death. Each index is checked against the list size and for null before use.
		/// </summary>
		internal void UpdateFaceState()
		{
			// Input for new jitter
			if (damage_ != player_.DamageAbsorbed)
			{
				damage_ = player_.DamageAbsorbed;

				// A new damage amount kicks the face grip's Y spring, making the faces jitter.
				faceGrip_.DynaPosY.SetVelocity(1000.0f);
			}

			// Set default opacity
			for (int i=0; i<faces_.Count; i++)
			{
				// Clearing every face first leaves at most one visible after the band check.
				faces_[i].Opacity = 0;
			}

			// Change face gfx accoding to damage status
			if (player_.LifePoints.Value01>GlobalConfig.LIFE_POINTS_CRITICAL_01)
			{
				if (faces_.Count>0 && faces_[0]!=null)
				{
					faces_[0].Opacity = 1;	// Neutral
				}
			}
			else if (player_.LifePoints.Value01<=GlobalConfig.LIFE_POINTS_CRITICAL_01
				&& player_.LifePoints.Value01>0)
			{
				if (faces_.Count>1 && faces_[1]!=null)
				{
					faces_[1].Opacity = 1;	// Surprised, Struggling
				}
			}
			else	// No life points left
			{
				if (faces_.Count>2 && faces_[2]!=null)
					faces_[2].Opacity = 1;	// Death
			}
		}

		/// <summary>
		/// Expects InitClips to have run. The level-up reset runs on the first step that takes the
		/// countdown below zero: it empties the XP bar, unbinds the marker and hides the level-up
		/// face.
		/// </summary>
		public void Update(float timeStep)
		{
			// Update boost bar
			UpdateBoostBar();

			// Update hp bar
			UpdateHpBar();

			// Update xp bar
			UpdateXPBar();

			UpdateFaceState();

			// Update score text
			scoreLabel_.Text = player_.Score.ToString();

			// Inner level-up message timed by XP bar
			if (levelUpInfoCnt_>=0)
			{
				levelUpInfoCnt_ -= timeStep;
				if (levelUpInfoCnt_<0)
				{
					xpBar_.ResetBarAt(0);
					lvlUpMarker_.SetTarget(null);
					levelUpFace_.Opacity = 0;
				}
			}
		}

		#endregion

		#region gameplay callbacks

		/// <summary>
		/// Calling this again during an active countdown restarts it at the full duration.
		/// </summary>
		internal void SetLevelUp()
		{
			// Start clearing the local level-up bar and popup gfx
			levelUpInfoCnt_ = LEVELUP_MESSAGE_TIME;

			// Set HUD marker
			lvlUpMarker_.SetTarget(player_);

			// Level-Up face override
			levelUpFace_.Opacity = 1;
		}
		#endregion
		#endregion
		#endregion
	}
}
