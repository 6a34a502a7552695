using System;
using System.Collections.Generic;

namespace Brimeto.Csi.IO.Internal
{
    /// <summary>
    /// Base of the device providers. Records the devices of the current discovery and reports each
    /// one through <see cref="DeviceDiscovered"/>.
    /// </summary>
    public abstract class DeviceProviderBase : IDeviceProvider
    {
        private readonly List<IDeviceInfo> _devices = new List<IDeviceInfo>();

        /// <summary>
        /// Raised for each discovered device, with the provider as sender.
        /// </summary>
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        /// <summary>
        /// Returns the link type the provider supports.
        /// </summary>
        public abstract LinkType LinkType { get; }

        /// <summary>
        /// Forgets the devices of the previous discovery and starts a new one.
        /// </summary>
        public void StartDiscovery()
        {
            _devices.Clear();
            StartDiscoveryInternal();
        }

        /// <summary>
        /// Searches for the devices and reports each one through <see cref="OnDiscoverDevice"/>.
        /// </summary>
        protected abstract void StartDiscoveryInternal();

        /// <summary>
        /// Records the discovered device and raises <see cref="DeviceDiscovered"/>.
        /// </summary>
        /// <param name="deviceInfo"></param>
        protected void OnDiscoverDevice(IDeviceInfo deviceInfo)
        {
            _devices.Add(deviceInfo);
            var handler = DeviceDiscovered;
            if (handler != null)
            {
                handler(this, new DeviceDiscoveredEventArgs(deviceInfo));
            }
        }

        /// <summary>
        /// Returns the device of the current discovery equal to the given info, or null.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IDeviceInfo GetDevice(IDeviceInfo info)
        {
            return _devices.Find(device => device.Equals(info));
        }
    }
}
