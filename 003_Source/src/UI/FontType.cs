/*
 * Names the text styles for page titles, descriptions, buttons with their focused variants, and
 * HUD labels.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.UI
{
    public enum FontType
    {
        PageTitle,
        SubTitle,
        DescriptionTiny,
        DescriptionSmall,
        DescriptionNormal,
        DescriptionLarge,
        MainButtons,
        MainButtonsFocus,
        BottomButtons,
        BottomButtonsFocus,
        HudEquipmentPrice,
        HudInfoDescription
    }
}
