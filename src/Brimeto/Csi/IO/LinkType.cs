namespace Brimeto.Csi.IO
{
    /// <summary>
    /// The way devices are found. Link types are compared by reference.
    /// </summary>
    public class LinkType
    {
        /// <summary>
        /// Bluetooth devices paired with this device.
        /// </summary>
        public static readonly LinkType<IBluetoothDevice> BluetoothPaired = new LinkType<IBluetoothDevice>();

        /// <summary>
        /// Bluetooth devices in range, found by a scan.
        /// </summary>
        public static readonly LinkType<IBluetoothDevice> BluetoothScan = new LinkType<IBluetoothDevice>();
    }
}
