/*
 * Editor-configured data for one elemental combo: which pair of weapon elements triggers it, its
 * effect parameters and its points per use. As an encyclopedia entry, it derives its name and
 * string-table ids from the combo type. It also builds a description that lists the power pairs in
 * GameModel.ConfigRaw that produce the combo. When a combo fires, UseCombo records it in the
 * level's usage and points counters and shows it on the HUD. It also splits upgraded points
 * between the two players when one of them owns the weapon, and increments a Steam stat.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Engine.Framework;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using Engine;
using GartaLix.ObjectSystem.GameData;
using SteamApiNet;
using Engine.Math;


namespace GartaLix.ObjectSystem.Model
{
    [SerializableType]
    [TypeConverter(typeof(ComboElementsDefinitionConverter))]
    public class ComboElementsDefinition : IEncyclopediaEntry
    {
        /// <summary>
        /// Member names are reused as text: Name, both string ids and the Steam stat key are built
        /// from ToString(), so renaming a member changes those keys.
        /// </summary>
        public enum ComboType
        {
            None	=	0,
            ToxicEnergy = 1,
            ElectricBlast = 2,
            ColdStrike = 3,
            Frenzy = 4,
            ColdPlasma = 5,
            FrostBitten = 6,
            LightningBolt = 7,
            Molecular = 8,
            DoubleImpact = 9,
            SpaceCold = 10
        };
		
        /// <summary>
        /// The two ingredients are matched in either order by UsesElements and GetDescription, so A
        /// and B are interchangeable.
        /// </summary>
        ComboType type_;
        WeaponPattern.WeaponElementType ingredientElementA_;
        WeaponPattern.WeaponElementType ingredientElementB_;

        /// <summary>
        /// The duration is also the value UseCombo passes to the HUD.
        /// </summary>
        float comboElementDuration_;
        float comboElementDamage_;
        float comboElementTimePerTick_;
        int comboElementTicks_;
        bool isActive_;

        /// <summary>
        /// Base score for one use, before UseCombo applies the ComboBonus upgrade.
        /// </summary>
        int points_;

        #region IEncyclopediaEntry Members

        [Browsable(false)]
        [NonSerializable]
        public string Name
        {
            get
            {
                return this.Type.ToString();
            }
        }
		
        [Category("(1) Molding Data")]				
        [DisplayName("Combo Element Effect")]			
		public ComboType Type
        {
            get { return type_; }
            set { type_ = value; }
        }

        [Category("(1) Molding Data")]								
        [DisplayName("First Element Ingredient")]				
		public WeaponPattern.WeaponElementType IngredientA
        {
            get { return ingredientElementA_; }
            set { ingredientElementA_ = value; }
        }
	
        [Category("(1) Molding Data")]										
        [DisplayName("Second Element Ingredient")]
		public WeaponPattern.WeaponElementType IngredientB
        {
            get { return ingredientElementB_; }
            set { ingredientElementB_ = value; }
        }
		
        [DisplayName("Combo Effect Duration")]			
        [Category("(2) Effect Parameters")]
		public float ComboElementDuration
        {
            get { return comboElementDuration_; }
            set { comboElementDuration_ = value; }
        }

        [Category("(2) Effect Parameters")]										
        [DisplayName("Combo Effect Damage")]								
		public float ComboElementDamage
        {
            get { return comboElementDamage_; }
            set { comboElementDamage_ = value; }
        }
		
        [Category("(2) Effect Parameters")]										
        [DisplayName("Combo Effect Time Per Tick (for DamageOverTime)")]			
		public float ComboElementTimePerTick
        {
            get { return comboElementTimePerTick_; }
            set { comboElementTimePerTick_ = value; }
        }
		
        [Category("(2) Effect Parameters")]										
        [DisplayName("Combo Effect Ticks (for DamageOverTime)")]			
		public int ComboElementTicks
        {
            get { return comboElementTicks_; }
            set { comboElementTicks_ = value; }
        }

        [Category("(2) Effect Parameters")] 
        [DisplayName("Is Active")]
        public bool IsActive
        {
            get { return isActive_; }
            set { isActive_ = value; }
        }

        [Category("(3) Stats Parameters")]										
        [DisplayName("Points Per Use")]			
		public int PointsPerUse
        {
            get { return points_; }
            set { points_ = value; }
        }

        [Category("Generated id's")]
        [DisplayName("StringId Name")]
        [NonSerializable]		
        public string StringIdName
        {
            get
            {
                // For Type Frenzy this yields combo_name_Frenzy; StringIdDescription1 follows the
                // same pattern with the prefix combo_desc_1_.
                return "combo_name_" + this.Type.ToString();
            }
        }

        [Category("Generated id's")]
        [DisplayName("StringId Description 1")]
        [NonSerializable]		
			public string StringIdDescription1
        {
            get
            {
                return "combo_desc_1_" + this.Type.ToString();
            }
        }			           
		
        public string GetTypeName()
        {
            return this.Type.ToString();
        }

        public string GetStringIdName()
        {
            return this.StringIdName;
        }

        /// <summary>
        /// Builds the text in this order: description, blank line, mix label, then one line per
        /// matching power pair. The search runs over every ordered pair of distinct powers, so each
        /// unordered pair is found twice, and the output loop keeps only one of the two.
        /// </summary>
        public string GetDescription()
        {
            string result = Helpers.GetStringtableText(StringIdDescription1) + Helpers.EOL2;
            result += Helpers.GetStringtableText("encyclopedia_combo_mix_label") + Helpers.EOL;

            List<ComboMix> ComboMixes = new List<ComboMix>();
            // Powers of type None and powers in the GameFeature class are left out on both sides.
            foreach (PowerDefinition first in GameModel.ConfigRaw.PowerDefinitions)
            {
                if( first.ObjectType == PowerDefinition.PowerType.None )
                    continue;
                if( first.ObjectClass == PowerDefinition.PowerClass.GameFeature )
                    continue;
                foreach (PowerDefinition second in GameModel.ConfigRaw.PowerDefinitions)
                {
                    if( second.ObjectType == PowerDefinition.PowerType.None )
                        continue;
                    if( second.ObjectClass == PowerDefinition.PowerClass.GameFeature )
                        continue;

                    //skip the same
                    if( first == second )
                        continue;

                    // Together with the inner test, a pair passes only when exactly one of the two
                    // powers has mechanics other than NoMechanics; pairs with no mechanics or with
                    // two are skipped.
                    if (first.ObjectMechanics != PowerDefinition.PowerMechanics.NoMechanics || second.ObjectMechanics != PowerDefinition.PowerMechanics.NoMechanics)
                    {
                        if (first.ObjectMechanics != PowerDefinition.PowerMechanics.NoMechanics && second.ObjectMechanics != PowerDefinition.PowerMechanics.NoMechanics)
                        {
                            continue; //add only mechanics definitions that are not same mechanics types - search for a different mechanic type (we want result other than upgrading mechanic type)                    
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // && binds tighter than ||, so this accepts either element order, the same
                    // rule UsesElements applies.
                    if (first.ElementType == ingredientElementA_ && second.ElementType == ingredientElementB_
                        || first.ElementType == ingredientElementB_ && second.ElementType == ingredientElementA_)
                    {
                        ComboMix cm = new ComboMix(first, second);
                        ComboMixes.Add(cm);
                    }
                }
            }

            string firstText;
            string secondText;
            foreach (ComboMix cm in ComboMixes)
            {
                // Keeping only mixes whose first ingredient has no mechanics picks one of the two
                // ordered copies. Each pair is therefore printed once, with the plain power first
                // and the mechanics power second.
                if (cm.Ingredient1.ObjectMechanics != PowerDefinition.PowerMechanics.NoMechanics)
                    continue;

                firstText = Helpers.GetStringtableText(cm.Ingredient1.StringIdName);
                secondText = Helpers.GetStringtableText(cm.Ingredient2.StringIdName);
                result += Helpers.GetStringtableText("encyclopedia_combo_mix_ingredients", firstText, secondText) + Helpers.EOL;
            }
                        	
            return result;
        }

        public string GetStringPrice( )
        {
            return "";
        }

        public bool ShouldDisplayPrice( )
        {
            return false;
        }

        #endregion

        /// <summary>
        /// A combo reports NoElement whatever its ingredients are.
        /// </summary>
        public WeaponPattern.WeaponElementType GetElementType()
        {
            return WeaponPattern.WeaponElementType.NoElement;
        }


        //Add new element receiver on top if necessary - search for same also in LevelMgr
        public bool UsesElements(WeaponPattern.WeaponElementType elementA, WeaponPattern.WeaponElementType elementB)
        {
            // Order-insensitive: passing the ingredients reversed also returns true.
            if (elementA == ingredientElementA_ && elementB == ingredientElementB_
                || elementB == ingredientElementA_ && elementA == ingredientElementB_)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// receiver must carry a LevelMgr. weapon may be null; in that case no upgrade or player
        /// score applies, but the base points still go into ComboPointsCounter.
        /// </summary>
        public void UseCombo(BuffReceiver receiver, GartaLix.ObjectSystem.Weapons.Weapon weapon)
        {            
            //add hint
            receiver.LevelMgr.TryToAddHint(GameFeatureInfo.Combo);
            receiver.LevelMgr.UiWrapper.Hud.ShowComboElementsInfo(this.Type, this.ComboElementDuration);

            // The per-type usage count feeds ChallengeAllCombosUsed, which needs every entry at 1
            // or more.
            receiver.LevelMgr.ComboUsageCounter[type_] = receiver.LevelMgr.ComboUsageCounter[type_] + 1;

            float points = PointsPerUse;

            //apply score multiplier
            {
                // The slot lookup is skipped for a null weapon, so a null weapon and an unlinked
                // slot both leave points at PointsPerUse.
                PowerEquipmentSlot powerSlot = weapon != null ? weapon.GetLinkedPowerSlot() : null;
                if (weapon != null && powerSlot != null)
                {
                    points = PowerInfo.GetCalculatedUpgradeValue(powerSlot.ObjectType, PowerDefinition.PowerUpgradeType.ComboBonus, points);

                    NPCController ctrlr;
                    ctrlr = weapon.Owner as NPCController;
                    // Score is added only when the owner is one of the two players, and then each
                    // player gets half: 40 upgraded points gives each player AddScore(Round(20)) =
                    // 20.
                    if (ctrlr == receiver.LevelMgr.Player1 || ctrlr == receiver.LevelMgr.Player2) //for now, only affect players -> prevent this from hapening on factory
                    {
                        receiver.LevelMgr.Player1.AddScore(Functions.Round(points * (1.0f / 2.0f)), receiver.LevelMgr.Player1);
                        receiver.LevelMgr.Player2.AddScore(Functions.Round(points * (1.0f / 2.0f)), receiver.LevelMgr.Player2);
                    }
                }
            }

            // Records the full upgraded value, truncated to int, whether or not the players were
            // scored.
            receiver.LevelMgr.ComboPointsCounter[type_] = receiver.LevelMgr.ComboPointsCounter[type_] + (int)points;

            //steam stats
            if (AppSession.Instance != null && SteamApi.IsSteamRunning && !receiver.LevelMgr.TutorialLevel)
            {
                // The stat name is count_ plus the type name, for example count_ColdStrike. It is
                // skipped in tutorial levels and when there is no Steam session.
                AppSession.Instance.ActiveSteamData.IncrementSteamStat("count_" + type_.ToString());
            }
        }
    }

}
