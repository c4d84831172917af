/*
 * Sets up a fake ActiveSync for the installer form and checks which CAB files its Install button
 * puts in place. The constructor writes the App Paths and Windows CE Services registry keys and an
 * environment variable, all pointing into a fresh temp folder, then shows the form. Each test
 * picks a device and check boxes, clicks Install and reads the resulting files. Dispose closes the
 * form and removes the App Paths key and the temp folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using obbeRo;
using Xunit;

// The installer's job: pick a device and components and install them through ActiveSync (its
// stand-in, stubs/CeAppMgr, which copies each CAB into the device folder).
[Collection("ui")]
public class InstallTests : IDisposable
{
	/// <summary>
	/// The default value of this key names the CEAPPMGR.exe built beside the tests; deleting the
	/// key makes the form report that ActiveSync is missing.
	/// </summary>
	const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
	const string CeServices = @"SOFTWARE\Microsoft\Windows CE Services";
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own folder and sees no
	/// files from another test.
	/// </summary>
	readonly string home = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
	readonly Install form = new Install();

	public InstallTests()
	{
		using (RegistryKey k = Registry.LocalMachine.CreateSubKey(AppPaths))
			k.SetValue("", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CEAPPMGR.exe"));
		using (RegistryKey k = Registry.LocalMachine.CreateSubKey(CeServices))
			k.SetValue("InstalledDir", Path.Combine(home, "ActiveSync"));
		Environment.SetEnvironmentVariable("CEAPPMGR_DEVICE_DIR", Path.Combine(home, "Device"));
		form.Show();
	}

	public void Dispose()
	{
		form.Close();
		// Passing false means no exception is thrown when the key is missing, as it is after
		// WithoutActiveSyncNothingIsInstalled has deleted it.
		Registry.LocalMachine.DeleteSubKeyTree(AppPaths, false);
		if (Directory.Exists(home)) Directory.Delete(home, true);
	}

	void Choose(int device, params string[] boxes)
	{
		// Going by the tests, index 0 is Windows Mobile 6.5, index 1 is Windows Mobile 5 and index
		// 2 is the Symbol device.
		Ui.Get<ComboBox>(form, "cbDevice").SelectedIndex = device;
		foreach (string box in boxes) Ui.Get<CheckBox>(form, box).Checked = true;
	}

	string[] Installed(string folder)
	{
		string dir = Path.Combine(home, folder);
		// A folder that was never created counts as an empty install, so Assert.Empty works when
		// nothing ran.
		return Directory.Exists(dir) ? Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName) : new string[0];
	}

	[Fact]
	public void InstallsCheckedComponentsOnWindowsMobile5Device()
	{
		Choose(1, "chkLorraLor", "chkEcGPSTest");
		Ui.Get<Button>(form, "btnInstall").PerformClick();

		// Directory.GetFiles gives no fixed order, so the names are sorted ordinally; this puts
		// upper case first, as in 'G' (71) < 'N' (78) < 'l' (108).
		Assert.Equal(new[] { "GpsSample.CAB", "NETCFv35.Messages.EN.wm.cab", "NETCFv35.wm.armv4i.cab", "lorraLorWindowsMobile.CAB" },
			Sorted(Installed("Device")));
		Assert.Contains("lorraLorWindowsMobile.ini", Installed(@"ActiveSync\lorraLorPC2"));
		Assert.StartsWith("[CEAppManager]", File.ReadAllText(Path.Combine(home, @"ActiveSync\lorraLorPC2\GpsSample.ini")));
	}

	[Fact]
	public void EachDeviceAllowsItsOwnComponents()
	{
		// Windows Mobile 6.5 has the runtime built in: its box is locked off.
		Choose(0, "chkLorraLor");
		Ui.Get<Button>(form, "btnInstall").PerformClick();
		Assert.DoesNotContain("NETCFv35.wm.armv4i.cab", Installed("Device"));
		Assert.Contains("lorraLorWindowsMobile.CAB", Installed("Device"));

		// Only the Symbol device takes the Symbol libraries.
		Choose(2, "chkSymbolLibraries");
		Ui.Get<Button>(form, "btnInstall").PerformClick();
		Assert.Contains("symbol.all.arm.cab", Installed("Device"));
		// The Device folder still holds the first install's files, and that install left out the
		// runtime, so this CAB comes from the Symbol install.
		Assert.Contains("NETCFv35.wm.armv4i.cab", Installed("Device"));
	}

	[Fact]
	public void WithoutActiveSyncNothingIsInstalled()
	{
		Registry.LocalMachine.DeleteSubKeyTree(AppPaths);
		Choose(1, "chkLorraLor");
		var shown = Ui.Answering(() => Ui.Get<Button>(form, "btnInstall").PerformClick());

		Assert.Equal(new[] { "This machine does not have ActiveSync installed." }, shown);
		Assert.Empty(Installed("Device"));
	}

	[Fact]
	public void NoDeviceChosenAsksForOne()
	{
		Ui.Get<ComboBox>(form, "cbDevice").SelectedIndex = -1;
		Assert.False(Ui.Get<Button>(form, "btnInstall").Enabled);
		// The method is called directly because a disabled button ignores PerformClick.
		var shown = Ui.Answering(() => Ui.Call(form, "InstallProgram"));
		Assert.Equal(new[] { "Please Select a Device" }, shown);
	}

	static string[] Sorted(string[] a) { Array.Sort(a, StringComparer.Ordinal); return a; }
}
