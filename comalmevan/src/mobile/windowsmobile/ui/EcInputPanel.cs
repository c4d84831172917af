/*
 * Wraps the Windows CE soft input panel so the same code runs elsewhere: off CE no panel is
 * created, Bounds reads Rectangle.Empty, Enabled reads false and setting it does nothing. On CE
 * the panel's EnabledChanged is raised again as this component's event, with this wrapper as
 * sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class EcInputPanel : Component
    {
        /// <summary>
        /// Held as Component and cast at each use, guarded by the same platform check, so no
        /// InputPanel member is touched off CE.
        /// </summary>
        Component inputPanel;

        public event EventHandler EnabledChanged;

        public Rectangle Bounds {
            get {
                Rectangle bounds = Rectangle.Empty;
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    bounds = ((Microsoft.WindowsCE.Forms.InputPanel) inputPanel).Bounds;
                return bounds;
            }
        }

        public bool Enabled {
            get {
                bool enabled = false;
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    enabled = ((Microsoft.WindowsCE.Forms.InputPanel)inputPanel).Enabled;
                return enabled;
            }
            set {
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    ((Microsoft.WindowsCE.Forms.InputPanel)inputPanel).Enabled = value;
            }
        }

        public EcInputPanel()
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
                ((Microsoft.WindowsCE.Forms.InputPanel) inputPanel).EnabledChanged += delegate(
                    object sender,
                    EventArgs e)
                {
                    // The panel's own event arguments are not forwarded; subscribers get
                    // EventArgs.Empty.
                    OnEnabledChanged(EventArgs.Empty);
                };
            }
        }

        protected virtual void OnEnabledChanged(EventArgs e)
        {
            if (EnabledChanged != null)
                EnabledChanged(this, e);
        }
    }
}
