namespace Brimeto.Csi.IO
{
    /// <summary>
    /// Discovers the devices of one link type.
    /// </summary>
    public interface IDeviceProvider
    {
        /// <summary>
        /// Returns the link type the provider supports.
        /// </summary>
        LinkType LinkType { get; }

        /// <summary>
        /// Starts the discovery of devices.
        /// </summary>
        void StartDiscovery();
    }
}
