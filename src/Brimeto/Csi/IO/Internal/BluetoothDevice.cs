using System.Collections.Generic;

namespace Brimeto.Csi.IO.Internal
{
    /// <summary>
    /// A discovered Bluetooth device.
    /// </summary>
    internal class BluetoothDevice : IBluetoothDevice
    {
        private readonly List<int> _ports = new List<int>();

        /// <summary>
        /// Constructs the device.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="address"></param>
        /// <param name="linkType"></param>
        public BluetoothDevice(string name, string address, LinkType linkType)
        {
            Name = name;
            Address = address;
            LinkType = linkType;
        }

        /// <summary>
        /// Returns the name of the device.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Returns the Bluetooth address of the device, as given.
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// Returns the link type the device was discovered on.
        /// </summary>
        public LinkType LinkType { get; private set; }

        /// <summary>
        /// Returns the COM port numbers mapped to the device.
        /// </summary>
        public IList<int> Ports
        {
            get { return _ports; }
        }
    }
}
