/*
 * Backs a game object's stats with a character pattern looked up by name from GameModel. Life,
 * regeneration, rigid-body size and mass, immunities, model file, weapon pattern names and HP bar
 * offset all read the current pattern, so replacing it changes them at once. Setting PatternName,
 * or InitializeLate when a name is already stored, resolves the pattern and calls OnChangePattern.
 * That method rebuilds the rigid body, graphics, marker, max life, primary weapon and yaw
 * controller. Pattern flags can filter weapon damage, and reaching zero life hands out score,
 * money rewards, a wreck effect and Steam kill stats.
 */
using System;
using System.Collections.Generic;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Weapons;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.PowerUps;

namespace GartaLix.ObjectSystem
{
    public abstract class PatternOwner : InventoryOwner
    {
        string patternName_ = "";
        /// <summary>
        /// Starts as GameModel's empty character pattern, which the pattern-backed properties read
        /// until a name is assigned.
        /// </summary>
        CharacterPattern pattern_ = GameModel.GetEmptyCharacterPattern();

        [Engine.Framework.NonSerializable]
        [System.ComponentModel.Browsable( false )]
        public CharacterPattern Pattern
        {
            get { return pattern_; }
        }

        [System.ComponentModel.Category( "Pattern" )]
        public string PatternName
        {
            get { return patternName_; }
            set
            {
                // Every assignment looks the pattern up again and reapplies it through
                // OnChangePattern, even when the name is unchanged.
                patternName_ = value;
                pattern_ = GameModel.GetCharacterPattern( patternName_, true );
                OnChangePattern();
            }
        }

        [System.ComponentModel.Browsable( false )]
        [Engine.Framework.NonSerializable]
        public override float MaxLifePoints
        {
            get { return Pattern.MaxLifePoints; }
        }

        protected override float GetLifePointsRegeneration()
        {
            // There is no regeneration outside the default gameplay state.
            if( GetGameplayState() != GameplayStatesUser.GameplayStates.Default )
            {
                return 0f;
            }

            // While frozen, regeneration is divided by the configured multiplier: with a
            // multiplier of 2 and a pattern regeneration of 10, the result is 10 * 0.5 = 5.
            float freezedMultiplayer = IsFreezed == true ? 1f / GameModel.ConfigRaw.GetVariousSettings().FreezedActionsMultiplier : 1f;

            return Pattern.LifePointsRegeneration * freezedMultiplayer;
        }

        [System.ComponentModel.Browsable( false )]
        [Engine.Framework.NonSerializable]
        public override string ModelName
        {
            get
            {
                // Falls back to the base model name only when there is no pattern.
                if( Pattern != null )
                {
                    return Pattern.HumanModelFile;
                }
                return base.ModelName;
            }
        }

        protected override string WeaponPatternNamePrimary
        {
            get
            {
                // An empty weapon pattern name is returned as null, the same as no name at all.
                if( string.IsNullOrEmpty( Pattern.WeaponPatternName ) )
                {
                    return null;
                }

                return Pattern.WeaponPatternName;
            }
        }

        protected override string WeaponPatternNameSecondary
        {
            get
            {
                if( string.IsNullOrEmpty( Pattern.SecondaryPatternName ) )
                {
                    return null;
                }

                return Pattern.SecondaryPatternName;
            }
        }

        internal override float RigidBodyRadius
        {
            get { return Pattern.RigidBodyRadius; }
        }

        protected override float RigidBodyHeight
        {
            get { return Pattern.RigidBodyHeight; }
        }

        protected override float RigidBodyMass
        {
            get { return Pattern.RigidBodyMass; }
        }

        public override float ImmunityForBlow
        {
            get { return Pattern.ImmunityForBlow; }
        }

        public override float ImmunityForDamageA
        {
            get { return Pattern.ImmunityForDamageA; }
        }

        public override float ImmunityForDamageB
        {
            get { return Pattern.ImmunityForDamageB; }
        }

        public override float ImmunityForDamageC
        {
            get { return Pattern.ImmunityForDamageC; }
        }

        public override float ImmunityForDamageD
        {
            get { return Pattern.ImmunityForDamageD; }
        }

