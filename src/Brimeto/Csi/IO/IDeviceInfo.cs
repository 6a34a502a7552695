namespace Brimeto.Csi.IO
{
    /// <summary>
    /// Information about a discovered device.
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Returns the name of the device.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the link type the device was discovered on.
        /// </summary>
        LinkType LinkType { get; }
    }
}
