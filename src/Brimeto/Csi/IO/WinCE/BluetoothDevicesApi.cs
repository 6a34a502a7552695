/*
 * Runs one Bluetooth inquiry through the native driver, asks the driver for the name of each
 * responding device, and turns the results into BluetoothDevice objects on the scan link type. The
 * inquiry fills a fixed array of MaxResponses entries. A failed inquiry throws before any name is
 * queried, so the caller gets either the whole list or an exception.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Brimeto.Csi.IO.Internal;

namespace Brimeto.Csi.IO.WinCE
{
    /// <summary>
    /// Finds the Bluetooth devices in range by an inquiry through the Windows CE Bluetooth driver.
    /// </summary>
    internal static class BluetoothDevicesApi
    {
        private const uint GeneralInquiryAccessCode = 0x9e8b33;
        private const byte InquiryLength = 8;
        private const byte MaxResponses = 16;
        private const int MaxNameLength = 248;

        /// <summary>
        /// One device found by the inquiry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BthInquiryResult
        {
            /// <summary>
            /// Fields are laid out in declaration order to match the native result. Only ba, the
            /// 64-bit device address, is read here.
            /// </summary>
            public ulong ba;
            public uint cod;
            public ushort clock_offset;
            public byte page_scan_mode;
            public byte page_scan_period_mode;
            public byte page_scan_repetition_mode;
        }

        [DllImport("btdrt.dll")]
        private static extern int BthPerformInquiry(uint LAP, byte length, byte num_responses, uint cBuffer, out uint pcDiscoveredDevices, [In, Out] BthInquiryResult[] InquiryList);

        [DllImport("btdrt.dll", CharSet = CharSet.Unicode)]
        private static extern int BthRemoteNameQuery(ref ulong pba, uint cBuffer, out uint pcRequired, StringBuilder szString);

        /// <summary>
        /// Returns the Bluetooth devices in range.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Win32Exception">the inquiry failed, e.g. there is no radio or stack.</exception>
        public static IEnumerable<IBluetoothDevice> GetBluetoothDevices()
        {
            var results = new BthInquiryResult[MaxResponses];
            uint count;
            var error = BthPerformInquiry(GeneralInquiryAccessCode, InquiryLength, MaxResponses, (uint)results.Length, out count, results);
            if (error != 0)
            {
                throw new Win32Exception(error);
            }

            var devices = new List<IBluetoothDevice>();
            for (var i = 0; i < count; i++)
            {
                var address = results[i].ba;
                var name = new StringBuilder(MaxNameLength);
                uint required;
                // The buffer size passed is the capacity in characters. A nonzero return marks the
                // name as unreadable; it does not fail the scan.
                var nameRead = BthRemoteNameQuery(ref address, (uint)name.Capacity, out required, name) == 0;
                // The x12 format writes the address as 12 lowercase hex digits with leading zeros,
                // so 0x1122334455 becomes 001122334455. An unread name is stored as null, and
                // Ports stays empty because nothing here maps a port.
                devices.Add(new BluetoothDevice(nameRead ? name.ToString() : null, address.ToString("x12"), LinkType.BluetoothScan));
            }
            return devices;
        }
    }
}
