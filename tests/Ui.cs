using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

// Test helpers: read and write the fields of the programs' own classes, and answer the modal
// dialogs they open.
static class Ui
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

	public static T Get<T>(object o, string name)
	{
		for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, All);
			if (f != null) return (T)f.GetValue(o is Type ? null : o);
			PropertyInfo p = t.GetProperty(name, All);
			if (p != null) return (T)p.GetValue(o is Type ? null : o, null);
		}
		throw new MissingMemberException(o.ToString(), name);
	}

	public static object Call(object o, string name, params object[] args)
	{
		for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
				if (m.Name == name && m.GetParameters().Length == args.Length)
					return m.Invoke(o is Type ? null : o, args);
		throw new MissingMethodException(o.ToString(), name);
	}

	// Runs act; every modal dialog it opens is closed (answered with the button whose text is
	// answer, else its default) and the text it showed is returned, one entry a dialog.
	public static List<string> Answering(Action act, string answer = null)
	{
		List<string> shown = new List<string>();
		Timer timer = new Timer { Interval = 300 };
		timer.Tick += delegate
		{
			foreach (Form f in new List<Form>(EnumerateForms()))
			{
				if (!f.Modal || !f.Visible) continue;
				FieldInfo text = f.GetType().GetField("msgbox_text", All);
				shown.Add(text != null ? (string)text.GetValue(f) : f.Text);
				Button b = FindButton(f, answer);
				if (b != null) b.PerformClick(); else f.Close();
			}
		};
		timer.Start();
		try { act(); } finally { timer.Stop(); timer.Dispose(); }
		return shown;
	}

	// Answers the next edit dialog (the program's EcEditDialog) by typing text and pressing OK.
	public static void AnswerEdit(string text)
	{
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += delegate
		{
			foreach (Form f in new List<Form>(EnumerateForms()))
			{
				if (f.Visible && f.GetType().Name == "EcEditDialog")
				{
					timer.Stop();
					timer.Dispose();
					f.Controls.Find("editBox", true)[0].Text = text;
					((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
					return;
				}
			}
		};
		timer.Start();
	}

	// One stroke on a signature pad, drawn with the mouse.
	public static void Sign(Control pad)
	{
		Call(pad, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
		Call(pad, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 60, 40, 0));
		Call(pad, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 120, 20, 0));
		Call(pad, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 120, 20, 0));
	}

	static IEnumerable<Form> EnumerateForms()
	{
		foreach (Form f in Application.OpenForms) yield return f;
	}

	static Button FindButton(Control c, string text)
	{
		if (text == null) return null;
		foreach (Control child in c.Controls)
		{
			if (child is Button && child.Text.Replace("&", "") == text) return (Button)child;
			Button b = FindButton(child, text);
			if (b != null) return b;
		}
		return null;
	}
}
