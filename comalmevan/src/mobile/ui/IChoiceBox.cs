using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A drop-down list; each entry has display text and an attached object.
	/// </summary>
	public interface IChoiceBox
	{
		int append(Object obj);
		/// <summary>
		/// Shows text (or obj's string form when text is null); getObject gives obj back.
		/// </summary>
		int append(String text, Object obj);
		void insert(int index, Object obj);
		void insert(int index, String text, Object obj);
		void delete(int index);
		void deleteAll();
		int size();
		/// <summary>
		/// Null for an index out of range.
		/// </summary>
		Object getObject(int index);
		String getString(int index);
		int getSelectedIndex();
		void setSelectedIndex(int index);
		Object getSelectedObject();
		String getSelectedString();
		bool isEnabled();
		void setEnabled(bool bEnabled);
		bool isVisible();
		void setVisible(bool bVisible);
		bool requestFocus();
	}
}
