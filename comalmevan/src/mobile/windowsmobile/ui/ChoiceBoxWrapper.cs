/*
 * Adapts a Windows Forms ComboBox to the shared choice-box, text-field, focus and visibility
 * interfaces, forwarding each call to the wrapped control. Items added with a text and a data
 * object are stored as private ChoiceBoxItemInternal pairs: the combo box shows the text, and
 * getObject unwraps the data. Items added as bare objects are stored and returned as they are. The
 * combo box comes from the constructor or setWrappedObject and must be set before any other call.
 */
using System;
using System.Windows.Forms;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/**
 * Adapter that allows a .NET ComboBox to be used like a ChoiceBox
 *
 * ASSUMES: DropDownStyle = ComboBoxStyle.DropDown;
 */
	public class ChoiceBoxWrapper : IChoiceBox, ITextField, ILabel, IFocusable, IVisibility, IWrapper
	{
		private ComboBox _combobox;
	
		// wrapping infrastructure
		public ChoiceBoxWrapper() {}
		public ChoiceBoxWrapper(ComboBox cb) { _combobox = cb; }
		public object getWrappedObject() { return _combobox; }
		public void setWrappedObject(object objectToWrap)
		{
			if(!(objectToWrap is ComboBox))
				throw new IllegalArgumentException("objectToWrap argument is not a ComboBox");
			_combobox = (ComboBox)objectToWrap;
		}

		// IChoiceBox
		public void insert(int index, String text, Object obj)
		{
			// With no text but a data object, the object's string form becomes the shown text;
			// with both null the item is stored with null text.
			if(text == null && obj != null) 
				text = JavaObjectExtensions.toString(obj);
			insert(index, new ChoiceBoxItemInternal(text, obj));
		}

		/// <summary>
		/// Stores obj as is, so getObject returns it unchanged rather than unwrapping it.
		/// </summary>
		public void insert(int index, object obj)
		{
			_combobox.Items.Insert(index, obj);
		}
		public int append(String text, Object obj)
		{
			if(text == null && obj != null)
				text = JavaObjectExtensions.toString(obj);
			return append(new ChoiceBoxItemInternal(text, obj));
		}

		public int append(Object obj)
		{
			return _combobox.Items.Add(obj);
		}

		public void delete(int index) { _combobox.Items.RemoveAt(index); }
		public void deleteAll() 
		{
			_combobox.Items.Clear(); 
		}
	
		public int getSelectedIndex() { return _combobox.SelectedIndex; }
		public Object getSelectedObject()
		{
			return getObject(getSelectedIndex()); 
		}
		public String getSelectedString()
		{
			return getString(getSelectedIndex());
		}
		/// <summary>
		/// Any index outside 0..Count-1 gives null, so with nothing selected (SelectedIndex -1)
		/// getSelectedObject returns null.
		/// </summary>
		public Object getObject(int index)
		{
			Object result = null;
			if(0 <= index && index < _combobox.Items.Count) 
			{
				result = _combobox.Items[index];
				if(result is ChoiceBoxItemInternal)
					result = ((ChoiceBoxItemInternal)result).data;
			}
			return result;
		}
		/// <summary>
		/// For a paired item, the string form is the item's ToString, which returns its stored text
		/// rather than the data's string.
		/// </summary>
		public String getString(int index)
		{
			Object obj = null;
			if(0 <= index && index < _combobox.Items.Count) 
				obj = _combobox.Items[index];
			if(obj != null) 
				return JavaObjectExtensions.toString(obj);
			return null; 
		}
	
		public bool isEnabled() { return _combobox.Enabled; }
		public void setEnabled(bool bEnabled) { _combobox.Enabled = bEnabled; }
		public void setSelectedIndex(int index) { _combobox.SelectedIndex = index; }
		public int size() { return _combobox.Items.Count; }
	

		// ITextField
		public String getText()
		{
			// Never returns null; a null Text comes back as an empty string.
			if(_combobox.Text != null) 
				return _combobox.Text;
			return ""; 
		}
		public void setText(String text) 
		{
			// Text is only written in DropDown style; in any other style the call does nothing.
			if(_combobox.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown)
				_combobox.Text = text;
		}
		public void setTextColor(int color) 
		{
			_combobox.ForeColor = EcMobileWindowsMobile.getColor(color);
		}
		public bool requestFocus() { return _combobox.Focus(); }



		// others IVisibility
		public bool isVisible() { return _combobox.Visible; }
		public void	setVisible(bool bVisible) { _combobox.Visible = bVisible; } 


		// helper classes
		private class ChoiceBoxItemInternal 
		{ 
			/// <summary>
			/// Shown text; returned by both string conversions so the combo box and the Java-style
			/// toString agree.
			/// </summary>
			internal String text; 
			internal Object data;
			internal ChoiceBoxItemInternal(String text, Object data) 
			{ 
				this.text = text; 
				this.data = data;
			}
			public String toString() { return this.text; }
			public override String ToString() { return this.text; }
		}
	}
}
