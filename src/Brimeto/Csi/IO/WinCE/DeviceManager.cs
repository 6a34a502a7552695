/*
 * Builds two Bluetooth providers, one listing paired devices and one scanning for nearby ones,
 * feeds both providers' discoveries into the shared OnDeviceDiscovered handler, and exposes them
 * through Providers.
 */
using System.Collections.Generic;
using Brimeto.Csi.IO.Internal;

namespace Brimeto.Csi.IO.WinCE
{
    /// <summary>
    /// Device manager for WinCE. 
    /// </summary>
    public class DeviceManager : DeviceManagerBase
    {
        private readonly BluetoothProvider _providerPaired;
        private readonly BluetoothProvider _provider;

        #region Constructors

        /// <summary>
        /// Constructor for the device manager.
        /// </summary>    
        public DeviceManager()
        {
            _providerPaired = new BluetoothProvider(LinkType.BluetoothPaired);
            _provider = new BluetoothProvider(LinkType.BluetoothScan);
            // Both providers share one handler, so the manager sees devices from either source.
            _providerPaired.DeviceDiscovered += OnDeviceDiscovered;
            _provider.DeviceDiscovered += OnDeviceDiscovered;            
        }

        #endregion

        /// <summary>
        /// Returns all the providers.
        /// </summary>
        protected override IEnumerable<IDeviceProvider> Providers
        {
            get
            {
                // Paired provider comes first, so the base class enumerates it before the scan
                // provider.
                yield return _providerPaired;
                yield return _provider;
            }
        }
    }
}
