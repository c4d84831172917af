// Stand-in for Microsoft.WindowsMobile.Forms.CameraCaptureDialog and its enums
// (Microsoft.WindowsMobile.Forms.dll of the Windows Mobile SDK). There is no camera: "taking" a
// picture copies the picture file named by the CAMERA_PICTURE environment variable to
// InitialDirectory/DefaultFileName. Without that setting the user has cancelled.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
	public enum CameraCaptureMode
	{
		Still = 0
	}

	public enum CameraCaptureStillQuality
	{
		Low = 1
	}

	public enum CameraCaptureVideoTypes
	{
		Standard = 1
	}

	public class CameraCaptureDialog : Component
	{
		private string fileName;

		public Form Owner { get; set; }
		public string InitialDirectory { get; set; }
		public string DefaultFileName { get; set; }
		public string Title { get; set; }
		public CameraCaptureVideoTypes VideoTypes { get; set; }
		public Size Resolution { get; set; }
		public CameraCaptureStillQuality StillQuality { get; set; }
		public TimeSpan VideoTimeLimit { get; set; }
		public CameraCaptureMode Mode { get; set; }

		/// <summary>The picture taken, once ShowDialog has returned OK.</summary>
		public string FileName {
			get { return(fileName); }
		}

		public DialogResult ShowDialog()
		{
			string picture = Environment.GetEnvironmentVariable("CAMERA_PICTURE");
			if (String.IsNullOrEmpty(picture))
			{
				return(DialogResult.Cancel);
			}
			fileName = Path.Combine(InitialDirectory, DefaultFileName);
			File.Copy(picture, fileName, true);
			return(DialogResult.OK);
		}
	}
}
