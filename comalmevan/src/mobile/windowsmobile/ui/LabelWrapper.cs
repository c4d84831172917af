/*
 * Adapts a Windows Forms Label to the app's label and visibility interfaces by forwarding each
 * call to the wrapped control.
 */
namespace com.almevan.mobile.windowsmobile.ui {
using System.Windows.Forms;

public class LabelWrapper : com.almevan.mobile.ui.ILabel, com.almevan.mobile.ui.IVisibility, IWrapper 
{
	private Label label;
	
	/// <summary>
	/// The label stays null here, so setWrappedObject must run before the other methods, or they
	/// throw.
	/// </summary>
	public LabelWrapper()
	{
	}

	public LabelWrapper(Label _label)
	{
		label = _label;
	}

	public object getWrappedObject()
	{
		return label;
	}

	public void setWrappedObject(object objectToWrap)
	{
		// Null is rejected too, because 'is' is false for null.
		if (!(objectToWrap is Label))
		{
			throw new com.almevan.compatibility.java.IllegalArgumentException("objectToWrap argument is not a Label");
		}
		label = (Label)objectToWrap;
	}

	public string getText()
	{
		// A null Text reads back as an empty string.
		return label.Text != null ? label.Text : "";
	}

	public void setText(string text)
	{
		label.Text = text;
	}

	public void setTextColor(int color)
	{
		label.ForeColor = EcMobileWindowsMobile.getColor(color);
	}

	public bool isVisible()
	{
		return label.Visible;
	}

	public void setVisible(bool bVisible)
	{
		label.Visible = bVisible;
	}
}
}
