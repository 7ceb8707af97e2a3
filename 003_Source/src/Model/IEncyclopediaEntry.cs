/*
 * Contract for an encyclopedia entry: type and name strings, description, price text, whether the
 * price is shown, and its weapon element type.
 */
using WeaponElementType = GartaLix.ObjectSystem.Model.Weapons.WeaponPattern.WeaponElementType;

namespace GartaLix.ObjectSystem.Model
{
	public interface IEncyclopediaEntry
	{
		string GetTypeName();

		string GetStringIdName();

		string GetDescription();

		string GetStringPrice();

		bool ShouldDisplayPrice();

		WeaponElementType GetElementType();
	}
}
