/*
 * Plain three-value enum with placeholder value names.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.BasicComponents
{
	public enum TestEnum
	{
		Value_1,
        Value_2,
        Value_3
	}
}
