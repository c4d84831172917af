using System;
using System.Windows.Forms;

using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Adapts a Windows Forms Button to the shared button and label interfaces. A click calls the
	/// listener, if one is set, with the data last given to setData.
	/// </summary>
	public class ButtonWrapper : IButton, ILabel, IVisibility
	{
		private Button button;
		private ButtonListener listener;
		private String data;

		public ButtonWrapper(Button _button)
		{
			button = _button;
			button.Click += new EventHandler(buttonClicked);
		}

		public ButtonWrapper(Button _button, ButtonListener _listener) : this(_button)
		{
			listener = _listener;
		}

		private void buttonClicked(object sender, EventArgs e)
		{
			if (listener != null)
			{
				listener(data);
			}
		}

		public String getText()
		{
			return button.Text != null ? button.Text : "";
		}

		public void setText(String text)
		{
			button.Text = text;
		}

		public void setTextColor(int color)
		{
			button.ForeColor = EcMobileWindowsMobile.getColor(color);
		}

		public void setEnabled(bool bEnabled)
		{
			button.Enabled = bEnabled;
		}

		public void setVisible(bool bVisible)
		{
			button.Visible = bVisible;
		}

		/// <summary>
		/// Replaces the listener; null leaves the button doing nothing.
		/// </summary>
		public void setListener(ButtonListener _listener)
		{
			listener = _listener;
		}

		public void setData(String _data)
		{
			data = _data;
		}
	}
}
