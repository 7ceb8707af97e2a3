/*
 * Extends the character pattern with a base movement speed, which defaults to 1, and a speed
 * variation, which defaults to 0. Both are plain editable fields with no checks.
 */
using System.ComponentModel;
using Gde.Editors;

namespace GartaLix.ObjectSystem.Model.Patterns
{
	public class PCharacter : CharacterPattern
	{
		[Category("CharacterPattern")]
		public float BaseSpeed { get { return baseSpeed_; } set { baseSpeed_ = value; } }
		[Category("CharacterPattern")]
		public float SpeedVariation { get { return speedVariation_; } set { speedVariation_ = value; } }

		private float baseSpeed_ = 1.0f;
		private float speedVariation_;
	}
}
