/*
 * Builds and caches the renderable fonts for menus and the in-game HUD, keyed by font type. The
 * constructor stores a language code. GetFontPath maps that code and a path category to a
 * configured font file path. The two Init methods create fonts from those paths with fixed sizes
 * and outline or shadow effects and store them in one dictionary. GetFont only reads that
 * dictionary, so the Init method that creates a type must run before that type is requested.
 */
namespace GartaLix.ObjectSystem.UI
{
 #region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;


using Engine.Graphics;
using Engine.Imaging;

using GartaLix.ObjectSystem.Utils;

 #endregion


    /// <summary>
    /// Provides font pool, it's generated paths and properties.
    /// </summary>
    public class FontsManager
    {
        /// <summary>
        /// Categories of font file; GetFontPath turns each into a configured path for the chosen
        /// language.
        /// </summary>
        public enum FontsPathType
        {
            MainMenu,
            Messages,
            Numbers,
            Buttons,
            Titles,
            Debug
        }

        /// <summary>
        /// Written only by the Init methods. Assigning through the indexer means a repeated Init
        /// call replaces an entry of the same type rather than throwing.
        /// </summary>
        private Dictionary<FontType, RenderableFont> fonts_ = new Dictionary<FontType, RenderableFont>();
        /// <summary>
        /// Set only by the constructor and read by the Init methods, so changing language needs a
        /// new manager.
        /// </summary>
        private string languageCode_ = "";

