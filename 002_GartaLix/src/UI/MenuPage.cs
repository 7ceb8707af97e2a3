/*
 * Declares identifiers for the main menu pages and for the sound actions of menu pages, such as
 * entering or leaving. None and Silent are the zero values, so a default field of either enum
 * holds them.
 */
using Engine.Audio;
using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using Engine.Math;
using Engine.Physics;

using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.UI
{
    public enum MainMenuPageId
    {
        None,
        Main,
        SelectLevel,
        Overwiew,
        EquipmentCye,
        EquipmentChrome,
        PowerUpgrades,
        TurretUpgrades,
        RewardPopup,
        Encyclopedia,
        Options,
        Rus,
    };

    public enum MenuSoundAction
    {
        Silent,
        EnterFirstTime,
        EnterFromGame,
        Enter,
        Leave,
    };
}
