namespace Brimeto.Csi.IO
{
    /// <summary>
    /// Discovers the devices of one link type and returns them as <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">type of the devices the provider returns.</typeparam>
    public interface IDeviceProvider<T> : IDeviceProvider
    {
        /// <summary>
        /// Returns the device for the given device info.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        T GetDevice(IDeviceInfo info);
    }
}
