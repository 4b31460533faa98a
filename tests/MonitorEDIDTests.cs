/*
 * Tests MonitorEDID against replaced sources. A temporary text file named by USER32_DISPLAYS lists
 * display entries, and registry keys written to a temporary store give instances an EDID. The
 * tests check that monitors and device keys are listed in file order. They also check that the
 * EDID returned is the one whose instance matches the device key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EDIDManager;
using Microsoft.Win32;
using Xunit;

namespace EDIDManager.Tests
{
	public class MonitorEDIDTests
	{
		/// <summary>
		/// Each listed device key is this prefix followed by a four-digit instance number.
		/// </summary>
		const string ClassKey = "\\Registry\\Machine\\System\\CurrentControlSet\\Control\\Class\\{4d36e96e-e325-11ce-bfc1-08002be10318}\\";

		static string TempFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Each line holds a display name, a device ID and a device key separated by |. The second
		/// line uses a backslash form of the ID rather than the # form, and the expected monitor
		/// names show both forms yield the ID.
		/// </summary>
		static void UseDisplays()
		{
			string file = Path.Combine(TempFolder(), "displays.txt");
			File.WriteAllLines(file, new[]
			{
				"\\\\.\\DISPLAY1|\\\\?\\DISPLAY#DEL41A6#5&1c4e0c4&0&UID4353#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}|" + ClassKey + "0001",
				"\\\\.\\DISPLAY2|Monitor\\GSM5B7F\\{4d36e96e-e325-11ce-bfc1-08002be10318}\\0002|" + ClassKey + "0002",
				"\\\\.\\DISPLAY2|\\\\?\\DISPLAY#DEL41A6#5&1c4e0c4&0&UID4354#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}|" + ClassKey + "0003",
			});
			Environment.SetEnvironmentVariable("USER32_DISPLAYS", file);
		}

		[Fact]
		public void ListsActiveMonitors()
		{
			UseDisplays();
			// The lists start with an entry so the test shows that the call replaces their
			// contents rather than appending.
			List<string> monitors = new List<string> { "old" };
			List<string> deviceKeys = new List<string> { "old" };
			MonitorEDID.GetActiveMonitors(ref monitors, ref deviceKeys);
			Assert.Equal(new[] { "DEL41A6", "GSM5B7F", "DEL41A6" }, monitors);
			Assert.Equal(new[] { ClassKey + "0001", ClassKey + "0002", ClassKey + "0003" }, deviceKeys);

			// A file that does not exist must give two empty lists, not an exception.
			Environment.SetEnvironmentVariable("USER32_DISPLAYS", Path.Combine(TempFolder(), "none.txt"));
			MonitorEDID.GetActiveMonitors(ref monitors, ref deviceKeys);
			Assert.Empty(monitors);
			Assert.Empty(deviceKeys);
		}

		static void WriteInstance(string instance, string driver, bool control, byte[] edid)
		{
			// Writes a HardwareID and a Driver value that names the class instance; the Control
			// subkey is optional so that one instance can lack it.
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Enum\\DISPLAY\\DEL41A6\\" + instance))
			{
				key.SetValue("HardwareID", new[] { "MONITOR\\DEL41A6" });
				key.SetValue("Driver", "{4d36e96e-e325-11ce-bfc1-08002be10318}\\" + driver);
				if (control)
					key.CreateSubKey("Control").Close();
				using (RegistryKey parameters = key.CreateSubKey("Device Parameters"))
					parameters.SetValue("EDID", edid);
			}
		}

		[Fact]
		public void ReadsTheEDIDOfTheListedMonitor()
		{
			// Mono keeps its registry under MONO_REGISTRY_PATH, so the keys below go to a fresh
			// temporary folder.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", TempFolder());
			byte[] first = EDIDEditorTests.BaseBlock();
			byte[] second = CEAEditorTests.Extension();
			WriteInstance("5&1c4e0c4&0&UID4353", "0001", true, first);
			WriteInstance("5&1c4e0c4&0&UID4354", "0003", true, second);
			WriteInstance("5&1c4e0c4&0&UID4355", "0004", false, first);

			UseDisplays();
			List<string> monitors = new List<string>();
			List<string> deviceKeys = new List<string>();
			MonitorEDID.GetActiveMonitors(ref monitors, ref deviceKeys);
			// The third monitor shares its ID with the first, so the right EDID depends on the
			// device key. A monitor with no registry instance, and an instance without a Control
			// subkey, must both give null.
			Assert.Equal(second, MonitorEDID.ReadCurrentMonitorEDID(monitors[2], deviceKeys[2]));
			Assert.Equal(first, MonitorEDID.ReadCurrentMonitorEDID(monitors[0], deviceKeys[0]));
			Assert.Null(MonitorEDID.ReadCurrentMonitorEDID(monitors[1], deviceKeys[1]));
			Assert.Null(MonitorEDID.ReadCurrentMonitorEDID("DEL41A6", ClassKey + "0004"));
		}
	}
}
