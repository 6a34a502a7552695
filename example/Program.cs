using System;
using Brimeto.Csi.IO;
using Brimeto.Csi.IO.WinCE;

namespace Example
{
    /// <summary>
    /// Lists the paired and nearby Bluetooth devices with their COM ports.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Starts a discovery and prints one line for each device found.
        /// </summary>
        private static void Main()
        {
            var manager = new DeviceManager();
            manager.DeviceDiscovered += (sender, e) =>
            {
                var device = manager.GetDevice<IBluetoothDevice>(e.DeviceInfo);
                var kind = device.LinkType == LinkType.BluetoothPaired ? "paired" : "nearby";
                Console.WriteLine("{0} {1} {2} ports: {3}", kind, device.Name, device.Address, string.Join(", ", device.Ports));
            };
            manager.StartDiscovery();
        }
    }
}
