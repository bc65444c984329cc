/*
 * Finds the temperature-data characteristic of one BLE service, turns notifications on it on or
 * off, and decodes its notification payloads. CharacteristicFound keeps the characteristic only
 * when both the service UUID and the characteristic UUID match. IsInitialized then needs it
 * together with Gatt, and until both are set Subscribe and Unsubscribe return false without
 * touching the device. ParseTempDataResponse is static and keeps no state, so received bytes can
 * be decoded without an instance.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Java.Util;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using EldeLio.Utils;

namespace BelneZa
{
    public class BleDevFtSmartProbe : BleDevBase {

        public BluetoothGattCharacteristic ChrTempData { get; private set; }

        readonly UUID m_serviceTempUuid = UUID.FromString("0000a000-0000-1000-8000-00805f9b34fb");
        readonly UUID m_chrTempDataUuid = UUID.FromString("0000a003-0000-1000-8000-00805f9b34fb");

        public BleDevFtSmartProbe()
        {
            Clear();
        }

        /// <summary>
        /// Resets the characteristic found here, then lets the base reset its own state; the
        /// constructor calls it so a new instance starts uninitialized.
        /// </summary>
        public void Clear()
        {
            ChrTempData = null;

            base.Clear();
        }

        public override bool IsInitialized()
        {
            return (Gatt != null && ChrTempData != null);
        }

        public bool Subscribe()
        {
            bool result = false;

            if (IsInitialized())
            {
                ChrTempData.WriteType = GattWriteType.NoResponse;
                // The first descriptor listed on the characteristic is treated as the notification
                // switch, and the enable value is written to it so the probe starts sending.
                var descFound = ChrTempData.GetDescriptor(ChrTempData.Descriptors[0].Uuid);

                if (descFound != null)
                {
                    descFound.SetValue(BluetoothGattDescriptor.EnableNotificationValue.ToArray());

                    Gatt.WriteDescriptor(descFound);
                }

                // The returned flag comes only from the local notification registration; the
                // descriptor write above is asynchronous and its outcome is not part of the
                // result.
                result = Gatt.SetCharacteristicNotification(ChrTempData, true);           
            }

            return result;
        }

        public bool Unsubscribe()
        {
            bool result = false;

            if (IsInitialized()) {

                ChrTempData.WriteType = GattWriteType.NoResponse;

                var descFound = ChrTempData.GetDescriptor(ChrTempData.Descriptors[0].Uuid);

                if (descFound != null)
                {
                    // Same sequence as Subscribe but with the disable value, so the probe stops
                    // sending and the local registration is dropped.
                    descFound.SetValue(BluetoothGattDescriptor.DisableNotificationValue.ToArray());

                    Gatt.WriteDescriptor(descFound);
                }

                result = Gatt.SetCharacteristicNotification(ChrTempData, false);
            }

            return result;
        }

        public override bool CharacteristicFound(BluetoothGattService srv, BluetoothGattCharacteristic chr)
        {
            if (srv.Uuid.CompareTo(m_serviceTempUuid) == 0)
            {
                if (chr.Uuid.CompareTo(m_chrTempDataUuid) == 0)
                {
                    ChrTempData = chr;

                    Console.WriteLine("FT Found Temp data char");

                    return true;
                }
            }

            return false;
        }

        public static TempDataResponse ParseTempDataResponse(byte[] bytes)
        {
            TempDataResponse response = new TempDataResponse();

            // Null input or input shorter than six bytes leaves Success false and Temperature at
            // the -999 default.
            if (bytes != null && bytes.Length >= 6)
            {
                // Bytes 0 and 1 form a big-endian signed value in hundredths of a degree, and they
                // are swapped so BitConverter reads them correctly on a little-endian host. For
                // example, 0x09 0xC4 gives 2500, which is 25.00, and 0xFF 0x38 gives -200, which
                // is -2.00.
                response.Temperature = BitConverter.ToInt16(new byte[] { bytes[1], bytes[0] }, 0) / 100.0f;
                response.VersionMajor = bytes[2];
                response.VersionMinor = bytes[3];
                response.Battery = bytes[4];
                response.ButtonState = bytes[5];
                response.Success = true;
            }

            return response;
        }

        public class TempDataResponse
        {
            public bool Success { get; set; } = false;
            public float Temperature { get; set; } = -999.0f;
            public byte VersionMajor { get; set; } = 0;
            public byte VersionMinor{ get; set; } = 0;
            public byte Battery { get; set; } = 0;
            public byte ButtonState { get; set; } = 0;
        }
    }
}
