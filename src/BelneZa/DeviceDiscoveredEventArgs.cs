/*
 * Event data pairing a discovered device with its RSSI and scan record.
 */
using System;

namespace BelneZa
{
    public class DeviceDiscoveredEventArgs : EventArgs
    {
        public BNDevice Device;
        public int Rssi;
        public byte[] ScanRecord;
    }
}
