/*
 * Finds the temperature characteristic of an IR thermometer's BLE service, toggles notifications
 * on it, and decodes its payloads. CharacteristicFound logs every service and characteristic pair
 * it is given and keeps only the matching one. IsInitialized needs that characteristic and Gatt
 * before Subscribe or Unsubscribe will act. Unsubscribe only drops the local notification
 * registration and, unlike Subscribe, writes nothing to the descriptor.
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
    public class BleDevMsIrTempGun : BleDevBase
    {
        public BluetoothGattCharacteristic ChrTempData { get; private set; }

        readonly UUID m_serviceTempUuid = UUID.FromString("0000fff0-0000-1000-8000-00805f9b34fb");
        readonly UUID m_chrTempDataUuid = UUID.FromString("0000fff1-0000-1000-8000-00805f9b34fb");

        public BleDevMsIrTempGun()
        {
            Clear();
        }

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
                // The first descriptor listed is treated as the notification switch and is given
                // the enable value before the local registration. The returned result reflects
                // only that registration.
                var descFound = ChrTempData.GetDescriptor(ChrTempData.Descriptors[0].Uuid);

                if (descFound != null)
                {
                    descFound.SetValue(BluetoothGattDescriptor.EnableNotificationValue.ToArray());

                    Gatt.WriteDescriptor(descFound);
                }

                result = Gatt.SetCharacteristicNotification(ChrTempData, true);           
            }

            return result;
        }

        public bool Unsubscribe()
        {
            bool result = false;

            if (IsInitialized())
            {
                result = Gatt.SetCharacteristicNotification(ChrTempData, false);
            }

            return result;
        }

        public override bool CharacteristicFound(BluetoothGattService srv, BluetoothGattCharacteristic chr)
        {
            Console.WriteLine(string.Format("CHECK {0} - {1}", srv.Uuid, chr.Uuid));

            if (srv.Uuid.CompareTo(m_serviceTempUuid) == 0)
            {
                if (chr.Uuid.CompareTo(m_chrTempDataUuid) == 0)
                {
                    ChrTempData = chr;

                    Console.WriteLine("found IR Temp data char");

                    return true;
                }
            }

            return false;
        }

        public static TempDataResponse ParseTempDataResponse(byte[] bytes)
        {
            TempDataResponse response = new TempDataResponse();

            // Null input or input shorter than 12 bytes leaves Success false and Temperature at
            // -999. Otherwise bytes 8 and 9 form an unsigned big-endian value in tenths of a
            // degree, so 0x01 0x17 gives 279, which is 27.9. No sign is read, so the value is
            // never negative.
            if (bytes != null && bytes.Length >= 12)
            {
                //08/15 12:02:59.346: D/BleDevGatt(7147): Char: {0000fff4-0000-1000-8000-00805f9b34fb} / Bytes: [170,170,85,128,6,7,0,0,1,18,4,25,8,240,17,128]  ... ' MAC-05/18/07-12:04:25 10:24 = 0x810F = 27.90

                response.Temperature = (bytes[8] * 256 + bytes[9])/10.0f;
                // The whole payload is kept by reference, so callers can read fields the parser
                // does not decode.
                response.Bytes = bytes;

                response.Success = true;
            }

            return response;
        }

        public class TempDataResponse
        {
            public bool Success { get; set; } = false;
            public float Temperature { get; set; } = -999.0f;
            public byte[] Bytes { get; set; }
        }
    }
}
