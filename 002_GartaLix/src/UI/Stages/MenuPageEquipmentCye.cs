/*
 * Selects the Cye variant of the equipment popup: IsMenuForCye returns true, so the base page
 * takes its trap branch, sizing the grid by NUM_OF_TRAPS_SLOTS and reading EquipmentPlayerCye
 * power definitions.
 */
using System.Web;
using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Framework;
using Engine.Imaging;
using Engine.Input;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.UI.Components;

namespace GartaLix.UI.Stages
{
  public class MenuPageEquipmentCye : MenuPageEquipmentPopup
  {
    protected override bool IsMenuForCye()
    {
      return true;
    }
  }
}