        protected virtual void OnChangePattern()
        {
            // The flag is copied before the rigid body is rebuilt, so the rebuild happens with the
            // new pattern's setting in place; the radius, height and mass properties already read
            // the new pattern.
            UseRigidBody = Pattern.UseRigidBody;
            RecreateRigidBody();
            UpdateGfx();

            // The build-range marker matches the rigid-body radius when the pattern uses a rigid
            // body and is 1 otherwise.
            float markerSize = 1f;
            if( Pattern.UseRigidBody == true )
            {
                markerSize = RigidBodyRadius;
            }
            SetMarkerSize( MarkersOwner.MarkerType.BuildRange, markerSize, true );

            // Only the maximum changes here; this method does not set the current life points.
            LifePoints.MaxValue = MaxLifePoints;

            if( WeaponSlotPrimary != null )
            {
                // The slot is told about the new owner pattern before its active weapon is
                // replaced; an empty weapon pattern name leaves it with no active weapon.
                WeaponSlotPrimary.OnChangeOwnersPattern();

                if( string.IsNullOrEmpty( Pattern.WeaponPatternName ) )
                {
                    WeaponSlotPrimary.SetActiveWeaponNone();
                }
                else
                {
                    WeaponSlotPrimary.SetActiveWeapon( Pattern.WeaponPatternName );
                }
            }

            InitYawController( Pattern.YawInvMass, Pattern.YawTensileConst, Pattern.YawDampingFactor );
        }

        protected override void InitializeLate()
        {
            // A name stored before late initialization is resolved here, so the pattern is current
            // before base.InitializeLate runs and any pattern-backed property it reads gets that
            // pattern.
            if( string.IsNullOrEmpty( patternName_ ) == false )
            {
                pattern_ = GameModel.GetCharacterPattern( patternName_, true );
            }

            base.InitializeLate();

            // OnChangePattern runs after the base initialization; with no stored name it applies
            // the starting empty pattern.
            if( pattern_ != null )
            {
                OnChangePattern();
            }
        }

        internal override float LabelHpBarOffsetY
        {
            get { return Pattern.HPBarOffsetY; }
        }

        internal override bool OnDamageByWeapon( Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage )
        {
            // A charged-only pattern rejects hits that are not power shots, and a combo-only
            // pattern rejects hits that are not elemental damage. Either rejection returns false
            // without reaching the base handler, so with both flags set a hit must be both.
            if( Pattern.ChargedDamageOnly == true && isPowerShot == false )
            {
                return false;
            }

            if( Pattern.ComboDamageOnly == true && isElementalDamage == false )
            {
                return false;
            }

            return base.OnDamageByWeapon( weapon, damage, isPowerShot, isElementalDamage );
        }

        protected override void OnLifePointsReachesZero( GameplayStatusEventArgs e )
        {
            // Base handling runs first, then score, rewards, the wreck effect and Steam stats, in
            // that order.
            base.OnLifePointsReachesZero( e );

            ManageScorePoints( e.Weapon );
            GiveRewardsByPattern();

            TryToPlayVfxWreck();

            UpdateSteamStats();
        }

        private void UpdateSteamStats()
        {
            // Stats are counted only for zombie objects, with a session present, Steam running and
            // outside the tutorial level.
            if( IsZombie == false )
            {
                return;
            }
			
			if( GameData.AppSession.Instance == null ) {
				return;
			}

            if( SteamApiNet.SteamApi.IsSteamRunning == false )
            {
                return;
            }

            if( LevelMgr.TutorialLevel == true )
            {
                return;
            }

            // The prefix checks run in order and the first match wins: a pattern named Guardian2
            // adds one to the guardian kill count and nothing else.
            if( Pattern.Name.StartsWith( "Guardian" ) == true )
            {
                GameData.AppSession.Instance.ActiveSteamData.IncrementSteamStat( GameData.SteamData.SteamStats.count_kills_guardians.ToString() );
                return;
            }

            if( Pattern.Name.StartsWith( "TurretEnemy" ) == true )
            {
                GameData.AppSession.Instance.ActiveSteamData.IncrementSteamStat( GameData.SteamData.SteamStats.count_kills_enemy_turrets.ToString() );
                return;
            }

            // Other character patterns get a per-name stat built from count_kills_ plus the
            // pattern name, except names beginning with AtomicAntTut.
            if( Pattern is PCharacter && Pattern.Name.StartsWith( "AtomicAntTut" ) == false )
            {
                GameData.AppSession.Instance.ActiveSteamData.IncrementSteamStat( "count_kills_" + Pattern.Name );
            }
        }

