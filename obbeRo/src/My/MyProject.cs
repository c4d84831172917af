// The Visual Basic "My" part of this project: the application object whose DoEvents install.cs
// calls, and the start that runs the Install form.
using System;

namespace obbeRo.My
{
	internal static class MyProject
	{
		internal static readonly MyApplication Application = new MyApplication();
	}

	internal class MyApplication : Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
	{
		[STAThread]
		internal static void Main(string[] Args)
		{
			MyProject.Application.Run(Args);
		}

		protected override void OnCreateMainForm()
		{
			MainForm = new Install();
		}
	}
}
