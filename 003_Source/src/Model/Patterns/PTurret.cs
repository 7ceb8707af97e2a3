/*
 * Pattern data for turrets: it adds an editor flag for showing the minimum range, and
 * CreateInstance builds a MobileTower.
 */
using System;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model.Patterns
{
	public class PTurret : PMobileItem
	{
		bool showsMinRange_;

		[DisplayName("Shows Minimum Range")]
		[Category("Mobile Tower Properties")]
		public bool ShowsMinRange
		{
			get { return showsMinRange_; }
			set { showsMinRange_ = value; }
		}

		public override MobileItem CreateInstance()
		{
			return new MobileTower();
		}
	}
}
