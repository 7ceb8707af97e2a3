/*
 * Defines patterns for mobile items, each acting as a factory for its runtime MobileItem, with a
 * trap as the concrete kind here.
 */
using System.ComponentModel;

using GartaLix.ObjectSystem.Utils;

using Engine.Framework;

namespace GartaLix.ObjectSystem.Model.Patterns
{
	#region Base classes

	public abstract class PMobileItem : CharacterPattern
	{
		public abstract MobileItem CreateInstance();
	}

	#endregion

	#region Trap

  public class PTrap : PMobileItem
	{
    [Category( "Trap" )]
    [DisplayName( "Activation radius" )]
    public float ActivationRadius
    {
      get { return activationRadius_; }
      set { activationRadius_ = value; }
    }
    
    private float activationRadius_ = 5;

    /// <summary>
    /// Returns a new MobileTrap on every call.
    /// </summary>
    public override MobileItem CreateInstance()
    {
      return new MobileTrap();
    }
	}

	#endregion
}
