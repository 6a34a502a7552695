using System;
using System.Collections.Generic;

namespace Brimeto.Csi.IO.Internal
{
    /// <summary>
    /// Base of the device managers. Starts the discovery on each provider and reports their
    /// devices through <see cref="DeviceDiscovered"/>.
    /// </summary>
    public abstract class DeviceManagerBase
    {
        /// <summary>
        /// Raised for each device discovered by any provider, with the manager as sender.
        /// </summary>
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        /// <summary>
        /// Returns all the providers.
        /// </summary>
        protected abstract IEnumerable<IDeviceProvider> Providers { get; }

        /// <summary>
        /// Starts the discovery on each provider in turn.
        /// </summary>
        public void StartDiscovery()
        {
            foreach (var provider in Providers)
            {
                provider.StartDiscovery();
            }
        }

        /// <summary>
        /// Returns the device for the given device info from the provider of its link type, or the
        /// default value when no provider of that type has it.
        /// </summary>
        /// <typeparam name="T">type of the device.</typeparam>
        /// <param name="info"></param>
        /// <returns></returns>
        public T GetDevice<T>(IDeviceInfo info)
        {
            foreach (var provider in Providers)
            {
                var typedProvider = provider as IDeviceProvider<T>;
                if (typedProvider != null && provider.LinkType == info.LinkType)
                {
                    return typedProvider.GetDevice(info);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Reports a device discovered by a provider.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnDeviceDiscovered(object sender, DeviceDiscoveredEventArgs e)
        {
            var handler = DeviceDiscovered;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