        public FontsManager(string languageCode)
        {
            // set the code
            this.languageCode_ = languageCode;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a type no Init method has created; for
        /// example, HudEquipmentPrice exists only after InitFontsIngame.
        /// </summary>
        public RenderableFont GetFont(FontType type)
        {
            return fonts_[type];
        }
        /// <summary>
        /// Depends only on its arguments, not on the manager's stored code.
        /// </summary>
        public static string GetFontPath(string languageCode, FontsPathType pathType)
        {
            // Only the exact string "ru" selects the _RU paths; any other code, including "RU" or
            // an empty string, uses the _CE set. Debug maps to the same path in both sets.
            if (languageCode == "ru")
            {
                switch (pathType)
                {
                    case FontsPathType.MainMenu:
                        return GlobalConfig.FONT_PATH_MAIN_MENU_RU;
                    case FontsPathType.Messages:
                        return GlobalConfig.FONT_PATH_MESSAGES_RU;
                    case FontsPathType.Numbers:
                        return GlobalConfig.FONT_PATH_NUMBERS_RU;
                    case FontsPathType.Buttons:
                        return GlobalConfig.FONT_PATH_BUTTONS_RU;
                    case FontsPathType.Titles:
                        return GlobalConfig.FONT_PATH_TITLES_RU;
                    case FontsPathType.Debug:
                        return GlobalConfig.FONT_PATH_DEBUG;
                }
            }
            else
            {
                switch (pathType)
                {
                    case FontsPathType.MainMenu:
                        return GlobalConfig.FONT_PATH_MAIN_MENU_CE;
                    case FontsPathType.Messages:
                        return GlobalConfig.FONT_PATH_MESSAGES_CE;
                    case FontsPathType.Numbers:
                        return GlobalConfig.FONT_PATH_NUMBERS_CE;
                    case FontsPathType.Buttons:
                        return GlobalConfig.FONT_PATH_BUTTONS_CE;
                    case FontsPathType.Titles:
                        return GlobalConfig.FONT_PATH_TITLES_CE;
                    case FontsPathType.Debug:
                        return GlobalConfig.FONT_PATH_DEBUG;
                }
            }
            // Reached only for a value outside the six enum members; it logs to the console and
            // returns an empty path.
            Console.WriteLine("WARNING: Unknown path type: " + pathType.ToString());
            return "";
        }

        /// <summary>
        /// Inits main menu's fonts and caches them.
        /// </summary>
        public void InitFontsMainMenu()
        {
            string pathMessages = GetFontPath(languageCode_, FontsPathType.Messages);
            GetFontPath(languageCode_, FontsPathType.Numbers);
            string pathTitles = GetFontPath(languageCode_, FontsPathType.Titles);
            string pathButtons = GetFontPath(languageCode_, FontsPathType.Buttons);

            // Each button font and its focus variant share one size, so normal and focused text
            // line up.
            float fontSizeMainButtons = 50;
            float fontSizeBottomButtons = 35;

            // Russian text gets smaller description fonts: 21 instead of 24 for Small, and 26
            // instead of 30 for Normal.
            bool isRussian = (languageCode_ == "ru");

            // Page Title
            RenderableFont fontPageTitle = new RenderableFont(pathTitles, 45);
            // Most fonts below share one setup: screen coordinates, subpixel accuracy, a black
            // DirectOutline of width 2, and a black shadow offset by 3 on both axes. They differ
            // in source path and size.
            fontPageTitle.SubpixelAccuracy = true;
            fontPageTitle.CoordSystem = FontCoordSystem.Screen;
            fontPageTitle.FontEffects = FontEffects.DirectOutline;
            fontPageTitle.OutlineColor = Color3.Black;
            fontPageTitle.OutlineOpacity = 1.0f;
            fontPageTitle.OutlineWidth = 2.0f;
            fontPageTitle.ShadowOffsetX = 3;
            fontPageTitle.ShadowOffsetY = 3;
            fontPageTitle.ShadowColor = Color3.Black;
            fontPageTitle.ShadowOpacity = 1.0f;
            fonts_[FontType.PageTitle] = fontPageTitle;

            // Sub Title
            RenderableFont fontSubTitle = new RenderableFont(pathTitles, 24);
            // SubTitle repeats the PageTitle setup at size 24.
            fontSubTitle.SubpixelAccuracy = true;
            fontSubTitle.CoordSystem = FontCoordSystem.Screen;
            fontSubTitle.FontEffects = FontEffects.DirectOutline;
            fontSubTitle.OutlineColor = Color3.Black;
            fontSubTitle.OutlineOpacity = 1.0f;
            fontSubTitle.OutlineWidth = 2.0f;
            fontSubTitle.ShadowOffsetX = 3;
            fontSubTitle.ShadowOffsetY = 3;
            fontSubTitle.ShadowColor = Color3.Black;
            fontSubTitle.ShadowOpacity = 1.0f;
            fonts_[FontType.SubTitle] = fontSubTitle;

            // Desription Main Menu / Tiny
            RenderableFont fontDescriptionTiny = new RenderableFont(pathMessages, 18);
            // DescriptionTiny, at size 18, is the one font set to the Shadow effect instead of
            // DirectOutline, with a shadow offset of 2. Its outline values are assigned as well.
            fontDescriptionTiny.SubpixelAccuracy = true;
            fontDescriptionTiny.CoordSystem = FontCoordSystem.Screen;
            fontDescriptionTiny.FontEffects = FontEffects.Shadow;
            fontDescriptionTiny.OutlineColor = Color3.Black;
            fontDescriptionTiny.OutlineOpacity = 1.0f;
            fontDescriptionTiny.OutlineWidth = 2.0f;
            fontDescriptionTiny.ShadowOffsetX = 2;
            fontDescriptionTiny.ShadowOffsetY = 2;
            fontDescriptionTiny.ShadowColor = Color3.Black;
            fontDescriptionTiny.ShadowOpacity = 1.0f;
            fonts_[FontType.DescriptionTiny] = fontDescriptionTiny;

            // Desription Main Menu / Small
            RenderableFont fontDescriptionSmall = new RenderableFont(pathMessages, isRussian? 21 : 24);
            fontDescriptionSmall.SubpixelAccuracy = true;
            fontDescriptionSmall.CoordSystem = FontCoordSystem.Screen;
            fontDescriptionSmall.FontEffects = FontEffects.DirectOutline;
            fontDescriptionSmall.OutlineColor = Color3.Black;
            fontDescriptionSmall.OutlineOpacity = 1.0f;
            fontDescriptionSmall.OutlineWidth = 2.0f;
            fontDescriptionSmall.ShadowOffsetX = 3;
            fontDescriptionSmall.ShadowOffsetY = 3;
            fontDescriptionSmall.ShadowColor = Color3.Black;
            fontDescriptionSmall.ShadowOpacity = 1.0f;
            fonts_[FontType.DescriptionSmall] = fontDescriptionSmall;

            // Desription Main Menu / Normal
            RenderableFont fontDescriptionNormal = new RenderableFont(pathMessages, isRussian ? 26 : 30);
            fontDescriptionNormal.SubpixelAccuracy = true;
            fontDescriptionNormal.CoordSystem = FontCoordSystem.Screen;
            fontDescriptionNormal.FontEffects = FontEffects.DirectOutline;
            fontDescriptionNormal.OutlineColor = Color3.Black;
            fontDescriptionNormal.OutlineOpacity = 1.0f;
            fontDescriptionNormal.OutlineWidth = 2.0f;
            fontDescriptionNormal.ShadowOffsetX = 3;
            fontDescriptionNormal.ShadowOffsetY = 3;
            fontDescriptionNormal.ShadowColor = Color3.Black;
            fontDescriptionNormal.ShadowOpacity = 1.0f;
            fonts_[FontType.DescriptionNormal] = fontDescriptionNormal;

            // This size-45 messages font is stored under DescriptionLarge.
            RenderableFont fontReserved5 = new RenderableFont(pathMessages, 45);
            fontReserved5.SubpixelAccuracy = true;
            fontReserved5.CoordSystem = FontCoordSystem.Screen;
            fontReserved5.FontEffects = FontEffects.DirectOutline;
            fontReserved5.OutlineColor = Color3.Black;
            fontReserved5.OutlineOpacity = 1.0f;
            fontReserved5.OutlineWidth = 2.0f;
            fontReserved5.ShadowOffsetX = 3;
            fontReserved5.ShadowOffsetY = 3;
            fontReserved5.ShadowColor = Color3.Black;
            fontReserved5.ShadowOpacity = 1.0f;
            fonts_[FontType.DescriptionLarge] = fontReserved5;

            // MainMenu / Buttons
            RenderableFont fontMainButtons = new RenderableFont(pathButtons, fontSizeMainButtons);
            fontMainButtons.SubpixelAccuracy = true;
            fontMainButtons.CoordSystem = FontCoordSystem.Screen;
            fontMainButtons.FontEffects = FontEffects.DirectOutline;
            fontMainButtons.OutlineColor = Color3.Black;
            fontMainButtons.OutlineOpacity = 1.0f;
            fontMainButtons.OutlineWidth = 2.0f;
            fontMainButtons.ShadowOffsetX = 3;
            fontMainButtons.ShadowOffsetY = 3;
            fontMainButtons.ShadowColor = Color3.Black;
            fontMainButtons.ShadowOpacity = 1.0f;
            fonts_[FontType.MainButtons] = fontMainButtons;

            // MainMenu / Buttons Focus
            RenderableFont fontMainButtonsFocus = new RenderableFont(pathButtons, fontSizeMainButtons);
            // Focus variants skip the shared outline and shadow lines and take their outline from
            // InitButtonFocusOutline; no shadow values are set for them here.
            fontMainButtonsFocus.SubpixelAccuracy = true;
            fontMainButtonsFocus.CoordSystem = FontCoordSystem.Screen;
            InitButtonFocusOutline(fontMainButtonsFocus);
            fonts_[FontType.MainButtonsFocus] = fontMainButtonsFocus;

            // Bottom buttons repeat the main button setup at size 35.
            RenderableFont fontBottomButtons = new RenderableFont(pathButtons, fontSizeBottomButtons);
            fontBottomButtons.SubpixelAccuracy = true;
            fontBottomButtons.CoordSystem = FontCoordSystem.Screen;
            fontBottomButtons.FontEffects = FontEffects.DirectOutline;
            fontBottomButtons.OutlineColor = Color3.Black;
            fontBottomButtons.OutlineOpacity = 1.0f;
            fontBottomButtons.OutlineWidth = 2.0f;
            fontBottomButtons.ShadowOffsetX = 3;
            fontBottomButtons.ShadowOffsetY = 3;
            fontBottomButtons.ShadowColor = Color3.Black;
            fontBottomButtons.ShadowOpacity = 1.0f;
            fonts_[FontType.BottomButtons] = fontBottomButtons;

            RenderableFont fontBottomButtonsFocus = new RenderableFont(pathButtons, fontSizeBottomButtons);
            fontBottomButtonsFocus.SubpixelAccuracy = true;
            fontBottomButtonsFocus.CoordSystem = FontCoordSystem.Screen;
            InitButtonFocusOutline(fontBottomButtonsFocus);
            fonts_[FontType.BottomButtonsFocus] = fontBottomButtonsFocus;
        }
        /// <summary>
        /// Applies the focus outline: a coloured outline at 0.5 opacity, width 5 and blur radius
        /// 15. DirectOutline is OR-ed into the existing effects, so flags already set are kept.
        /// </summary>
        public static void InitButtonFocusOutline(RenderableFont font)
        {
            font.OutlineColor = new Color3(0.11f, 1, 0.77f);
            font.OutlineWidth = 5;
            font.OutlineOpacity = 0.5f;
            font.OutlineBlurRadius = 15;
            font.FontEffects |= FontEffects.DirectOutline;
        }

        /// <summary>
        /// Inits ingame fonts and caches them.
        /// </summary>
        public void InitFontsIngame()
        {
            // In-game fonts use the messages and numbers paths. They go into the same dictionary,
            // so fonts from InitFontsMainMenu stay available alongside them.
            string pathMessages = GetFontPath(languageCode_, FontsPathType.Messages);
            string pathNumbers = GetFontPath(languageCode_, FontsPathType.Numbers);

            // HUD equipment price font, size 40 from the numbers path, with the shared outline and
            // shadow setup.
            RenderableFont fontEquipmentPrice = new RenderableFont(pathNumbers, 40);
            fontEquipmentPrice.SubpixelAccuracy = true;
            fontEquipmentPrice.CoordSystem = FontCoordSystem.Screen;
            fontEquipmentPrice.FontEffects = FontEffects.DirectOutline;
            fontEquipmentPrice.OutlineColor = Color3.Black;
            fontEquipmentPrice.OutlineOpacity = 1.0f;
            fontEquipmentPrice.OutlineWidth = 2.0f;
            fontEquipmentPrice.ShadowOffsetX = 3;
            fontEquipmentPrice.ShadowOffsetY = 3;
            fontEquipmentPrice.ShadowColor = Color3.Black;
            fontEquipmentPrice.ShadowOpacity = 1.0f;
            fonts_[FontType.HudEquipmentPrice] = fontEquipmentPrice;

            // Size 15 from the messages path, stored as HudInfoDescription.
            RenderableFont fontInfoDescription = new RenderableFont(pathMessages, 15);
            fontInfoDescription.SubpixelAccuracy = true;
            fontInfoDescription.CoordSystem = FontCoordSystem.Screen;
            fontInfoDescription.FontEffects = FontEffects.DirectOutline;
            fontInfoDescription.OutlineColor = Color3.Black;
            fontInfoDescription.OutlineOpacity = 1.0f;
            fontInfoDescription.OutlineWidth = 2.0f;
            fontInfoDescription.ShadowOffsetX = 3;
            fontInfoDescription.ShadowOffsetY = 3;
            fontInfoDescription.ShadowColor = Color3.Black;
            fontInfoDescription.ShadowOpacity = 1.0f;
            fonts_[FontType.HudInfoDescription] = fontInfoDescription;
        }

    }
}
