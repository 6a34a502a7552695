using System.Collections.Generic;

namespace Brimeto.Csi.IO
{
    /// <summary>
    /// A Bluetooth device with its address and the COM ports mapped to it.
    /// </summary>
    public interface IBluetoothDevice : IDeviceInfo
    {
        /// <summary>
        /// Returns the Bluetooth address of the device.
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Returns the COM port numbers mapped to the device.
        /// </summary>
        IList<int> Ports { get; }
    }
}
