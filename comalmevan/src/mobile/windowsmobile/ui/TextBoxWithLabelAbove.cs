/*
 * Builds a caption label with a text box 19 pixels below it, and exposes the box both directly and
 * as a Windows Mobile ITextField wrapper. Sizing happens in the ParentChanged handler, so it runs
 * when the control is added to a container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Caption label on top, text box below. Once parented it takes the parent's width less 20
	/// pixels.
	/// </summary>
	public class TextBoxWithLabelAbove : UserControl
	{
		private Label _label;
		private TextBox _textBox;
		private ITextField _tfWrapper;

		public TextBox textBox
		{
			get { return _textBox; }
		}

		public ITextField tfWrapper
		{
			get { return _tfWrapper; }
		}

		public TextBoxWithLabelAbove(String labelText)
		{
			InitializeComponent();
			_label.Text = labelText;
			_tfWrapper = (ITextField)Factory.wrap(EcPlatform.WINDOWS_MOBILE, Types.ITextField_t, _textBox);
			ParentChanged += delegate(object sender, EventArgs e) {
				if (Parent == null)
				{
					return;
				}
				// In a 240-pixel-wide client area the width becomes 220, and the height stays at
				// the current 40.
				Size preferredSize = new Size(Parent.ClientSize.Width - 20, Bounds.Height);
				_label.Size = new Size(preferredSize.Width, _label.Size.Height);
				_textBox.Size = new Size(preferredSize.Width, _textBox.Size.Height);
				Size = preferredSize;
			};
		}

		private void InitializeComponent()
		{
			_label = new Label();
			_textBox = new TextBox();
			SuspendLayout();
			_label.BackColor = Color.Transparent;
			_label.Location = new Point(0, 0);
			_label.Name = "_label";
			_label.Size = new Size(220, 18);
			_textBox.Location = new Point(0, 19);
			_textBox.Name = "_textBox";
			_textBox.Size = new Size(220, 21);
			_textBox.TabIndex = 1;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.Transparent;
			Controls.Add(_textBox);
			Controls.Add(_label);
			Name = "TextBoxWithLabelAbove";
			Size = new Size(220, 40);
			ResumeLayout(false);
		}
	}
}
