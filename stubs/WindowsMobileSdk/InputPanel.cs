// Stand-in for Microsoft.WindowsCE.Forms.InputPanel (Microsoft.WindowsCE.Forms.dll of the .NET
// Compact Framework): the soft input panel of a 240x320 handheld, 80 pixels high above the
// 26-pixel menu bar. Nothing is drawn; Enabled says whether it is up.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : Component
	{
		private bool enabled;

		public event EventHandler EnabledChanged;

		public Rectangle Bounds {
			get { return(new Rectangle(0, 214, 240, 80)); }
		}

		public bool Enabled {
			get { return(enabled); }
			set {
				if (enabled != value)
				{
					enabled = value;
					if (EnabledChanged != null)
						EnabledChanged(this, EventArgs.Empty);
				}
			}
		}
	}
}
