namespace com.almevan.mobile.windowsmobile.ui 
{
using System;
using System.Windows.Forms;
using com.almevan.compatibility.java;

public class TextFieldWrapper : com.almevan.mobile.ui.ITextField, com.almevan.mobile.ui.ILabel, com.almevan.mobile.ui.IFocusable, com.almevan.mobile.ui.IVisibility, IWrapper
{
	protected KeyEventHandler numericKeyUpDownHandler = null;
	protected KeyPressEventHandler numericKeyPressHandler = null;
	private TextBox textBox;
	
	public TextFieldWrapper()
	{
	}

	public TextFieldWrapper(TextBox _textBox)
	{
		textBox = _textBox;
	}

	public object getWrappedObject()
	{
		return textBox;
	}

	public void setWrappedObject(object objectToWrap)
	{
		if (!(objectToWrap is TextBox))
		{
			throw new IllegalArgumentException("objectToWrap argument is not a TextBox");
		}
		textBox = (TextBox)objectToWrap;
	}

	public string getText()
	{
		return textBox.Text != null ? textBox.Text : "";
	}

	public void setText(string text)
	{
		textBox.Text = text;
	}

	public void setTextColor(int color)
	{
		textBox.ForeColor = EcMobileWindowsMobile.getColor(color);
	}

	public void setEnabled(bool bEnabled)
	{
		textBox.Enabled = bEnabled;
	}

	public bool requestFocus()
	{
		FormState.selectTabContainingWidget(textBox);

		return textBox.Focus();
	}

	public bool isVisible()
	{
		return textBox.Visible;
	}

	public void setVisible(bool bVisible)
	{
		textBox.Visible = bVisible;
	}


	/// <summary>
	/// Makes it so this form may only accept integer numbers input by the user.
	/// Used for numeric string input collection on Microsoft Windows.
	/// </summary>
	public void setInputNonNegativeInteger()
	{
		setInputNumeric(0);
	}

	/// <summary>
	/// Make it so this form may only accept currency (dollar signs) input by the user.
	/// Used for numeric string input collection on Microsoft Windows.
	/// </summary>
	public void setInputCurrency()
	{
		setInputNumeric(2);
	}

	/// <summary>
	/// Makes it so this form may only accept decimal numbers input by the user.
	/// Specify 0 for decimal precision to accept all integers.
	/// Specify 2 for the decimal precision to accept all money amounts.
	/// Used for numeric string input collection on Microsoft Windows.
	/// </summary>
	/// <param name="precision">Number of decimal points to allow to be input</param>
	public void setInputNumeric(int precision)
	{
		if (textBox != null)
		{
			if (numericKeyUpDownHandler == null)
			{
				// One handler serves both KeyDown and KeyUp; any shifted key is swallowed.
				numericKeyUpDownHandler = (object sender, KeyEventArgs e) =>
				{
					if (e.Shift)
					{
						e.Handled = true;
					}
					else
					{
				        e.Handled = processNumericKey(e.KeyCode, precision);
					}
                };
			}

			// KeyPress maps typed characters to key codes so they pass the same check; backspace
			// and tab pass through and all other characters are blocked.
			if (numericKeyPressHandler == null)
			{
				numericKeyPressHandler = (object sender, KeyPressEventArgs e) => 
				{
					switch (e.KeyChar)
					{
						case '0':
							e.Handled = processNumericKey(Keys.D0, precision);
							break;

						case '1':
							e.Handled = processNumericKey(Keys.D1, precision);
							break;

						case '2':
							e.Handled = processNumericKey(Keys.D2, precision);
							break;

						case '3':
							e.Handled = processNumericKey(Keys.D3, precision);
							break;

						case '4':
							e.Handled = processNumericKey(Keys.D4, precision);
							break;

						case '5':
							e.Handled = processNumericKey(Keys.D5, precision);
							break;

						case '6':
							e.Handled = processNumericKey(Keys.D6, precision);
							break;

						case '7':
							e.Handled = processNumericKey(Keys.D7, precision);
							break;

						case '8':
							e.Handled = processNumericKey(Keys.D8, precision);
							break;

						case '9':
							e.Handled = processNumericKey(Keys.D9, precision);
							break;

						case '.':
							e.Handled = processNumericKey(Keys.Decimal, precision);
							break;

						case '\b':
						case '\t':
							e.Handled = false;
							break;

						default:
							e.Handled = true;
							break;
					}
                };
			}

			// Each call adds the handlers again, so calling this more than once subscribes them
			// twice. The precision used is the one from the first call, since the handlers are
			// created only once.
			textBox.KeyDown += numericKeyUpDownHandler;
            textBox.KeyUp += numericKeyUpDownHandler;
			textBox.KeyPress += numericKeyPressHandler;
		}
	}

	/// <summary>
	/// Returns true when the key should be blocked. Navigation keys always pass; a second decimal
	/// point, or any decimal point when precision is 0, is blocked.
	/// </summary>
	protected bool processNumericKey(Keys keyCode, int precision)
	{
		bool bBlockKey = true;
		
		try
		{
            bool bNavigationKey = false;
			
			switch (keyCode)
			{
				case Keys.Back:
				case Keys.Tab:
				case Keys.Left:
				case Keys.Right:
					bBlockKey = false;
                    bNavigationKey = true;
					break;

				case Keys.D0:
				case Keys.D1:
				case Keys.D2:
				case Keys.D3:
				case Keys.D4:
				case Keys.D5:
				case Keys.D6:
				case Keys.D7:
				case Keys.D8:
				case Keys.D9:
				case Keys.NumPad0:
				case Keys.NumPad1:
				case Keys.NumPad2:
				case Keys.NumPad3:
				case Keys.NumPad4:
				case Keys.NumPad5:
				case Keys.NumPad6:
				case Keys.NumPad7:
				case Keys.NumPad8:
				case Keys.NumPad9:
					bBlockKey = false;
					break;

				case Keys.Decimal:
				case Keys.OemPeriod:
					bBlockKey = (precision <= 0) || (textBox != null && (textBox.Text.IndexOf('.') != -1));
					break;

                default:
					bBlockKey = true;
					break;
			}
			
			// Once a decimal point exists, a digit is blocked when the digits after it already
			// reach precision. For example, with "1.25" and precision 2: 4 - 1 = 3 > 2, so a new
			// digit is blocked.
			if (!bBlockKey && !bNavigationKey && precision > 0 && textBox != null)
			{
				int decimalPoint = textBox.Text.IndexOf('.');
				
				if (decimalPoint >= 0)
				{
					bBlockKey = (textBox.Text.Length - decimalPoint) > precision;
				}
			}
		}
		catch(Exception ex)
		{
			bBlockKey = true;
			ex.printStackTrace();
		}
		
		return bBlockKey;
	}
}
}