        protected void TryToPlayVfxWreck()
        {
            string vfx = Pattern.FxWreck;
            // Nothing plays when FxWreck is empty.
            if( string.IsNullOrEmpty( vfx ) == false )
            {
                Utils.VfxInstance vfxInstance = LevelMgr.VfxMgr.PlayOnPosition( vfx, GameObject.Position, false );
                if( vfxInstance == null )
                {
                    System.Console.WriteLine( "WARNING: No more wreck fx's" );
                    return;
                }

                // The effect gets a random yaw across a full turn, from 0 to about 2π radians, so
                // repeated wrecks are not all oriented the same way.
                vfxInstance.SetOrientationYaw( Utils.RndManager.GetRandomSingle( Utils.RndManager.GenType.Common, 0f, 6.2831855f ) );
            }
        }

        private void ManageScorePoints( Weapon weapon )
        {
            // Score needs a weapon that has an owner, and it is given only when this object is a
            // zombie.
            if( weapon == null )
            {
                return;
            }
            if( weapon.Owner == null )
            {
                return;
            }
            if( IsZombie == false )
            {
                return;
            }

            // A kill by another zombie scores nothing unless it came from a barrel attack.
            if( weapon.Owner.IsZombie == true && ( weapon is WeaponBarrelAttack ) == false )
            {
                return;
            }

            // The kill-frenzy counter multiplies the score but never lowers it below one times:
            // ScoreForKill 100 with a counter of 3 gives 300, and a counter of 0 gives 100.
            int killFrenzyMult = LevelMgr.KillFrenzyCounter < 1 ? 1 : LevelMgr.KillFrenzyCounter;
            int score = Pattern.ScoreForKill * killFrenzyMult;

            NPCController weaponOwner = weapon.Owner as NPCController;

            // When the killer is not an NPCController, the score is split between both players
            // with integer division, so 301 gives each player 150 and the odd point is dropped.
            if( weaponOwner == null )
            {
                LevelMgr.Player1.AddScore( score / 2, this );
                LevelMgr.Player2.AddScore( score / 2, this );
                return;
            }

            weaponOwner.AddScore( score, this );
        }

        private void GiveRewardsByPattern()
        {
            // Medium, small and tiny packs are placed in that order before ReleaseCoconTotal is
            // called.
            PutRewardsIntoInventory( PowerUpMoney.MoneyPackType.Medium, Pattern.RewardsCountMedium );
            PutRewardsIntoInventory( PowerUpMoney.MoneyPackType.Small, Pattern.RewardsCountSmall );
            PutRewardsIntoInventory( PowerUpMoney.MoneyPackType.Tiny, Pattern.RewardsCountTiny );
            ReleaseCoconTotal();
        }

        private void PutRewardsIntoInventory( PowerUpMoney.MoneyPackType packType, int count )
        {
            // A count of zero skips the lookup entirely.
            if( count == 0 )
            {
                return;
            }

            List<PowerUpMoney> reusablePowerUps = new List<PowerUpMoney>();
            // The reuse manager is asked to fill a fresh list with money power-ups of this pack
            // type; if the list comes back empty, nothing is given.
            Utils.ReusableObjectsManager.FindReusableMoneyPowerUps( ref reusablePowerUps, GameWorld, packType, count );
            if( reusablePowerUps.Count == 0 )
            {
                return;
            }

            // The list may hold fewer than count items, in which case the loop stops early and
            // fewer packs are placed. Each pack used is removed from the front of the list, so no
            // pack is placed twice.
            for( int i = 0; i < count; i++ )
            {
                if( reusablePowerUps.Count == 0 )
                {
                    return;
                }

                PowerUpMoney powerUp = reusablePowerUps[0];
                reusablePowerUps.Remove( powerUp );
                powerUp.PutIntoCocon( this );
            }
        }
    }
}
