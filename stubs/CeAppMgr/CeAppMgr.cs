// Stand-in for ActiveSync's application manager (CEAPPMGR.EXE), which the installer starts with
// the path of an INI file. It reads the INI's [CEAppManager] Component and that component's
// CabFiles, and copies each CAB (found beside the INI) into the folder that stands for the
// device, $CEAPPMGR_DEVICE_DIR.
using System;
using System.Collections.Generic;
using System.IO;

class CeAppMgr
{
	static int Main(string[] args)
	{
		string ini = args[0];
		Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> section = null;
		foreach (string raw in File.ReadAllLines(ini))
		{
			string line = raw.Trim();
			if (line.StartsWith("["))
				sections[line.Trim('[', ']')] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			else if (section != null && line.IndexOf('=') > 0)
				section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
		}

		string device = Environment.GetEnvironmentVariable("CEAPPMGR_DEVICE_DIR");
		Directory.CreateDirectory(device);

		string component = sections["CEAppManager"]["Component"];
		foreach (string cab in sections[component]["CabFiles"].Split(','))
		{
			File.Copy(Path.Combine(Path.GetDirectoryName(ini), cab.Trim()), Path.Combine(device, cab.Trim()), true);
			Console.WriteLine("Installed " + cab.Trim() + " (" + component + ") on " + device);
		}
		return 0;
	}
}
