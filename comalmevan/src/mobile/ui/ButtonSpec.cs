using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// One button of a dialog: its text and the listener its press calls. Ok, Cancel, Yes and No
	/// carry their usual text; EcAlertDialog picks the message box buttons from the texts.
	/// </summary>
	public class ButtonSpec
	{
		protected String text;
		protected ButtonListener listener;

		public ButtonSpec(String text, ButtonListener listener)
		{
			this.text = text;
			this.listener = listener;
		}

		/// <summary>
		/// data is not kept: the listener gets the dialog's own data (EcAlertDialog).
		/// </summary>
		public ButtonSpec(String text, Object data, ButtonListener listener) : this(text, listener)
		{
		}

		public String getText()
		{
			return text;
		}

		/// <summary>
		/// Null when the press only closes the dialog.
		/// </summary>
		public ButtonListener getListener()
		{
			return listener;
		}

		public void setListener(ButtonListener listener)
		{
			this.listener = listener;
		}

		public class Ok : ButtonSpec
		{
			public Ok(ButtonListener listener) : base("OK", listener) {}
			public Ok(Object data, ButtonListener listener) : base("OK", data, listener) {}
		}

		public class Cancel : ButtonSpec
		{
			/// <summary>
			/// A Cancel that only closes the dialog.
			/// </summary>
			public static readonly Cancel NoOp = new Cancel();

			public Cancel() : base("Cancel", null) {}
			public Cancel(ButtonListener listener) : base("Cancel", listener) {}
			public Cancel(Object data, ButtonListener listener) : base("Cancel", data, listener) {}
		}

		public class Yes : ButtonSpec
		{
			public Yes(ButtonListener listener) : base("Yes", listener) {}
		}

		public class No : ButtonSpec
		{
			/// <summary>
			/// A No that only closes the dialog.
			/// </summary>
			public static readonly No NoOp = new No();

			public No() : base("No", null) {}
			public No(ButtonListener listener) : base("No", listener) {}
		}
	}
}
