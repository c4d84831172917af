/*
 * Shows a caption over a button as one control; presses reach the listener through the
 * ButtonWrapper that buttonWrapper exposes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Caption label on top, a button below whose press calls the listener. Once parented the
	/// label takes the parent's width less 20 pixels.
	/// </summary>
	public class ButtonWithLabelAbove : UserControl
	{
		private Label _label;
		private Button _button;
		private IButton _buttonWrapper;

		public IButton buttonWrapper
		{
			get { return _buttonWrapper; }
		}

		public ButtonWithLabelAbove(String labelText, String buttonText, ButtonListener listener)
		{
			InitializeComponent();
			_label.Text = labelText;
			_button.Text = buttonText;
			_buttonWrapper = new ButtonWrapper(_button, listener);
			// Runs each time the control is parented; the whole control widens too, keeping its
			// height, and a null parent (removal) leaves the size as it was.
			ParentChanged += delegate(object sender, EventArgs e) {
				if (Parent == null)
				{
					return;
				}
				// A parent 240 wide gives 220, the width the designer layout uses.
				Size preferredSize = new Size(Parent.ClientSize.Width - 20, Bounds.Height);
				_label.Size = new Size(preferredSize.Width, _label.Size.Height);
				Size = preferredSize;
			};
		}

		private void InitializeComponent()
		{
			_label = new Label();
			_button = new Button();
			SuspendLayout();
			_label.BackColor = Color.Transparent;
			_label.Location = new Point(0, 0);
			_label.Name = "_label";
			_label.Size = new Size(220, 18);
			_button.Location = new Point(0, 19);
			_button.Name = "_button";
			_button.Size = new Size(72, 24);
			_button.TabIndex = 1;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.Transparent;
			Controls.Add(_button);
			Controls.Add(_label);
			Name = "ButtonWithLabelAbove";
			Size = new Size(220, 43);
			ResumeLayout(false);
		}
	}
}
