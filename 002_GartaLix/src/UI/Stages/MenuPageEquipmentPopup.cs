/*
 * Builds the equipment popup page for one equipment class, chosen by the subclass through
 * IsMenuForCye. InitDisplayClips adds static clips, the back button and hint, then one slot per
 * position filled from that class's power definitions, clearing equipped powers that are still
 * locked, and links the slots for directional focus. After creation each slot loads its state from
 * data, and a label shows checked slots against the limit, refreshed on every slot click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
  public abstract class MenuPageEquipmentPopup : MenuPageCommon
  {
    /// <summary>
    /// Both slot counts equal ELEMS_PER_ROW, so either variant lays out as a single row of seven.
    /// </summary>
    public static readonly int NUM_OF_TURRETS_SLOTS = 7;
    public static readonly int NUM_OF_TRAPS_SLOTS = 7;
    public static readonly int ELEMS_PER_ROW = 7;
    /// <summary>
    /// Denominator of the selected-items counter, taken from the global equip-slot count.
    /// </summary>
    public static readonly int MAX_CHECKED_SLOTS = GlobalConfig.NUM_OF_EQUIP_SLOTS;


    private List<EquipSlotForPopup> slots_ = new List<EquipSlotForPopup>();
    private SlideButton butBack_;
    private TextClip labelSelectedItems_;


    protected abstract bool IsMenuForCye();


    protected override string ImagePath
    {
      get
      {
        return GlobalConfig.UI_FILE_MAIN_MENU_EQUIPMENT_POPUP;
      }
    }

    public override string CameraStateName
    {
      get
      {
        return "camera_5";
      }
    }

    public List<EquipSlotForPopup> Slots
    {
      get
      {
        return slots_;
      }
    }



    /// <summary>
    /// Show and hide are animated by scaling: the page shrinks to 0.7 of its size when hidden, at
    /// speed 2.0.
    /// </summary>
    public override bool UseScaleOnShowHide
    {
      get
      {
        return true;
      }
    }

    public override float ScaleOnHide
    {
      get
      {
        return 0.7f;
      }
    }

    public override float ScaleSpeed
    {
      get
      {
        return 2.0f;
      }
    }


    internal void InitStaticClips(DisplayClip rootClip)
    {
      DisplayClip popupBackground = rootClip.CreateChild("popup_background", false);
      DisplayClip iconBackground = rootClip.CreateChild("icon_background", false);
    }

    /// <summary>
    /// The back button and the back input share one handler that returns to the Overview page with
    /// the Leave sound.
    /// </summary>
    internal void InitLabels(DisplayClip rootClip)
    {
      labelSelectedItems_ = RootClip.CreateTextChild("selected_items_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);
      butBack_ = InitBottomButton(RootClip, "back_label", "back_icon", "page_common_back", true, false, (e) =>
      {
        MenuWrapper.SetActivePage(MainMenuPageId.Overwiew, MenuSoundAction.Leave);
      });
      butBack_.SetTextAlign(TextAlignment.Center);
      InitBottomActionHint(RootClip, "select_label", "select_icon", "page_equipment_select_info");

      InputMgr.HandlerClickedBack = butBack_.OnClick;
    }


    /// <summary>
    /// Links each slot to its grid neighbours by index; slots_ must already hold at least xNumSlots
    /// entries. With 7 slots and 7 per row there is one row: slot 0 gets only a right sibling, slot
    /// 6 only a left one, and no slot gets up or down. Focus starts on slot 0.
    /// </summary>
    internal void SetupButtonGrid(bool isTrap)
    {
      int xNumSlots = isTrap ? NUM_OF_TRAPS_SLOTS : NUM_OF_TURRETS_SLOTS;
      for (int xRaw = 0; xRaw < xNumSlots; xRaw++)
      {
        if ((xRaw % ELEMS_PER_ROW) - 1 >= 0)
        {
          slots_[xRaw].FocusSiblingLeft = slots_[xRaw - 1];
        }
        if ((xRaw - ELEMS_PER_ROW) >= 0)
        {
          slots_[xRaw].FocusSiblingUp = slots_[xRaw - ELEMS_PER_ROW];
        }
        if ((xRaw % ELEMS_PER_ROW) + 1 < ELEMS_PER_ROW)
        {
          slots_[xRaw].FocusSiblingRight = slots_[xRaw + 1];
        }
        if ((xRaw + ELEMS_PER_ROW) < xNumSlots)
        {
          slots_[xRaw].FocusSiblingDown = slots_[xRaw + ELEMS_PER_ROW];
        }
      }

      InputMgr.SetDefaultInteractiveItem(slots_[0]);
    }


    protected override void InitDisplayClips(DisplayClip rootClip)
    {
      base.InitDisplayClips(rootClip);

      InitStaticClips(rootClip);
      InitLabels(rootClip);

      if (IsMenuForCye())
      {
        InitItemsSlots(true);
        SetupButtonGrid(true);
      }
      else
      {
        InitItemsSlots(false);
        SetupButtonGrid(false);
      }
    }


    /// <summary>
    /// Initializes items on UI.
    /// </summary>
    private void InitItemsSlots(bool isTrap)
    {
      PlayerProfile pf = AppSession.Instance.ActiveProfile;
      LevelEquipment levelEquipment = pf.LevelEquip;
      int unlockedLevelNum = pf.CountUnlockedLevels();

      int itemsSize = isTrap ? NUM_OF_TRAPS_SLOTS : NUM_OF_TURRETS_SLOTS;
      List<EquipSlotForPopup> show = slots_;
      
      for (int i = 0; i < itemsSize; i++)
      {
        // A position with no matching definition, such as index 5 when the class has only four, is
        // shown as locked.
        var powerDef = GetPowerDefBySlotIndex(isTrap, i);
        var slotIsLocked = false;
        if (powerDef != null)
        {
          slotIsLocked = powerDef.IsLocked(unlockedLevelNum);
        }
        else
        {
          slotIsLocked = true;
        }

        // A locked power still equipped in the profile's level equipment has its slot reset to
        // None, changing the active profile itself.
        if (slotIsLocked && powerDef != null)
        {
          PowerEquipmentGroup equipGroup = levelEquipment.GetEquipmentGroupByClass(powerDef.ObjectClass);
          PowerEquipmentSlot equipSlot = equipGroup.FindEquipmentSlotByType(powerDef.ObjectType);
          if (equipSlot != null)
          {
            System.Console.WriteLine("Removed locked item from equipment: " + equipSlot.ObjectType);
            equipSlot.ObjectType = PowerDefinition.PowerType.None;
          }
        }
        // Slots join the root clip and slots_ in index order, which is the order the focus grid
        // relies on.
        var create = new EquipSlotForPopup(this, i, isTrap, slotIsLocked, powerDef);
        RootClip.AddChild(create);
        show.Add(create);
      }

      return;
    }

    /// <summary>
    /// Returns the zero-based index-th definition among those of the chosen class, in the order of
    /// GameModel.ConfigRaw.PowerDefinitions, skipping other classes. With index 2 the first two
    /// matches are passed over and the third is returned; null when the class has fewer entries,
    /// and any index below 1 yields the first match.
    /// </summary>
    public static PowerDefinition GetPowerDefBySlotIndex(bool cyesSlot, int index)
    {
      var targetClass = cyesSlot ? PowerDefinition.PowerClass.EquipmentPlayerCye : PowerDefinition.PowerClass.EquipmentPlayerChrome;
      var tmpIndex = index;
      foreach (var item in GameModel.ConfigRaw.PowerDefinitions)
      {
        if (item.ObjectClass == targetClass)
        {
          if (tmpIndex > 0)
          {
            tmpIndex--;
          }
          else
          {
            return item;
          }
        }
      }
      return null;
    }


    public int CountCheckedSlots()
    {
      List<EquipSlotForPopup> slots = slots_;

      int check = 0;
      foreach (var item in slots)
      {
        if (item.IsChecked())
        {
          check++;
        }
      }

      return check;
    }

    /// <summary>
    /// Picks the check or uncheck sound from the slot's current state, then refreshes the counter.
    /// </summary>
    internal void OnSlotClick(EquipSlotForPopup equipSlot)
    {
      if (equipSlot.IsChecked())
      {
        PlaySound("equip_slot_check");
      }
      else
      {
        PlaySound("equip_slot_uncheck");
      }

      UpdateLayout();
    }


    private void UpdateLayout()
    {
      int numCheckedSlots = CountCheckedSlots();
      labelSelectedItems_.Text = Helpers.GetStringtableText("val_over_val", numCheckedSlots.ToString(), MAX_CHECKED_SLOTS.ToString());
    }


    /// <summary>
    /// Runs after all clips exist; slots load their data before UpdateLayout so the counter
    /// reflects the loaded checks.
    /// </summary>
    protected override void OnCreationCompleted()
    {
      base.OnCreationCompleted();

      InitSlotsFromData(slots_);

      UpdateLayout();
    }

    public void InitSlotsFromData(List<EquipSlotForPopup> slotslist)
    {
      foreach (var item in slotslist)
      {
        item.InitFromData();
      }
    }

  }
}
