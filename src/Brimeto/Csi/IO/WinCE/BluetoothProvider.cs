using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;
using Brimeto.Csi.IO.Internal;

namespace Brimeto.Csi.IO.WinCE
{
    /// <summary>
    /// Reports Bluetooth devices for one link type. Paired devices come from the registry; any
    /// other link type triggers a live scan.
    /// </summary>
    internal class BluetoothProvider : DeviceProviderBase, IDeviceProvider<IBluetoothDevice>
    {
        private LinkType<IBluetoothDevice> _linkType;


        /// <summary>
        /// Constructs the bluetooth provider for the specific link type.
        /// </summary>
        /// <param name="linkType"></param>
        public BluetoothProvider(LinkType<IBluetoothDevice> linkType) 
        {
            _linkType = linkType;
        }


        /// <summary>
        /// Returns the link type bluetooth provider supports.
        /// </summary>
        public override LinkType LinkType
        {
            get { return _linkType; }
        }

        
        /// <summary>
        /// Overriden method to start search of the devices.
        /// </summary>
        protected override void StartDiscoveryInternal()
        {
            StartSearch();
        }

        /// <summary>
        /// Returns the device for the given device info. Bound the base get device method with specific link type.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public new IBluetoothDevice GetDevice(IDeviceInfo info)
        {
            // The cast throws InvalidCastException if the base lookup returns a device that is not
            // an IBluetoothDevice.
            return (IBluetoothDevice)base.GetDevice(info);
        }

        /// <summary>
        /// Searching for paired or nearby bluetooth devices.
        /// </summary>
        private void StartSearch()
        {
            //Get the paired devices or nearby devices based on the link type.
            if (_linkType == LinkType.BluetoothPaired)
            {
                // Paired devices are read from the registry without any radio activity. Every
                // other link type goes through the live scan below.
                var deviceInfos = GetBluetoothDeviceListFromReg();
                foreach (var deviceInfo in deviceInfos)
                {
                    OnDiscoverDevice(deviceInfo);
                }
            }
            else
            {                
                var deviceInfos = BluetoothDevicesApi.GetBluetoothDevices();
                foreach (var deviceInfo in deviceInfos)
                {
                    OnDiscoverDevice(deviceInfo);
                }
            }
        }

