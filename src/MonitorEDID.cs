/*
 * Lists the attached monitors with the Win32 EnumDisplayDevices call, then reads a chosen
 * monitor's EDID bytes from the registry under the DISPLAY enumeration tree. GetActiveMonitors
 * fills two parallel lists with a short monitor name and a device key string at matching indices.
 * ReadCurrentMonitorEDID takes one such pair: the name picks registry subkeys by substring, and
 * the key is matched against each instance's Driver value. Neither method keeps state between
 * calls.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EDIDManager
{
    public class MonitorEDID
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct DISPLAY_DEVICE
        {
            /// <summary>
            /// The Win32 call reads this size field, so it must hold the marshaled size of the
            /// structure before each call.
            /// </summary>
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;

            public DISPLAY_DEVICE(int flags)
            {
                // Initialize all fields so marshaling doesn't see nulls
                cb = 0;
                StateFlags = flags;
                DeviceName = new string(' ', 32);
                DeviceString = new string(' ', 128);
                DeviceID = new string(' ', 128);
                DeviceKey = new string(' ', 128);

                // Computed after every field is assigned, because a struct constructor may not use
                // this before all fields are set.
                cb = Marshal.SizeOf((object)this);
            }
        }

        [DllImport("User32.dll")]
        private static extern bool EnumDisplayDevices(
            string lpDevice,
            int iDevNum,
            ref DISPLAY_DEVICE lpDisplayDevice,
            int dwFlags);

        public static void GetActiveMonitors(ref List<string> monitors, ref List<string> deviceKeys)
        {
            DISPLAY_DEVICE d = new DISPLAY_DEVICE(0);
            int devNum = 0;

            // Both lists are cleared first, so each call replaces earlier results and the two
            // lists stay index-aligned.
            monitors.Clear();
            deviceKeys.Clear();

            bool result;
            bool subResult;
            string devicename = "";
            string key = "";

            do
            {
                result = EnumDisplayDevices(null, devNum, ref d, 0x00000001);
                int i = 0;
                // The adapter name is copied out because the inner loop reuses d, which overwrites
                // DeviceName with monitor data.
                string dvName = d.DeviceName;
                do
                {
                    // Asks for monitor i of the current adapter; the inner loop ends at the first
                    // index the call rejects.
                    subResult = EnumDisplayDevices(dvName, i, ref d, 0x00000001);

                    if (subResult)
                    {
                        devicename = d.DeviceID;
                        key = d.DeviceKey;

                        // Extract monitor name
                        if (devicename.StartsWith("Monitor\\"))
                        {
                            // Example: "Monitor\ABC1234\{guid}" becomes "ABC1234\{guid}" after
                            // dropping the eight-character prefix, then "ABC1234" after cutting at
                            // the backslash.
                            devicename = devicename.Substring(8);
                            devicename = devicename.Substring(0, devicename.IndexOf("\\"));
                        }
                        else if (devicename.Contains("DISPLAY#"))
                        {
                            // Example: "\\?\DISPLAY#ABC1234#5&xyz#{guid}" becomes
                            // "ABC1234#5&xyz#{guid}" after the first '#', then "ABC1234" after
                            // cutting at the next '#'.
                            devicename = devicename.Substring(devicename.IndexOf('#') + 1);
                            devicename = devicename.Substring(0, devicename.IndexOf("#"));
                        }

                        // IDs in neither form are added unchanged, and the key is always added
                        // with the name.
                        monitors.Add(devicename);
                        deviceKeys.Add(key);
                    }

                    i++;

                } while (subResult);
                devNum++;

            } while (result);
        }

        public static byte[] ReadCurrentMonitorEDID(string monitorName, string MonitorKey)
        {
            string basePath = "SYSTEM\\CurrentControlSet\\Enum\\DISPLAY\\";
            RegistryKey key = Registry.LocalMachine.OpenSubKey(basePath);

            // Returns null when the DISPLAY tree can't be opened.
            if (key == null) return null;

            string[] monitors = key.GetSubKeyNames();

            // Iterate over basepath SubKeys
            for (int i = 0; i < monitors.Length; i++)
            {
                // Case-insensitive substring test, so one name can match several subkeys; the
                // first instance that passes every check below wins.
                if (monitors[i].IndexOf(monitorName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    RegistryKey monitor = key.OpenSubKey(monitors[i]);

                    if (monitor != null)
                    {
                        string[] monitorCodes = monitor.GetSubKeyNames();

                        // Iterate over monitor SubKeys
                        for (int j = 0; j < monitorCodes.Length; j++)
                        {
                            RegistryKey instance = monitor.OpenSubKey(monitorCodes[j]);

                            if (instance != null)
                            {
                                // HardwareID is a multi-string value; only its first entry is
                                // checked for the MONITOR\ prefix.
                                string[] hardwareID = (string[])instance.GetValue("HardwareID");
                                string regkey = (string)instance.GetValue("Driver");

                                if (hardwareID != null && regkey != null)
                                {
                                    // The Driver string must appear inside MonitorKey, which ties
                                    // this registry instance to the enumerated device key.
                                    if (hardwareID[0].StartsWith("MONITOR\\", StringComparison.OrdinalIgnoreCase) && MonitorKey.Contains(regkey))
                                    {
                                        // Read EDID from this key
                                        RegistryKey control = instance.OpenSubKey("Control");
                                        // An instance is used only if it has a Control subkey; the
                                        // handle is just a presence test and is closed at once.
                                        if (control != null)
                                        {
                                            control.Close();
                                            var parameters = instance.OpenSubKey("Device Parameters\\");

                                            if (parameters != null)
                                            {
                                                // Yields null if the instance has no EDID value;
                                                // every open key is closed before returning.
                                                var val = (byte[])parameters.GetValue("EDID");

                                                parameters.Close();
                                                instance.Close();
                                                monitor.Close();
                                                key.Close();
                                                return val;
                                            }
                                        }
                                    }
                                }
                                instance.Close();
                            }
                        }
                        monitor.Close();
                    }
                }
            }

            key.Close();
            // Null means no instance matched the name, key and subkey checks.
            return null;
        }
    }
}
