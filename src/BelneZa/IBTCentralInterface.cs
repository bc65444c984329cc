/*
 * Central-role Bluetooth contract: scan for devices that are reported through discovery, progress,
 * completion and failure events, connect to one device, read characteristics, and reach the
 * connected device through class-specific accessors.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using EldeLio.Events;

namespace BelneZa
{
    public interface IBTCentralInterface
    {
        bool IsScanning { get; }
        int DiscoveryTimeoutMSecs { get; set; }
        List<BNDevice> DiscoveredDevices { get; }
        BNDevice ConnectedDevice { get; }

        event EventHandler<FeedbackEventArgs> Feedback;
        event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;
        event EventHandler ScanComplete;
        event EventHandler<GenericEventArgs<double>> ScanProgress;
        event EventHandler<GenericEventArgs<string>> ScanFailed;
        event EventHandler<DeviceConnectedEventArgs> DeviceConnected;
        event EventHandler<DeviceConnectedEventArgs> DeviceDisconnected;
        event EventHandler<BTResponseEventArgs> BTResponse;

        Task BeginScanningForDevices();
        void StopScanningForDevices();
        /// <summary>
        /// Returns nothing, so whether the connection worked can't be read from the call itself.
        /// </summary>
        void ConnectToDevice(BNDevice device, bool pairNeeded);
        void Disconnect();
        EBleDevClass GetConnectedDeviceClass();
        /// <summary>
        /// Takes the characteristic as object, which leaves its concrete type to the
        /// implementation.
        /// </summary>
        Task<byte[]> ReadCharacteristic(object ch);

        BleDevBnSensor BnSensor { get; }
        BleDevFtSmartProbe FtSmartProbe { get; }
        BleDevMsIrTempGun MsIrTempGun { get; }
        BleDevTAProbe TAProbe { get; }
        BleDevHcIIGateway HcIIGateway { get; }
    }
}
