// Stand-in for the Usb.Events library (USB hot-plug events), which NuGet does not serve here. It has
// only the members Ahsoka's DeviceService calls: it polls Linux sysfs (/sys/bus/usb/devices) once a
// second and raises UsbDeviceAdded / UsbDeviceRemoved for devices that appear or go.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Usb.Events
{
    /// <summary>One USB device as seen in sysfs.</summary>
    public class UsbDevice
    {
        public string DeviceName { get; init; }
        public string DeviceSystemPath { get; init; }
        public string ProductID { get; init; }
        public string VendorID { get; init; }
    }

    public interface IUsbEventWatcher : IDisposable
    {
        event EventHandler<UsbDevice> UsbDeviceAdded;
        event EventHandler<UsbDevice> UsbDeviceRemoved;
    }

    public class UsbEventWatcher : IUsbEventWatcher
    {
        private const string SysUsbDevices = "/sys/bus/usb/devices";
        private readonly Dictionary<string, UsbDevice> known = new();
        private readonly bool addAlreadyPresentDevicesToList;
        private Timer timer;
        private bool first = true;

        public event EventHandler<UsbDevice> UsbDeviceAdded;
        public event EventHandler<UsbDevice> UsbDeviceRemoved;

        /// <summary>
        /// usePnPEntity and includeTTY are accepted but ignored in this stub, while the library
        /// uses them to pick the Windows device query and to add serial TTY devices.
        /// </summary>
        public UsbEventWatcher(bool startImmediately = true, bool addAlreadyPresentDevicesToList = false, bool usePnPEntity = false, bool includeTTY = false)
        {
            this.addAlreadyPresentDevicesToList = addAlreadyPresentDevicesToList;
            if (startImmediately)
                Start();
        }

        public void Start() => timer ??= new Timer(_ => Poll(), null, 0, 1000);

        private void Poll()
        {
            var now = new Dictionary<string, UsbDevice>();
            if (Directory.Exists(SysUsbDevices))
            {
                foreach (var dir in Directory.GetDirectories(SysUsbDevices))
                {
                    var vendor = Path.Combine(dir, "idVendor");
                    var product = Path.Combine(dir, "idProduct");
                    if (!File.Exists(vendor) || !File.Exists(product))
                        continue;
                    var name = Path.GetFileName(dir);
                    now[name] = new UsbDevice { DeviceName = name, DeviceSystemPath = dir, VendorID = File.ReadAllText(vendor).Trim(), ProductID = File.ReadAllText(product).Trim() };
                }
            }
            lock (known)
            {
                foreach (var pair in now)
                    if (!known.ContainsKey(pair.Key))
                    {
                        known[pair.Key] = pair.Value;
                        if (!first || addAlreadyPresentDevicesToList)
                            UsbDeviceAdded?.Invoke(this, pair.Value);
                    }
                foreach (var name in new List<string>(known.Keys))
                    if (!now.ContainsKey(name))
                    {
                        var gone = known[name];
                        known.Remove(name);
                        UsbDeviceRemoved?.Invoke(this, gone);
                    }
                first = false;
            }
        }

        public void Dispose() => timer?.Dispose();
    }
}
