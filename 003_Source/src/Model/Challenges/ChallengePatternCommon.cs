/*
 * Base for challenge patterns: subclasses decide completion from a LevelManager and supply
 * description strings. Name is the runtime type name, kept out of serialization and hidden in the
 * editor.
 */
using Engine.Framework;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model.Challenges
{
	[TypeConverter(typeof(ChallengePatternConverter))]
	[SerializableType]
	public abstract class ChallengePatternCommon
	{
        public abstract bool IsChallengeCompleted(LevelManager lvlMgr);
        public abstract string[] AuxilliaryDescription();

        [NonSerializable]
        [ReadOnly(true)]
        [Browsable(false)]
        public string Name {
            get { return this.GetType().Name.ToString(); }
        }
	}
}