        /// <summary>
        /// Get the paired bluetooth devices stored in the registry.
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<IBluetoothDevice> GetBluetoothDeviceListFromReg()
        {
            using (var key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Bluetooth\\device", false))
            {
                // The registry holds one subkey per paired device under "Software\Microsoft\Bluetooth\device", named by its address and storing its name.
                if (key == null || key.GetSubKeyNames().Any() == false || key.GetSubKeyNames().Contains("activesync", StringComparer.OrdinalIgnoreCase))
                {
                    // A missing, empty or "activesync"-holding device key means devices are stored
                    // one level down. The activesync and modem subkeys are read instead.
                    return GetBluetoothDeviceListFromActiveSyncAndModem();
                }

                var deviceInfos = new List<IBluetoothDevice>();
                //Get the info of bluetooth devices
                foreach (string deviceAddress in key.GetSubKeyNames())
                {
                    using (RegistryKey deviceInfo = key.OpenSubKey(deviceAddress))
                    {
                        if (deviceInfo == null) continue;
                        //Getting the name of paired bluetooth device
                        var name = deviceInfo.GetValue("name") as string;
                        var device = new Internal.BluetoothDevice(name, deviceAddress, LinkType.BluetoothPaired);
                        // Every paired device gets exactly one port. It falls back to COM1 when no
                        // serial mapping is found.
                        device.Ports.Add(FindCePort(deviceAddress));
                        deviceInfos.Add(device);
                    }                    
                }

                return deviceInfos;
            }
        }

        /// <summary>
        /// Get the paired bluetooth devices stored under the activesync and modem registry keys.
        /// </summary>        
        /// <returns></returns>
        private static IEnumerable<IBluetoothDevice> GetBluetoothDeviceListFromActiveSyncAndModem()
        {
            // Keyed by address so a device listed under both activesync and modem is reported
            // once. The activesync entry wins because it is read first.
            var dictionary = new Dictionary<string, IBluetoothDevice>();

            GetBluetoothDeviceListFromReg("SOFTWARE\\Microsoft\\Bluetooth\\device\\activesync", dictionary);            
            GetBluetoothDeviceListFromReg("SOFTWARE\\Microsoft\\Bluetooth\\device\\modem", dictionary);
            
            return new List<IBluetoothDevice>(dictionary.Values);
        }

        /// <summary>
        /// Get the device infos from registry path
        /// </summary>
        /// <param name="reg"> registry path to get devices</param>
        /// <param name="dictionary"> list of device infos to get the name and address of paired devices </param>
        private static void GetBluetoothDeviceListFromReg(string reg, Dictionary<string, IBluetoothDevice> dictionary)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(reg, false))
            {
                if (key == null) return;
                 if (key.GetSubKeyNames().Any() == false) return;

                //Get the paired bluetooth device info using registry
                foreach (var deviceAddress in key.GetSubKeyNames())
                {
                    // Addresses already collected from an earlier path are skipped and keep their
                    // first entry.
                    if (!dictionary.ContainsKey(deviceAddress))
                    {
                        using (RegistryKey deviceInfo = key.OpenSubKey(deviceAddress))
                        {
                            if (deviceInfo == null) continue;
                            //Getting the name of paired bluetooth device
                            var name = deviceInfo.GetValue("name") as string;
                            var device = new Internal.BluetoothDevice(name, deviceAddress, LinkType.BluetoothPaired);
                            device.Ports.Add(FindCePort(deviceAddress));
                            dictionary.Add(device.Address, device);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the CE port associated with device address.
        /// </summary>
        /// <param name="deviceAddress"></param>
        /// <returns></returns>
        private static int FindCePort(string deviceAddress)
        {
            // Used when no serial port subkey matches the address, so the result is then 1.
            var cePort = "COM1";
            using (var key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Bluetooth\\Serial\\Ports", false))
            {
                if (key == null)
                {
                    return 1;
                }

                // When several subkeys match the address, the last one read sets the port.
                foreach (var address in key.GetSubKeyNames())
                {
                    // Both names are compared as hex numbers, so case, padding and leading zeros
                    // do not matter. For example, "0012ab" and "12AB" both give 0x12AB. A name
                    // that is not hex matches nothing.
                    var parsedPortAddress = TryParse(address, NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier | NumberStyles.AllowLeadingWhite);
                    var parsedDeviceAddress = TryParse(deviceAddress, NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier | NumberStyles.AllowLeadingWhite);
                    if (parsedPortAddress != null && parsedPortAddress == parsedDeviceAddress)
                    {
                        using (RegistryKey deviceInfo = key.OpenSubKey(address))
                        {
                            var devicePort = deviceInfo.GetValue("Port") as string;
                            // Registry port strings can carry trailing null characters. For
                            // example, "COM5\0" becomes "COM5".
                            cePort = RemoveNullCharacters(devicePort);
                        }
                    }
                }
            }
            // Strips the prefix and parses the rest, so "COM5" gives 5. Any non-numeric remainder
            // makes int.Parse throw.
            return int.Parse(cePort.Replace("COM", ""));
        }

        /// <summary>
        /// Removes all null characters from the port name read from the registry.
        /// </summary>
        /// <param name="portName"></param>
        /// <returns></returns>
        private static string RemoveNullCharacters(string portName)
        {
            var newPort = "";
            foreach (var c in portName)
            {
                if (c != '\0')
                {
                    // Every null character is dropped wherever it appears, not only the trailing
                    // ones.
                    newPort = newPort + c;
                }
            }
            return newPort;
        }

        /// <summary>
        /// Parse string to unsigned long.
        /// </summary>
        /// <param name="strVal"></param>
        /// <param name="styles"></param>
        /// <returns> converted parsed string to unsigned long, or null if it can't be parsed.</returns>
        private static ulong? TryParse(string strVal, NumberStyles styles)
        {
            try
            {
                // Empty, non-hex and over-64-bit input all end in the catch and give null.
                return ulong.Parse(strVal, styles);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
