/*
 * Drives DeviceManager end to end against a registry and a radio device list kept in a per-run
 * temporary folder, and checks the events it raises and the devices it returns. The static
 * constructor points Mono's registry at that folder before any registry access. Each test instance
 * then wipes the Bluetooth key and empties the radio list, so every test starts from the same
 * state and sets up its own keys and lines. Listen turns each event into a "name address ports"
 * string for comparison.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Brimeto.Csi.IO.WinCE.Tests
{
    /// <summary>
    /// Discovery through <see cref="DeviceManager"/> against Mono's registry and the radio's
    /// stand-in. The cases share the registry, so they stay in one class and run one at a time.
    /// </summary>
    public class DeviceManagerTests
    {
        private const string Bluetooth = "Software\\Microsoft\\Bluetooth";
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _radios = Path.Combine(Folder, "radios.txt");

        static DeviceManagerTests()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
        }

        public DeviceManagerTests()
        {
            // Passing false stops the delete from throwing when the key does not exist yet, as on
            // the first test of a run.
            Registry.LocalMachine.DeleteSubKeyTree(Bluetooth, false);
            File.WriteAllText(_radios, "");
            // Tests that need a different radio list overwrite this file or repoint the variable
            // after this constructor has run.
            Environment.SetEnvironmentVariable("BTDRT_DEVICES", _radios);
        }

        private static void AddDevice(string path, string address, string name)
        {
            // Paired devices sit under Bluetooth\<path>\<address>, with their display name in a
            // "name" value.
            using (var key = Registry.LocalMachine.CreateSubKey(Bluetooth + "\\" + path + "\\" + address))
            {
                key.SetValue("name", name);
            }
        }

        private static void MapPort(string address, string port)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Bluetooth + "\\Serial\\Ports\\" + address))
            {
                key.SetValue("Port", port);
            }
        }

        private static List<string> Listen(DeviceManager manager, LinkType linkType)
        {
            var devices = new List<string>();
            manager.DeviceDiscovered += (sender, e) =>
            {
                // The manager re-raises provider events with itself as sender, and link types are
                // compared by reference.
                Assert.Same(manager, sender);
                Assert.Same(linkType, e.DeviceInfo.LinkType);
                var device = manager.GetDevice<IBluetoothDevice>(e.DeviceInfo);
                devices.Add(device.Name + " " + device.Address + " " + string.Join(",", device.Ports));
            };
            return devices;
        }

        [Fact]
        public void PairedDevicesFromDeviceKeyGetTheirMappedPortOrOne()
        {
            AddDevice("device", "0012ab345678", "Printer");
            AddDevice("device", "00aabbccddee", "Scale");
            AddDevice("device", "headset", "Headset");
            // This key differs from the device address in case and leading zeros, and the value
            // ends in a NUL, yet Printer is expected on port 5. Devices with no mapping get port
            // 1, and mappings for unknown addresses yield no device.
            MapPort("12AB345678", "COM5\0");
            MapPort("001122334455", "COM7");
            MapPort("spare", "COM8");
            var manager = new DeviceManager();
            var devices = Listen(manager, LinkType.BluetoothPaired);

            manager.StartDiscovery();

            // Event order is not asserted, so the strings are sorted first.
            Assert.Equal(new[] { "Headset headset 1", "Printer 0012ab345678 5", "Scale 00aabbccddee 1" }, devices.OrderBy(d => d));
        }

        [Fact]
        public void PairedDevicesFromActiveSyncAndModemAreReportedOnceWithTheActiveSyncEntry()
        {
            AddDevice("device\\activesync", "0012ab345678", "Sync");
            AddDevice("device\\modem", "0012ab345678", "Modem");
            AddDevice("device\\modem", "00aabbccddee", "Phone");
            MapPort("0012ab345678", "COM3");
            var manager = new DeviceManager();
            var devices = Listen(manager, LinkType.BluetoothPaired);

            manager.StartDiscovery();

            // The address listed under both activesync and modem is reported once, with the
            // activesync name and its port 3.
            Assert.Equal(new[] { "Phone 00aabbccddee 1", "Sync 0012ab345678 3" }, devices.OrderBy(d => d));
        }

        [Fact]
        public void NearbyDevicesAreFoundByScanEvenWhenTheirNameCannotBeRead()
        {
            File.WriteAllText(_radios, "0012AB345678 Headset\n1122334455 " + new string('x', 300) + "\n");
            var manager = new DeviceManager();
            var devices = Listen(manager, LinkType.BluetoothScan);

            manager.StartDiscovery();

            // File order is kept here. The second name is null, which prints as nothing, and scan
            // devices carry no ports, hence the trailing spaces.
            Assert.Equal(new[] { "Headset 0012ab345678 ", " 001122334455 " }, devices);
        }

        [Fact]
        public void RadioOffReportsThePairedDevicesWithoutSerialPortsKeyThenThrows()
        {
            AddDevice("device", "0012ab345678", "Printer");
            Environment.SetEnvironmentVariable("BTDRT_DEVICES", Path.Combine(Folder, "missing.txt"));
            var manager = new DeviceManager();
            var devices = Listen(manager, LinkType.BluetoothPaired);

            // Paired discovery runs first, so Printer is reported before the scan fails on the
            // missing radio list.
            var error = Assert.Throws<Win32Exception>(() => manager.StartDiscovery());

            Assert.Equal(1062, error.NativeErrorCode);
            Assert.Equal(new[] { "Printer 0012ab345678 1" }, devices);
        }

        [Fact]
        public void LookupGivesTheDeviceOfTheCurrentDiscoveryOnly()
        {
            AddDevice("device", "0012ab345678", "Printer");
            var manager = new DeviceManager();
            var infos = new List<IDeviceInfo>();
            manager.DeviceDiscovered += (sender, e) => infos.Add(e.DeviceInfo);
            manager.StartDiscovery();

            var device = manager.GetDevice<IBluetoothDevice>(infos[0]);
            // A second discovery clears each provider's list, so the first run's info is no longer
            // found, while the new info comes back as the same object. The device fetched earlier
            // keeps its values.
            manager.StartDiscovery();

            Assert.Equal("Printer", device.Name);
            Assert.Equal("0012ab345678", device.Address);
            Assert.Equal(new[] { 1 }, device.Ports);
            Assert.Null(manager.GetDevice<IBluetoothDevice>(infos[0]));
            Assert.Same(infos[1], manager.GetDevice<IBluetoothDevice>(infos[1]));
        }
    }
}
