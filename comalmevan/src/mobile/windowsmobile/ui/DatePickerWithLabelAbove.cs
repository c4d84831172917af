/*
 * Builds a labelled date picker for a form. In button mode a button covers the picker at the same
 * spot, and clicking it swaps in the picker, focuses it and, on Windows CE, opens its drop-down.
 * Every focus or value change copies the picker's text onto the button. The control is resized to
 * the parent's width when it is placed in a parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	public partial class DatePickerWithLabelAbove : UserControl, IFocusable
	{
		private ButtonWrapper _btnWrapper;
		private Size _preferredSize;
		public System.Windows.Forms.Label label { get { return _label; } }
		public System.Windows.Forms.DateTimePicker dateTimePicker { get { return _dateTimePicker; } }
		public System.Windows.Forms.Button button { get { return _button; } }
		public ILabel btnWrapper { get { return _btnWrapper; } }
		public System.Drawing.Size preferredSize { get { return _preferredSize; } }

		public DatePickerWithLabelAbove(String labelText, bool bUseButton)
		{
			InitializeComponent();
		
			_label.Text = labelText;

			// Configure Button & it's wrapper
			ButtonListener bl = new ButtonListener(delegate(object data) {
				_dateTimePicker.Visible = true;  
				_dateTimePicker.BringToFront();
				_dateTimePicker.Focus();
				if(Environment.OSVersion.Platform == PlatformID.WinCE) 
				{
					// Send a synthesized Alt+Down Arrow key combination
					WindowsMobileDevice.WinCE.SendMessage(_dateTimePicker.Handle, WindowsMobileDevice.WinCE.WM_SYSKEYDOWN, 0x28, 0);
				}
			}); 
			_btnWrapper = new ButtonWrapper(_button, bl);

			// Configure DateTimePicker
			if(EcUtil.isNullEmpty(System.Globalization.CultureInfo.CurrentCulture.Name) || System.Globalization.CultureInfo.CurrentCulture.Name.Equals("en-US")) 
			{
				_dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
				_dateTimePicker.CustomFormat = "MM/dd/yyyy";
			} 
			else 
			{
				_dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			}
			_dateTimePicker.Value = DateTime.Now;
			// The designer places the button and the picker at the same location, so only one of
			// them is shown and brought to the front.
			if(bUseButton)
			{
				_button.Visible = true;
				_dateTimePicker.Visible = false;
				_button.BringToFront();
			} 
			else 
			{
				_button.Enabled = false;
				_button.Visible = false;
				_dateTimePicker.Visible = true;
				_dateTimePicker.BringToFront();
			}

			// Listeners
			this.ParentChanged += new System.EventHandler(delegate(object sender, EventArgs e) {
				// Fires again when the control is removed, so a null parent is skipped.
				if(this.Parent == null)
					return;
				// force to be same width as Parent
				_preferredSize = new Size(this.Parent.Bounds.Width-20, this.Bounds.Height);
				_label.Size = new Size(_preferredSize.Width, _label.Size.Height);
				_button.Size = new Size(_preferredSize.Width, _button.Size.Height);
				this.Size = _preferredSize;
			});

			// Keeps the button caption in step with the picker, so it shows the chosen date once
			// the picker has been used.
			_dateTimePicker.GotFocus += new System.EventHandler(delegate(Object sender, EventArgs e) {
				this.button.Text = _dateTimePicker.Text;
			});
			// The picked value, which not every runtime reports as a text change.
			_dateTimePicker.ValueChanged += new System.EventHandler(delegate(Object sender, EventArgs e) {
				this.button.Text = _dateTimePicker.Text;
			});
		}

		/// <summary>
		/// Shows and focuses the picker even in button mode, leaving it in front of the button.
		/// </summary>
		public bool requestFocus() 
		{
			_dateTimePicker.Visible = true;
			_dateTimePicker.BringToFront();
			return _dateTimePicker.Focus();
		}

	}
}
