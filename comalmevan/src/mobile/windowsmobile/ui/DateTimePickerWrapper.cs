using System;
using System.Windows.Forms;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Adapts a DateTimePicker as a date picker or a time picker. The Type given (IDatePicker or
	/// ITimePicker) sets how the picker shows its value: a date picker the short date, a time
	/// picker the time in format, "HH:mm" when none is given.
	/// </summary>
	public class DateTimePickerWrapper : IDatePicker, ITimePicker
	{
		private DateTimePicker picker;
		private String timeFormat;

		public DateTimePickerWrapper(DateTimePicker _picker, Type pickerType) : this(_picker, pickerType, "HH:mm")
		{
		}

		public DateTimePickerWrapper(DateTimePicker _picker, Type pickerType, String format)
		{
			picker = _picker;
			timeFormat = format;
			if (pickerType == Types.ITimePicker_t)
			{
				picker.Format = DateTimePickerFormat.Custom;
				picker.CustomFormat = timeFormat;
			}
			else
			{
				picker.Format = DateTimePickerFormat.Short;
			}
		}

		// IDatePicker
		public Date getDate()
		{
			return new Date(picker.Value);
		}

		/// <summary>
		/// The date as EcUtil.getDateStr gives it, e.g. 07/11/2010.
		/// </summary>
		public String getDateString()
		{
			return EcUtil.getDateStr(getDate());
		}

		public void setDate(Date date)
		{
			picker.Value = date.getDateTime();
		}

		/// <summary>
		/// The string is parsed in the current culture; a bad one throws and the picker keeps its
		/// value.
		/// </summary>
		public void setDate(String date)
		{
			picker.Value = DateTime.Parse(date);
		}

		// ITimePicker
		public Date getTime()
		{
			return new Date(picker.Value);
		}

		public String getTimeString()
		{
			return picker.Value.ToString(timeFormat);
		}

		public void setTime(Date time)
		{
			picker.Value = time.getDateTime();
		}

		public void setTime(String time)
		{
			picker.Value = DateTime.Parse(time);
		}
	}
}
