/*
 * Owns the active damage fields of a level and steps them together. AddDamageField puts new fields
 * in a pending list. Each Update first drops finished fields, moves the pending ones into the
 * active list, and then updates every active field. DrawHelper draws each active field as a
 * translucent red sphere of its radius.
 */
using System.Collections.Generic;
using Engine;
using Engine.Imaging;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Model.Weapons;

namespace GartaLix.ObjectSystem.Utils
{
    public class DamageFieldManager
    {

        #region Fields
        private LevelManager levelMgr_;
        private List<DamageField> damageFields_ = new List<DamageField>();
        private List<DamageField> damageFieldsToAdd_ = new List<DamageField>();
        #endregion

        public DamageFieldManager(LevelManager lvlMgr)
        {
            levelMgr_ = lvlMgr;
        }

        public void AddDamageField(WeaponPattern pattern,Engine.Math.Vector3 pos,bool isZombie)
        {
            // A zombie's field hurts players, and a non-zombie's field hurts zombies.
            // CanDamageFriendlyUnits turns on both.
            bool hurtsPlayer = isZombie || pattern.CanDamageFriendlyUnits;
            bool hurtsZombies = !isZombie || pattern.CanDamageFriendlyUnits;
            damageFieldsToAdd_.Add(new DamageField(pattern.DFDamageRange, pattern.DFDamagePerTick, pattern.DFTimePerTick, pattern.DFTickCount, levelMgr_, pos,hurtsPlayer,hurtsZombies));

        }
        public void Update(float timeStep) {

            // Fields that finished on the previous update are dropped here. Their own Update
            // already returns early once finished.
            damageFields_.RemoveAll(x => x.isFinished());
            // New fields join only at this point, so a call to AddDamageField during the loop
            // below never changes the list being enumerated.
            foreach (DamageField field in damageFieldsToAdd_)
            {
                damageFields_.Add(field);
            }
            damageFieldsToAdd_.Clear();
            foreach (DamageField field in damageFields_)
            {
                field.Update(timeStep);
            }
        }

        internal void DrawHelper(DebugDrawEventArgs e)
        {
            foreach (DamageField field in damageFields_)
            {
                e.DebugDrawer.DrawSphere(field.Pos,field.Radius,16,16,new Color4(1,0,0,0.25f));
            }
        }
    }
}
