using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Summary description for TextBoxWithLabel.
	/// </summary>
	public class TextBoxWithLabel : System.Windows.Forms.UserControl, ITextField, ILabel, IFocusable, IVisibility
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label _label;
		private System.Windows.Forms.TextBox _textBox;

		private ITextField _tfWrapper;
		private Size _preferredSize;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
		    if( disposing && components != null )
		    {
			components.Dispose();
		    }
		    base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
	  private void InitializeComponent()
		{
			this._label = new System.Windows.Forms.Label();
			this._textBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _label
			// 
			this._label.Location = new System.Drawing.Point(0, 0);
			this._label.Name = "_label";
			this._label.Size = new System.Drawing.Size(70, 20);
			// 
			// _textBox
			// 
			this._textBox.Location = new System.Drawing.Point(76, 0);
			this._textBox.Name = "_textBox";
			this._textBox.Size = new System.Drawing.Size(144, 21);
			this._textBox.TabIndex = 1;
			// 
			// TextBoxWithLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this._textBox);
			this.Controls.Add(this._label);
			this.Name = "TextBoxWithLabel";
			this.Size = new System.Drawing.Size(220, 21);
			this.ResumeLayout(false);

		}
		#endregion

		public System.Windows.Forms.Label label
		{
			get { return _label; }
		}

		public System.Windows.Forms.TextBox textBox
		{
			get { return _textBox; }
		}

		public ITextField tfWrapper
		{
			get { return _tfWrapper; }
		}
		
		/// <summary>
		/// Empty until the control is first parented.
		/// </summary>
		public Size preferredSize
		{
			get { return _preferredSize; }
		}

		public TextBoxWithLabel(string labelText)
		{
			InitializeComponent();

			_label.Text = labelText;

			// All ITextField calls below go through this wrapper, except requestFocus, which
			// focuses the inner text box directly.
			_tfWrapper = (ITextField)Factory.wrap(EcPlatform.WINDOWS_MOBILE, typeof(ITextField), _textBox);

			//! why don't the previous until we actually parent initialized then, 
			//! it looks like it doesn't have the width that we want at this point.
			this.ParentChanged += delegate(object sender, EventArgs e) 
			{ 
				// Being removed from a parent also raises ParentChanged, and there is no parent
				// width to use then.
				if (this.Parent == null)
				{
					return;
				}
				// The width is taken only once a parent exists, because before that the control
				// lacks the width wanted; it fills the parent less 20 pixels, e.g. a 240-wide
				// parent gives 220, and keeps the text box height.
				_preferredSize = new Size(this.Parent.Bounds.Width - 20, _textBox.Bounds.Height); 
				this.Size = _preferredSize;
			};
		}

		//start of ITextField methods...
		//begin \com.almevan.mobile.ui.ITextField
		public string getText()
		{
			return _tfWrapper.getText();
		}

		public void setText(string text)
		{
			_tfWrapper.setText(text);
		}
		
		public void setTextColor(int color)
		{
			_tfWrapper.setTextColor(color);
		}

		public void setEnabled(bool bEnabled)
		{
			_tfWrapper.setEnabled(bEnabled);
		}

		public bool requestFocus()
		{
			return _textBox.Focus();
		}
		//end \com.almevan.mobile.ui.ITextField

		//begin \com.almevan.mobile.ui.IVisibility
		public bool isVisible()
		{
			return Visible;
		}

		public void setVisible(bool bVisible)
		{
			Visible = bVisible;
		}
		//end \com.almevan.mobile.ui.IVisibility
		//...end of ITextField methods
	}
}
