/*
 * Shows an aim marker model over a character driven by an NPCController, for every pattern except
 * player one's. OnLoad loads the model from the models settings and adds it to the scene. Each
 * update then moves it 0.2 units above the character with the same orientation, and hides it while
 * the character is AI-controlled or its weapon builder is carrying.
 */
using System;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Math;
using Engine.Graphics;
using Engine.Physics;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem
{
    [GameObjectComponentAttribute]
    public class WeaponAim : Component
    {
        NPCController npcController_;
        GeometricObject aimObject_;

        public WeaponAim(NPCController controller)
        {
            npcController_ = controller;
        }

        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);

            // The same pattern check in OnUpdate keeps player one's character away from the marker
            // entirely.
            if (npcController_.PatternName == GlobalConfig.PATTERN_NAME_PLAYER_1)
                return;

            aimObject_ = AssetLoader.LoadModel(GameModel.ConfigRaw.GetModelsSettings().ModelChromeWeaponAim) as GeometricObject;

            if (aimObject_ == null)
            {
                System.Console.WriteLine("Unable to load aim object");
                return;
            }

            GameWorld.Scene.Objects.Add(aimObject_);
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (npcController_.PatternName == GlobalConfig.PATTERN_NAME_PLAYER_1)
                return;

            // A failed load leaves aimObject_ null, so updates do nothing.
            if (aimObject_ == null)
                return;

            aimObject_.Position = npcController_.GameObject.Position + Vector3.UnitY * 0.2f;
            aimObject_.Orientation = npcController_.GameObject.Orientation;

            if (npcController_.IsControlledByAi() || npcController_.GetWeaponBuilder().IsCarrying())
            {
                aimObject_.Visible = false;
            }
            else
            {
                aimObject_.Visible = true;
            }
        }
    }
}
