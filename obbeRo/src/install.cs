/*
 * Drives a desktop installer form that copies CAB packages embedded in the assembly into a folder
 * under the sync software's install directory, then hands each one to the Windows CE application
 * manager. The constructor builds fixed DeviceItem and ProcessorItem records. Install_Load fills
 * the device list, and selecting a device (cbDevice_Select) decides which install checkboxes are
 * enabled and checked. Clicking Install runs InstallProgram, which finds the manager and the
 * target directory in the registry and then calls InstallCAB once for each enabled, checked option
 * in a fixed order. InstallCAB extracts the CAB and INI through WriteResourceToDisk, starts the
 * manager on the INI, shows instructions, and pumps messages until the manager exits, while
 * bInstalling blocks re-entry.
 */
using System.Diagnostics;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace obbeRo
{
	public partial class Install : System.Windows.Forms.Form
	{
		[DllImport("rapi.dll", CharSet = CharSet.Unicode)]
		public static extern int CeCopyFile(ref string src, ref string dst, ref bool bFailIfExists);
		
		/// <summary>
		/// The device and processor records are built before InitializeComponent and before Load
		/// fires, so they exist when Install_Load adds them to cbDevice.
		/// </summary>
		public Install() {
			Load += new System.EventHandler(Install_Load);
			
			// Processors
			CPU_ARMv4i_CE5 = new ProcessorItem("ARM v4i", NETCFv35_WM_ARMv4i_CAB, NETCFv35_WM_ARMv4i_INI);

			// Devices
			Dev_Symbol = new DeviceItem("Symbol (Motorola) Device w/scanner", LORRALOR_MC9097, GPS_Support.YES, ref CPU_ARMv4i_CE5);			
			// Has no processor argument, so processorItem stays null. cbDevice_Select disables the
			// framework box for this device, so InstallProgram never needs a processor for it.
			Dev_WinCE_65 = new DeviceItem("Windows Mobile 6.5 Device", LORRALOR_WM6, GPS_Support.YES);
			Dev_WinCE_5 = new DeviceItem("Windows Mobile 5/6 Device", LORRALOR_WM5, GPS_Support.YES, ref CPU_ARMv4i_CE5);
			
			toolTip = new System.Windows.Forms.ToolTip();
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		// Set while an install runs: the application manager's wait pumps messages, and a click
		// on Install or Exit meanwhile is ignored.
		private bool bInstalling;

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			if (!bInstalling)
			{
				Close();
			}
		}
		
		/// <summary>
		/// The finally clears the flag even when InstallProgram throws, for example on a missing
		/// resource, so later clicks still work.
		/// </summary>
		private void btnInstall_Click(object sender, System.EventArgs e)
		{
			if (bInstalling)
			{
				return;
			}
			bInstalling = true;
			try
			{
				InstallProgram();
			}
			finally
			{
				bInstalling = false;
			}
		}
		
		/// <summary>
		/// Runs on every CheckStateChanged of chkGPS, including changes made in code by
		/// cbDevice_Select. Unchecking GPS also clears chkEcGPSTest, so InstallProgram, which tests
		/// both Enabled and Checked, skips the GPS sample.
		/// </summary>
		private void chkHasGPS_Checked(object sender, System.EventArgs e)
		{
			chkEcGPSTest.Enabled = chkGPS.Checked;
			if (!chkEcGPSTest.Enabled)
				chkEcGPSTest.Checked = false;
		}
		
		/// <summary>
		/// Warns only when the box ends up unchecked for a selected device other than Dev_WinCE_65,
		/// using DeviceItem's value comparison. cbDevice_Select unchecks this box only for
		/// Dev_WinCE_65, so switching devices does not raise the warning.
		/// </summary>
		private void chkNetCompactFramework_Checked(object sender, System.EventArgs e)
		{
			DeviceItem thisItem = cbDevice.SelectedItem as DeviceItem;
			
			if (thisItem != null && thisItem != Dev_WinCE_65)
			{
				if (!chkNetCompactFramework.Checked)
				{
					Interaction.MsgBox("lorraLor requires version 3.5 (or greater) of the .NET Compact Framework." + "\r\n\r\n" + "You must install .NET Compact Framework 3.5 if it isn't already installed on the device.", MsgBoxStyle.Exclamation, "Warning");
				}
			}
			
		}

		/// <summary>
		/// Every control is first reset to a default, and then each device branch adjusts it.
		/// Example: for Dev_WinCE_65 the framework box is unchecked and disabled and symbol
		/// libraries are cleared, while hasGPS YES leaves chkGPS checked and disabled. A null or
		/// unrecognised selection falls to the last branch, which disables Install.
		/// </summary>
		private void cbDevice_Select(object sender, System.EventArgs e)
		{
			DeviceItem thisItem = cbDevice.SelectedItem as DeviceItem;
			
			chkGPS.Checked = true;
			chkGPS.Enabled = false;
			chkLorraLor.Enabled = true;
			chkNetCompactFramework.Enabled = true;
			// Disabled by default, and only the Dev_Symbol branch enables it again, so
			// InstallProgram's Enabled test limits these libraries to that device.
			chkSymbolLibraries.Enabled = false;
			chkErrorMessages.Enabled = true;
			btnInstall.Enabled = true;
			
			if (thisItem != null)
			{
				// YES checks the box and NO or MAYBE unchecks it, but only MAYBE lets the user
				// change it. Setting Checked fires chkHasGPS_Checked, which updates chkEcGPSTest.
				chkGPS.Checked = thisItem.hasGPS == GPS_Support.YES;
				chkGPS.Enabled = thisItem.hasGPS == GPS_Support.MAYBE;
			}

			if (thisItem == Dev_Symbol)
			{
				chkNetCompactFramework.Checked = true;
				chkErrorMessages.Checked = true;
				chkSymbolLibraries.Enabled = true;
			}
			else if (thisItem == Dev_WinCE_65)
			{
				chkNetCompactFramework.Checked = false;
				chkNetCompactFramework.Enabled = false;
				chkSymbolLibraries.Checked = false;
			}
			else if (thisItem == Dev_WinCE_5)
			{
				chkNetCompactFramework.Checked = true;
				chkErrorMessages.Checked = true;
				chkSymbolLibraries.Checked = false;
			}
			else
			{
				chkLorraLor.Enabled = false;
				chkNetCompactFramework.Enabled = false;
				chkSymbolLibraries.Checked = false;
				chkErrorMessages.Enabled = false;
				btnInstall.Enabled = false;
			}
		}


		/// <summary>
		/// Read the embedded resources from the assembly 
		///   Write out to a given path
		/// </summary>
		/// <remarks>
		/// parameters:
		///  path - there has to be a path in which to exchange 
		///   with CE -- and the Execute method can run from
		///   that path.
		///  resourceName -- what the resource file is named
		///   and how it is defined in the Solution Explorer.
		///  fileName - determines how the file is to be 
		///   named as it is exchanged with CE.  
		/// </remarks>
		private void WriteResourceToDisk(string path, string resourceName, string fileName)
		{
			string filePath;
			long length;
			Stream s;
			BinaryReader r;
			BinaryWriter w;
			
			filePath = path + "\\" + fileName;
			SetMessage("Extracting resource " + resourceName + " to file " + filePath);
			// The resource name is the "obbeRo." prefix plus the file name, for example
			// "obbeRo.GpsSample.CAB". The lookup is case-sensitive and returns null when there is
			// no match.
			s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
			// The whole resource is read into memory at once, and Convert.ToInt32 throws
			// OverflowException for a stream larger than int.MaxValue bytes. File.Create replaces
			// any existing file of that name, so repeated installs overwrite earlier extracts.
			length = s.Length;
			r = new BinaryReader(s);
			w = new BinaryWriter(File.Create(filePath));
			
			w.Write(r.ReadBytes(System.Convert.ToInt32(length)));
			w.Close();
			// Closing the reader also closes the resource stream underneath it.
			r.Close();
			
			SetMessage("");
		}

		/// <summary>
		/// The result is empty only when the registry key is absent, and InstallProgram treats an
		/// empty result as "directory not found".
		/// </summary>
		private string GetAppInstallDirectory()
		{
			RegistryKey key;
			string s = "";
			
			key = Registry.LocalMachine.OpenSubKey(ACTIVESYNC_INSTALL_PATH);
			if (key != null)
			{
				// Example: an InstalledDir of "C:\Sync" gives "C:\Sync\lorraLorPC2".
				string InstallDir = System.Convert.ToString(key.GetValue("InstalledDir"));
				s = (InstallDir + APP_SUBDIR);
				key.Close();
			}

			return s;
		}


		/// <summary>
		/// Checks three things in order: a device is selected, the application manager is
		/// registered, and the target directory is known. Any failure shows a message and installs
		/// nothing. After that, each option installs only when its box is enabled and checked, in
		/// this order: framework, device libraries, error messages, main application, GPS sample.
		/// Each InstallCAB call waits for the manager to exit before the next one starts.
		/// </summary>
		private void InstallProgram()
		{
			string ActiveSyncInstallPath;
			string appMgrPath;
			RegistryKey appMgrKey;
			DeviceItem thisDevice = cbDevice.SelectedItem as DeviceItem;
			ProcessorItem Processor = null;
			
			appMgrKey = Registry.LocalMachine.OpenSubKey(CEAPPMGR_PATH);
			
			if (thisDevice == null)
			{
				Interaction.MsgBox("Please Select a Device", MsgBoxStyle.OkOnly, null);
			}
			else if (appMgrKey == null)
			{
				SetMessage("This machine does not have ActiveSync installed.  Please install ActiveSync to install programs to the device. Microsoft ActiveSync can be optained from this url http://www.microsoft.com/downloads/xxx");
				Interaction.MsgBox("This machine does not have ActiveSync installed.", MsgBoxStyle.Critical, null);
			}
			else
			{
				// Manifest resource names are built in InstallCAB as this prefix, a dot, and the
				// file name.
				string ResourcePrefix = "obbeRo";
				
				// The key's default (unnamed) value holds the manager's executable path, which
				// InstallCAB runs.
				appMgrPath = System.Convert.ToString(appMgrKey.GetValue(""));
				appMgrKey.Close();
				ActiveSyncInstallPath = GetAppInstallDirectory();
				if (ActiveSyncInstallPath.Length == 0)
				{
					SetMessage("Can not find ActiveSync Installation Directory.  Please contact your system administrator. Microsoft ActiveSync is installed, but the registry setting for its InstalledDir is invalid. Perhaps reinstall Microsoft ActiveSync.");
					Interaction.MsgBox("Can not find ActiveSync Installation Directory", MsgBoxStyle.Critical, null);
				}
				else
				{
					// Create a directory to cradle copy this program
					// if it doesn't already exist.
					if (!Directory.Exists(ActiveSyncInstallPath))
					{
						Directory.CreateDirectory(ActiveSyncInstallPath);
					}
					
					// This is null for Dev_WinCE_65, but the framework box is disabled for that
					// device, so the null branch below is not reached through it.
					Processor = thisDevice.processorItem;
					
					if (this.chkNetCompactFramework.Enabled && this.chkNetCompactFramework.Checked)
					{
						if (Processor == null)
						{
							Interaction.MsgBox("Unable to determine processor for device." + Constants.vbCrLf + ".NET Compact Framework will NOT be installed.", MsgBoxStyle.Critical, null);
						}
						else
						{
							InstallCAB(ActiveSyncInstallPath, appMgrPath, ResourcePrefix, Processor.NetCFCabFile, Processor.NetCFIniFile);
						}
					}
					
					if (this.chkSymbolLibraries.Enabled && this.chkSymbolLibraries.Checked)
					{
						if (thisDevice == Dev_Symbol)
						{
							InstallCAB(ActiveSyncInstallPath, appMgrPath, ResourcePrefix, SYMBOL_LIBS_CAB, SYMBOL_LIBS_INI);
						}
						else
						{
							Interaction.MsgBox("Not installing Symbol Libraries.", MsgBoxStyle.OkOnly, null);
						}
					}
						
					if (this.chkErrorMessages.Enabled && this.chkErrorMessages.Checked)
					{
						InstallCAB(ActiveSyncInstallPath, appMgrPath, ResourcePrefix, NETCFv35_MESSAGES_CAB, NETCFv35_MESSAGES_INI);
					}
					
					if (chkLorraLor.Enabled && chkLorraLor.Checked)
					{
						// The three device constants hold the same name, so every listed device
						// installs the same main package.
						String CabName = thisDevice.lorraLorCabName;
						
						// Example: "lorraLorWindowsMobile" becomes "lorraLorWindowsMobile_NoGPS",
						// so the files are "lorraLorWindowsMobile_NoGPS.CAB" and
						// "lorraLorWindowsMobile_NoGPS.ini", both looked up under the "obbeRo."
						// prefix.
						if (thisDevice.bIsGenericDevice && !chkGPS.Checked)
							CabName += "_NoGPS";
						
						InstallCAB(ActiveSyncInstallPath, appMgrPath, ResourcePrefix, CabName + ".CAB", CabName + ".ini");
					}
					if (this.chkEcGPSTest.Enabled && this.chkEcGPSTest.Checked)
					{
						InstallCAB(ActiveSyncInstallPath, appMgrPath, ResourcePrefix, ECGPS_SAMPLE_CAB, ECGPS_SAMPLE_INI);
					}
				}
			}
		}
		
		private void InstallCAB(string ActiveSyncInstallPath, string appMgrPath, string ResourcePrefix, string CabName, string IniName)
		{
			
			WriteResourceToDisk(ActiveSyncInstallPath, ResourcePrefix + "." + CabName, CabName);
			WriteResourceToDisk(ActiveSyncInstallPath, ResourcePrefix + "." + IniName, IniName);

			Process process;
			
			process = new Process();
			
			process.StartInfo.FileName = appMgrPath;
			char quote = '"';
			// The INI path is wrapped in double quotes so a directory containing spaces stays a
			// single argument. Example: directory C:\Sync\lorraLorPC2 with GpsSample.ini gives the
			// argument "C:\Sync\lorraLorPC2\GpsSample.ini", quotes included.
			process.StartInfo.Arguments = quote + "" + ActiveSyncInstallPath + "\\" + IniName + "" + quote;
			
			process.StartInfo.UseShellExecute = false;

			SetMessage(Instructions(CabName));
			// Pumping messages before Start lets the instructions paint before the manager's
			// window appears.
			obbeRo.My.MyProject.Application.DoEvents();


			process.Start();
			
			// Polls every 100 ms instead of blocking on the process, so the form keeps repainting.
			// Clicks made during this loop still reach the handlers, and bInstalling exists to
			// ignore them.
			while (process.HasExited == false)
			{
				System.Threading.Thread.Sleep(100);
				obbeRo.My.MyProject.Application.DoEvents();
			}

			SetMessage("");
			
		}
		
		/// <summary>
		/// Pumps messages after each update so the text appears even during long synchronous work.
		/// </summary>
		private void SetMessage(string s)
		{
			txtMessage.Text = s;
			obbeRo.My.MyProject.Application.DoEvents();
		}

		/// <summary>
		/// Builds the guidance text for one CAB. Known names get the reinstall and install-location
		/// walkthrough. The main application is matched by prefix, so both its plain and "_NoGPS"
		/// CAB names qualify and get the wording without a cancel option. Any other CAB, such as
		/// GpsSample.CAB, gets only the first line. Case labels match exactly, so they depend on
		/// InstallCAB receiving these same constants.
		/// </summary>
		private string Instructions(string CabName)
		{
			bool RemovalEnabled;
			string AppName, ShortAppName;
			string strAllDetails = "";
			
			AppName = null;
			ShortAppName = null;
			RemovalEnabled = true;
			strAllDetails = "Execute ActiveSync install program to install " + CabName + "" + "\r\n";
			
			switch (CabName)
			{
				case NETCFv35_WM_ARMv4i_CAB:
					AppName = "Microsoft .NET Compact Framework 3.5";
					ShortAppName = ".NET CF 3.5";
					break;
				case SYMBOL_LIBS_CAB:
					AppName = "Symbol Managed Class Libraries";
					ShortAppName = "Symbol Libraries";
					break;
				case NETCFv35_MESSAGES_CAB:
					AppName = "Error Messages for Microsoft .NET Compact Framework 3.5";
					ShortAppName = ".NET CF 3.5 Error Messages";
					break;
				default:
					if (CabName.StartsWith(LORRALOR_WM5))
					{
						AppName = "almeVan Inc. lorraLor for Windows Mobile Devices";
						ShortAppName = "almeVan Inc. lorraLor";
						RemovalEnabled = false;
					}
					break;
			}
			
			if (AppName != null)
			{
				strAllDetails = strAllDetails + "If '" + AppName + "' is already installed on the device the following message box will be displayed: " + "\r\n" + "{" + "\r\n" + "Applications Already Installed" + "\r\n" + "'" + AppName + "' is already installed. Do you want to proceed with the re-install/upgrade?" + "\r\n" + "[Yes][No]" + "\r\n" + "}" + "\r\n";
				
				if (RemovalEnabled)
				{
					strAllDetails = strAllDetails + "Press Yes if you want to reinstall the program (not recommended)" + "\r\npress [No] if already installed." + "\r\nYou can then press [Cancel] from the 'Add/Remove Programs' program." + "\r\nIf you press [Yes] the .cab file will be download to the device." + "\r\n";
				}
				else
				{
					strAllDetails = strAllDetails + "Press Yes if you want to reinstall the program." + "\r\nThe .cab file will be download to the device." + "\r\n";
				}
				strAllDetails = strAllDetails + "The following screen will be displayed on the device:" + "\r\n{" + "\r\nChoose a location to install '" + AppName + "'" + "\r\n* Device [will be selected]" + "\r\n* \\Application" + "\r\n* \\Cache Disk" + "\r\nSpace Needed: 581 KB" + "\r\nSpace Available: 50563 KB [this value will vary]" + "\r\n[Install][Cancel]" + "\r\n}" + "\r\npress [Install]" + "\r\n\r\n'" + ShortAppName + "' will be installed.\r\nthe following screen should be displayed:\r\n{\r\n" + AppName + " was successfully" + "\r\ninstalled on your device." + "\r\nIf you need more storage space, you" + "\r\ncan remove installed programs." + "\r\n}\r\npress the [OK] button in the upper right corner of the screen.";
			}
			
			return strAllDetails;
		}
		
		// Initializes stuff on Window Startup 
		private void Install_Load(object sender, System.EventArgs e)
		{
			SetMessage("Microsoft ActiveSync is required" + "\r\n" + "Please cradle the device");

			// Setting SelectedItem raises SelectedValueChanged, so cbDevice_Select runs here
			// first. The settings below then override some of its choices; for example,
			// chkLorraLor starts unchecked.
			cbDevice.Items.AddRange(new object[] {Dev_WinCE_65, Dev_WinCE_5, Dev_Symbol});
			cbDevice.SelectedItem = Dev_WinCE_65;
			
			// Initial Check-mark Settings
			chkGPS.Checked = true;
			chkGPS.Enabled = false;
			chkLorraLor.Checked = false;
			chkNetCompactFramework.Checked = false;
			chkSymbolLibraries.Checked = false;
			chkEcGPSTest.Enabled = true;
			chkEcGPSTest.Checked = false;

			// tooltips
			toolTip.SetToolTip(chkNetCompactFramework, "Installs Microsoft .NET Compact Framework version 3.5");
			toolTip.SetToolTip(chkSymbolLibraries, "Installs Symbol Managed Class Libraries (symbol.all.arm.cab)");
			toolTip.SetToolTip(chkErrorMessages, "Installs Microsoft String Resources for Error Messages (NETCFv35.Messages.EN.wm.cab)");
			toolTip.SetToolTip(chkLorraLor, "Installs almeVan Mobile Application for Microsoft .NET Compact Framework version 3.5 (lorraLorWindowsMobile.cab)");
			toolTip.SetToolTip(chkEcGPSTest, "Installs almeVan program to test GPS functionality (GpsSample.CAB)");
			toolTip.SetToolTip(btnInstall, "Installs the checked items to the cradled device");
			toolTip.SetToolTip(btnExit, "Exit program without installing");
		}
	
	
	// This is where we define the .NET CF Agnostic Devices
	// the class is broken down this way to allow for easy additions
	// in the future to add new processors, operating systems, and devices.
	//
		private class ProcessorItem
		{
		
			public string text;
			public string NetCFCabFile;
			public string NetCFIniFile;
			
			public ProcessorItem(string text, string NetCFCabFile, string NetCFIniFile)
			{
				this.text = text;
				this.NetCFCabFile = NetCFCabFile;
				this.NetCFIniFile = NetCFIniFile;
			}

			/// <summary>
			/// Compares by value: two distinct ProcessorItem objects with equal text, CAB and INI
			/// strings are equal. Null on both sides gives true, and null on one side gives false.
			/// </summary>
			public static bool operator == (object otherObj, ProcessorItem thisItem)
			{
				ProcessorItem otherItem = otherObj as ProcessorItem;
	
				if (object.ReferenceEquals(otherObj, thisItem))
				{
					return true;
				}
				
				//if both are null, or both are same instance, return true.
				if (otherObj == null && (object)thisItem == null)
				{
					return true;
				}
				
				//if one is null, but not both, return false.
				if ((object)otherItem == null)
				{
					return false;
				}
				
				if ((object)thisItem == null)
				{
					return false;
				}
				
				if (otherItem.text.Equals(thisItem.text) && otherItem.NetCFCabFile.Equals(thisItem.NetCFCabFile) && otherItem.NetCFIniFile.Equals(thisItem.NetCFIniFile))
				{
					return true;
				}
				return false;
			}

			public static bool operator != (object otherObj, ProcessorItem thisItem)
			{
				// Defined as the negation of ==, so the two operators can never disagree.
				return (otherObj == thisItem) == false;
			}
			
			public override string ToString()
			{
				return text;
			}
		}
		
		/// <summary>
		/// MAYBE is the only value that leaves chkGPS editable by the user.
		/// </summary>
		protected internal enum GPS_Support
		{
			MAYBE = -1,
			NO = 0,
			YES = +1
		}
		
		private class DeviceItem
		{
		
			private string text;
			public string lorraLorCabName;
			public ProcessorItem processorItem;
			public GPS_Support hasGPS;
			public bool bIsGenericDevice;

			public DeviceItem(string text, string lorraLorCabName, GPS_Support hasGPS)
			{
				this.text = text;
				this.lorraLorCabName = lorraLorCabName;
				processorItem = null;
				this.hasGPS = hasGPS;
				// LORRALOR_MC9097, LORRALOR_WM5 and LORRALOR_WM6 share one value, so every device
				// built here, Dev_Symbol included, is marked generic.
				if (lorraLorCabName == LORRALOR_WM5 || lorraLorCabName == LORRALOR_WM6)
				{
					bIsGenericDevice = true;
				}
				else
				{
					bIsGenericDevice = false;
				}
			}
			
			/// <summary>
			/// Used for devices with a known processor. The ref argument is only read, and the
			/// reference it holds is stored unchanged.
			/// </summary>
			public DeviceItem(string text, string lorraLorCabName, GPS_Support hasGPS, ref ProcessorItem procItem) : this(text, lorraLorCabName, hasGPS)
			{
				this.processorItem = (procItem);
			}
			
			/// <summary>
			/// Compares field by field and uses ProcessorItem's value == for processorItem.
			/// cbDevice_Select and InstallProgram match the selection against the stored devices
			/// this way.
			/// </summary>
			public static bool operator == (object otherObj, DeviceItem thisItem)
			{
				DeviceItem otherItem = otherObj as DeviceItem;
				
				if (object.ReferenceEquals(otherObj, thisItem))
				{
					return true;
				}
				
				//if both are null, or both are same instance, return true.
				if (otherObj == null && (object)thisItem == null)
				{
					return true;
				}
				
				//if one is null, but not both, return false.
				if ((object)otherItem == null)
				{
					return false;
				}
				
				if ((object)thisItem == null)
				{
					return false;
				}
				
				if (otherItem.text.Equals(thisItem.text) && otherItem.lorraLorCabName.Equals(thisItem.lorraLorCabName) && otherItem.processorItem == thisItem.processorItem && otherItem.hasGPS == thisItem.hasGPS && otherItem.bIsGenericDevice == thisItem.bIsGenericDevice)
				{
					return true;
				}
				return false;
			}
			
			public static bool operator != (object otherObj, DeviceItem thisItem)
			{
				return (otherObj == thisItem) == false;
			}
			
			public override string ToString()
			{
				return text;
			}
		}
		
		/// <summary>
		/// These are subkeys read under HKEY_LOCAL_MACHINE. The default value of CEAPPMGR_PATH
		/// gives the manager's executable.
		/// </summary>
		private const string ACTIVESYNC_INSTALL_PATH = @"SOFTWARE\Microsoft\Windows CE Services";
		private const string APP_SUBDIR = @"\lorraLorPC2";
		private const string CEAPPMGR_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
		private const string LORRALOR_MC9097 = "lorraLorWindowsMobile";
		private const string LORRALOR_WM5 = "lorraLorWindowsMobile";
		private const string LORRALOR_WM6 = "lorraLorWindowsMobile";
		private const string NETCFv35_WM_ARMv4i = "NETCFv35.wm.armv4i";
		private const string NETCFv35_WM_ARMv4i_CAB = "NETCFv35.wm.armv4i.cab";
		private const string NETCFv35_WM_ARMv4i_INI = "NETCFv35.wm.armv4i.ini";

		private const string SYMBOL_LIBS_CAB = "symbol.all.arm.cab";
		private const string SYMBOL_LIBS_INI = "symbol.ini";

		private const string NETCFv35_MESSAGES = "NETCFv35.Messages.EN.wm";
		private const string NETCFv35_MESSAGES_CAB = "NETCFv35.Messages.EN.wm.cab";
		private const string NETCFv35_MESSAGES_INI = "NETCFv35.Messages.EN.wm.ini";

		private const string ECGPS_SAMPLE_CAB = "GpsSample.CAB";
		private const string ECGPS_SAMPLE_INI = "GpsSample.ini";
		private const string CPU_SELECT = "-- Select a Processor --";

		/// <summary>
		/// Created once in the constructor, and cbDevice holds these same instances as its items.
		/// </summary>
		private Install.ProcessorItem CPU_ARMv4i_CE5;
		private Install.DeviceItem Dev_Symbol;
		private Install.DeviceItem Dev_WinCE_65;
		private Install.DeviceItem Dev_WinCE_5;
		private ToolTip toolTip;

	}

}
