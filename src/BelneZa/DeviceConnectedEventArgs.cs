/*
 * Event data holding a device object and a success flag, both set by the constructor.
 */
using System;

namespace BelneZa
{
    public class DeviceConnectedEventArgs : EventArgs
    {
        public BNDevice ConnectedDevice;
        public bool Success;

        public DeviceConnectedEventArgs(BNDevice connectedDevice, bool success)
        {
            ConnectedDevice = connectedDevice;
            Success = success;
        }
    }
}
