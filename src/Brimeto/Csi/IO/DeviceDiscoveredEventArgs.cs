using System;

namespace Brimeto.Csi.IO
{
    /// <summary>
    /// Event data for a discovered device.
    /// </summary>
    public class DeviceDiscoveredEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs the event data for the discovered device.
        /// </summary>
        /// <param name="deviceInfo"></param>
        public DeviceDiscoveredEventArgs(IDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        /// <summary>
        /// Returns the discovered device.
        /// </summary>
        public IDeviceInfo DeviceInfo { get; private set; }
    }
}
