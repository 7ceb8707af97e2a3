/*
 * Builds a panel describing one encyclopedia entry: a centred title and description, optional
 * price and element labels and icons, and an optional large icon. After creation, the description
 * can be shifted down by the extra height a multiline title needs, and the price and element clips
 * by the title and description overflow combined. A null entry leaves the panel with no child
 * clips.
 */
#region Using Statements
using Engine.Graphics;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;
using static GartaLix.ObjectSystem.Model.Weapons.WeaponPattern;
#endregion

namespace GartaLix.ObjectSystem.UI.Components
{
	public class RewardInfoPanel : DisplayClip
	{
		private FontsManager fontsManager_;
		private IEncyclopediaEntry data_;

		private TextClip labelName_, labelInfo_, labelPrice_, labelElementType_;
		private DisplayClip iconLarge_;
		private DisplayClip iconPrice_, iconElement_;
		/// <summary>
		/// Set from the constructor; OnCreationCompleted reads them to decide which clips to shift.
		/// </summary>
		private bool repositionLabelInfo_, repositionIcons_;

		public RewardInfoPanel(DisplayStage stage, FontsManager fontsManager, IEncyclopediaEntry data, bool useIconLarge, bool showPrice, bool useSmallFonts,
			string largeIconSuffix, bool useRichText, bool repositionLabelInfo = true, bool repositionIcons = true)
			:base(stage)
		{
			// Returns before any field is set, so all clips stay null.
			if (data == null)
				return;

			// Init vars
			this.fontsManager_ = fontsManager;
			this.data_ = data;
			this.repositionLabelInfo_ = repositionLabelInfo;
			this.repositionIcons_ = repositionIcons;

			// Prepare required fonts

			FontType fontType = (useSmallFonts ?
				FontType.DescriptionSmall : FontType.DescriptionNormal);

			// Create data labels
			this.labelName_ = CreateTextChild("name_label", fontsManager_.GetFont(FontType.PageTitle), true);
			labelName_.TextAlignment = TextAlignment.Center;
			labelName_.Text = Helpers.GetStringtableText(data.GetStringIdName());

			if (useRichText)
			{
				// Special text that allows text spark-bomb items
				RichTextClip clip = CreateRichTextChild("info_label", fontsManager_.GetFont(fontType), true);
				// The rich-text clip is kept through the TextClip field, so the rest of the code
				// treats both kinds alike.
				this.labelInfo_ = clip;	// Like the labelInfo_ interface

				// Init required symbols
				clip.InitAllControlsSymbols(1);
			}
			else
			{
				this.labelInfo_ = CreateTextChild("info_label", fontsManager_.GetFont(fontType), true);
			}
			
			labelInfo_.TextAlignment = TextAlignment.Center;
			labelInfo_.Text = data.GetDescription();

			if (showPrice)
			{
				// Make clips for price info
				this.labelPrice_ = CreateTextChild("price_label", fontsManager_.GetFont(fontType), true);
				labelPrice_.TextAlignment = TextAlignment.Center;
				// The price label is created whenever showPrice is set, but holds empty text when
				// the entry should not display a price.
				labelPrice_.Text = (data.ShouldDisplayPrice() ? data.GetStringPrice() : "");

				// Create gameboard price clip
				if (data.ShouldDisplayPrice())
					this.iconPrice_ = CreateChild("price_icon", true);

				// Create element clips
				WeaponElementType element = data.GetElementType();
				// The icon layer name is the element enum name plus "_icon"; NoElement creates
				// neither the icon nor the element label.
				if (element != WeaponElementType.NoElement)
					this.iconElement_ = this.CreateChild(element.ToString() + "_icon", true);

				if (element != WeaponElementType.NoElement)
				{
					labelElementType_ = CreateTextChild("damage_type_label", fontsManager_.GetFont(fontType), true);
					labelElementType_.TextAlignment = TextAlignment.Center;
					labelElementType_.Text = Helpers.GetStringtableText("element_name_" + element.ToString());
				}
			}

			// The layer name is the entry's type name plus the caller's suffix.
			if (useIconLarge)
			{
				// Make clips for icons
				this.iconLarge_ = CreateChild(data.GetTypeName() + largeIconSuffix, false);
			}
		}

		#region protected functions

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();

			if (repositionLabelInfo_ || repositionIcons_)
			{
				// Offset for the title, computed with a one-line limit.
				float valueNameY = Helpers.CalculateMultilineUiOffsetY(labelName_,
					1);

				if (repositionLabelInfo_)
				{
					// Wrap labelInfo_ offset as well
					labelInfo_.PosY += valueNameY;
				}

				if (repositionIcons_)
				{
					float valueInfoY = Helpers.CalculateMultilineUiOffsetY(labelInfo_,
						8);	// Hard-coded maximum number of lines in stringtable

					// Price and element clips move by the title and description overflow combined,
					// since both sit above them.
					float iconsOffsetY = (valueNameY + valueInfoY);

					if (labelPrice_ != null)
						labelPrice_.PosY += iconsOffsetY;

					if (labelElementType_ != null)
						labelElementType_.PosY += iconsOffsetY;

					if (iconPrice_ != null)
						iconPrice_.PosY += iconsOffsetY;

					if (iconElement_ != null)
						iconElement_.PosY += iconsOffsetY;
				}
			}
		}

		#endregion
	}
}
