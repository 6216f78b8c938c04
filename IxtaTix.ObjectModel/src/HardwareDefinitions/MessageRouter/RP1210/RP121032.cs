using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IxtaTix.ObjectModel.Framework.Utility.RP1210
{
    /// <summary>
    /// RP1210 command numbers passed to RP1210_SendCommand.
    /// </summary>
    public enum RP1210_Command : short
    {
        /// <summary>
        /// These values are passed to the driver unchanged as command numbers, so they must not be
        /// renumbered.
        /// </summary>
        RP1210_Set_All_Filters_States_to_Pass = 3,
        RP1210_Set_Message_Filtering_For_J1939 = 4,
        RP1210_Echo_Transmitted_Messages = 16,
        RP1210_Protect_J1939_Address = 19,
    }

    /// <summary>
    /// One device listed in a vendor's RP1210 driver INI file.
    /// </summary>
    public class DeviceInfo
    {
        public short DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceDescription { get; set; }
        public string DeviceParams { get; set; }
        public List<ProtocolInfo> SupportedProtocols { get; set; } = new List<ProtocolInfo>();
    }

    /// <summary>
    /// A vendor's RP1210 driver INI file: the vendor and its devices.
    /// </summary>
    public class RP1210BDriverInfo
    {
        public string VendorName { get; set; }
        public List<DeviceInfo> RP1210Devices { get; set; } = new List<DeviceInfo>();
    }

    /// <summary>
    /// One client of a vendor's RP1210 (32-bit API) adapter driver DLL, named by the driver name
    /// listed in RP121032.ini. Driver errors (return codes of 128 and up) throw IxtaTixException.
    /// </summary>
    public class RP121032 : IDisposable
    {
        /// <summary>
        /// Each delegate must match the driver export's stdcall signature exactly. The string
        /// parameters are marshalled as ANSI.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        delegate short ClientConnectFn(IntPtr hwnd, short deviceId, StringBuilder protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizing);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate short ClientDisconnectFn(short clientId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate short SendMessageFn(short clientId, byte[] message, short size, short notifyStatusOnTx, short blockOnSend);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate short ReadMessageFn(short clientId, byte[] buffer, short bufferSize, short blockOnRead);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate short SendCommandFn(short command, short clientId, byte[] data, short size);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        delegate short GetErrorMsgFn(short errorCode, StringBuilder description);

        readonly IntPtr library;
        readonly ClientConnectFn clientConnect;
        readonly ClientDisconnectFn clientDisconnect;
        readonly SendMessageFn sendMessage;
        readonly ReadMessageFn readMessage;
        readonly SendCommandFn sendCommand;
        readonly GetErrorMsgFn getErrorMsg;
        /// <summary>
        /// -1 means no client is open. Calls made before RP1210_ClientConnect pass -1 to the
        /// driver.
        /// </summary>
        short clientId = -1;

        /// <summary>
        /// Loads the driver DLL; a missing driver throws DllNotFoundException.
        /// </summary>
        public RP121032(string driverName)
        {
            // NativeLibrary.GetExport throws EntryPointNotFoundException, so a driver lacking any
            // of these six exports fails construction.
            library = NativeLibrary.Load(driverName);
            clientConnect = Export<ClientConnectFn>("RP1210_ClientConnect");
            clientDisconnect = Export<ClientDisconnectFn>("RP1210_ClientDisconnect");
            sendMessage = Export<SendMessageFn>("RP1210_SendMessage");
            readMessage = Export<ReadMessageFn>("RP1210_ReadMessage");
            sendCommand = Export<SendCommandFn>("RP1210_SendCommand");
            getErrorMsg = Export<GetErrorMsgFn>("RP1210_GetErrorMsg");
        }

        T Export<T>(string name) where T : Delegate
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
        }

        short Check(short result)
        {
            // Results below 128 are client ids or counts and are returned unchanged.
            if (result >= 128)
            {
                var text = new StringBuilder(256);
                getErrorMsg(result, text);
                throw new IxtaTixException(string.Format("RP1210 error {0}: {1}", result, text));
            }
            return result;
        }

        public short RP1210_ClientConnect(short deviceId, StringBuilder protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizing)
        {
            // clientId is updated only when Check does not throw, so a failed connect keeps the
            // previous id.
            clientId = Check(clientConnect(IntPtr.Zero, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizing));
            return clientId;
        }

        public short RP1210_SendCommand(RP1210_Command command, byte[] data, short size)
        {
            return Check(sendCommand((short)command, clientId, data, size));
        }

        public short RP1210_SendMessage(byte[] message, short size, short notifyStatusOnTx, short blockOnSend)
        {
            return Check(sendMessage(clientId, message, size, notifyStatusOnTx, blockOnSend));
        }

        /// <summary>
        /// Returns the bytes of the next message, or an empty array when none is waiting.
        /// </summary>
        public byte[] RP1210_ReadMessage(short blockOnRead)
        {
            byte[] buffer = new byte[2048];
            // A negative result is a negated error code. For example, -134 throws as error 134. A
            // negated value under 128 passes Check, and the result is an empty array.
            short read = readMessage(clientId, buffer, (short)buffer.Length, blockOnRead);
            if (read < 0)
            {
                Check((short)-read);
            }
            return buffer.Take(Math.Max((int)read, 0)).ToArray();
        }

        public void Dispose()
        {
            // The disconnect result is not checked. Resetting the id makes a second Dispose do
            // nothing.
            if (clientId >= 0)
            {
                clientDisconnect(clientId);
                clientId = -1;
            }
        }

        /// <summary>
        /// Lists the driver names in %SystemRoot%\RP121032.ini (APIImplementations), or null when
        /// no driver is registered.
        /// </summary>
        public static List<string> ScanForDrivers()
        {
            // If SystemRoot is unset, the path becomes "\RP121032.ini".
            string path = Environment.GetEnvironmentVariable("SystemRoot") + "\\RP121032.ini";
            string value;
            if (!File.Exists(path) || !ReadIni(path).TryGetValue("RP1210Support", out var section) ||
                !section.TryGetValue("APIImplementations", out value) || string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            // Blank entries are dropped. For example, "A, B,,C" gives [A, B, C].
            return value.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToList();
        }

        /// <summary>
        /// Reads a vendor's driver INI file: the vendor name, its devices and their protocols.
        /// </summary>
        public static RP1210BDriverInfo LoadDeviceParameters(string path)
        {
            var ini = ReadIni(path);
            var info = new RP1210BDriverInfo();
            // Without this section, the result has a null VendorName and no devices.
            if (!ini.TryGetValue("VendorInformation", out var vendor))
            {
                return info;
            }
            info.VendorName = Get(vendor, "Name");
            var devices = new Dictionary<string, DeviceInfo>();
            foreach (string id in List(Get(vendor, "Devices")))
            {
                if (ini.TryGetValue("DeviceInformation" + id, out var dev))
                {
                    var device = new DeviceInfo()
                    {
                        DeviceId = Convert.ToInt16(Get(dev, "DeviceID") ?? id),
                        DeviceName = Get(dev, "DeviceName"),
                        DeviceDescription = Get(dev, "DeviceDescription"),
                        DeviceParams = Get(dev, "DeviceParams"),
                    };
                    // Keyed by the parsed id, so a listed "01" becomes "1", and protocol device
                    // lists must use "1" to match. A duplicate DeviceID stays in the list twice,
                    // but only the later entry receives protocols.
                    devices[device.DeviceId.ToString()] = device;
                    info.RP1210Devices.Add(device);
                }
            }
            foreach (string id in List(Get(vendor, "Protocols")))
            {
                if (ini.TryGetValue("ProtocolInformation" + id, out var prot))
                {
                    // A single ProtocolInfo instance is shared by every device it lists. Device
                    // ids not found in the dictionary are ignored.
                    var protocol = new ProtocolInfo()
                    {
                        ProtocolString = Get(prot, "ProtocolString"),
                        ProtocolDescription = Get(prot, "ProtocolDescription"),
                        ProtocolSpeed = List(Get(prot, "ProtocolSpeed")),
                        ProtocolParams = Get(prot, "ProtocolParams"),
                    };
                    foreach (string deviceId in List(Get(prot, "Devices")))
                    {
                        if (devices.TryGetValue(deviceId, out var device))
                        {
                            device.SupportedProtocols.Add(protocol);
                        }
                    }
                }
            }
            return info;
        }

        static string Get(Dictionary<string, string> section, string key)
        {
            return section.TryGetValue(key, out var value) ? value : null;
        }

        static List<string> List(string value)
        {
            return (value ?? string.Empty).Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToList();
        }

        static Dictionary<string, Dictionary<string, string>> ReadIni(string path)
        {
            // Section and key names match without regard to case.
            var result = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    // A repeated section header replaces the earlier section entirely. Within a
                    // section, the last duplicate key wins.
                    result[line.Substring(1, line.Length - 2)] = section;
                }
                else if (section != null && line.Contains('=') && !line.StartsWith(";"))
                {
                    // Splits at the first '=', so a value may itself contain '='. Lines before the
                    // first header are ignored.
                    int eq = line.IndexOf('=');
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return result;
        }
    }
}
