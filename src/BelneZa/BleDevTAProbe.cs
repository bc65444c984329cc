/*
 * Drives a temperature probe that exposes four characteristics in separate services: temperature
 * data, an LED byte, battery level and a power-off switch. CharacteristicFound routes each pair by
 * service first, which matters because the LED and power-off characteristics share one UUID and
 * are told apart only by their service. IsInitialized needs only Gatt and the temperature
 * characteristic, so the other three may stay null, and the methods that use them check for null
 * and then do nothing. LED and power-off writes are posted to the main thread, KeepAlive reuses
 * the LED write, and ParseTempDataResponse decodes a signed 24-bit mantissa with a power-of-ten
 * exponent.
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
    public class BleDevTAProbe : BleDevBase {

        public BluetoothGattCharacteristic ChrTempData { get; private set; }
        public BluetoothGattCharacteristic ChrLEDs { get; private set; }
        public BluetoothGattCharacteristic ChrBattery { get; private set; }
        public BluetoothGattCharacteristic ChrPoweroff { get; private set; }

        readonly UUID m_serviceTempUuid = UUID.FromString("9d55a000-bc06-40ec-94cb-266609000419");
        readonly UUID m_chrTempDataUuid = UUID.FromString("9d55c000-bc06-40ec-94cb-266609000419");

        readonly UUID m_serviceLEDsUuid = UUID.FromString("9d55a001-bc06-40ec-94cb-266609000419");
        readonly UUID m_chrLEDsUuid = UUID.FromString("9d55c100-bc06-40ec-94cb-266609000419");

        readonly UUID m_serviceBatteryUuid = UUID.FromString("0000180f-0000-1000-8000-00805f9b34fb");
        readonly UUID m_chrBatteryUuid = UUID.FromString("00002a19-0000-1000-8000-00805f9b34fb");

        readonly UUID m_servicePoweroffUuid = UUID.FromString("9d55a002-bc06-40ec-94cb-266609000419");
        readonly UUID m_chrPoweroffUuid = UUID.FromString("9d55c100-bc06-40ec-94cb-266609000419");

        public BleDevTAProbe()
        {
            Clear();
            // The Bluetooth layer calls KeepAlive at this interval, which rewrites the LED byte
            // so the probe stays connected.
            KeepAliveInterval = TimeSpan.FromMinutes(1.0);
        }

        /// <summary>
        /// Nulls all four characteristics before the base reset, so IsInitialized reads false until
        /// discovery fills them again.
        /// </summary>
        public void Clear()
        {
            ChrTempData = null;
            ChrLEDs = null;
            ChrBattery = null;
            ChrPoweroff = null;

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
                // The first listed descriptor is treated as the notification switch. The returned
                // value comes only from the local registration call below, not from the descriptor
                // write.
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

            if (IsInitialized()) {

                ChrTempData.WriteType = GattWriteType.NoResponse;

                var descFound = ChrTempData.GetDescriptor(ChrTempData.Descriptors[0].Uuid);

                if (descFound != null)
                {
                    // Mirrors Subscribe but with the disable value.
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

                    Console.WriteLine("TA Found Temp data char");

                    return true;
                }
            }
            else if (srv.Uuid.CompareTo(m_serviceLEDsUuid) == 0)
            {
                if (chr.Uuid.CompareTo(m_chrLEDsUuid) == 0)
                {
                    ChrLEDs = chr;

                    Console.WriteLine("TA Found LEDs char");

                    return true;
                }
            }
            else if (srv.Uuid.CompareTo(m_serviceBatteryUuid) == 0)
            {
                if (chr.Uuid.CompareTo(m_chrBatteryUuid) == 0)
                {
                    ChrBattery = chr;

                    Console.WriteLine("TA Found Battery char");

                    return true;
                }
            }
            else if (srv.Uuid.CompareTo(m_servicePoweroffUuid) == 0)
            {
                if (chr.Uuid.CompareTo(m_chrPoweroffUuid) == 0)
                {
                    ChrPoweroff = chr;

                    Console.WriteLine("TA Found Poweroff char");
                    
                    return true;
                }

            }

            return false;
        }

        public static TempDataResponse ParseTempDataResponse(byte[] bytes)
        {
            // Null input or input shorter than five bytes leaves Success false and Temperature at
            // -999.
            TempDataResponse response = new TempDataResponse();

            //0x36 0x8a 0x00 0x00 0xfe
            //  36 = flags  0 0110110
            //   0x01 = R:no, S:no
            //   0x02 = units C:yes
            //   0x04 = data record type
            //   0x08 = time stamp field
            //   0x10 = Device ID field
            //   0x20 = report status annunciator field
            //  8a 00 00 = measurement check equal too hex 0x00008a F24
            //  fe = exponent of measurement value E-2
            //  cal F24 to C: .01*138 = 1.38c

            if (bytes != null && bytes.Length >= 5)
            {
                byte flags = bytes[0];

                bool isStoredRecord = NumUtils.IsBitSet(flags, 2);
                // When flag bit 1 is set the scaled value is stored as it is. Otherwise it is
                // passed through TemperatureUtils.ToCelsius below.
                bool isUnitC = NumUtils.IsBitSet(flags, 1);

                // Bytes 1 to 3 hold the mantissa least significant byte first. When the top bit of
                // bytes[3] is set, adding 0xFF000000 fills the upper byte with ones so the 24-bit
                // value keeps its sign as a 32-bit int. For example, FF FF FF becomes 0xFFFFFFFF,
                // which is -1, while 8A 00 00 stays 138.
                int unscaled = 0;

                //F24 is signed 24-bit
                if (NumUtils.IsBitSet(bytes[3], 7))
                    unscaled = (int)((uint)(bytes[1] + (bytes[2] << 8) + (bytes[3] << 16) + 0xFF000000));
                else
                    unscaled = (bytes[1] + (bytes[2]<<8) + (bytes[3]<<16));

                // Reading the exponent byte as signed turns 0xFE into -2, so the scaler is 10^-2 =
                // 0.01 and a mantissa of 138 becomes 1.38.
                sbyte exponent = (sbyte)(bytes[4]);

                float scaler = (float)Math.Pow(10.0, exponent);

                float scaled = unscaled * scaler;

                response.Temperature = isUnitC ? scaled : TemperatureUtils.ToCelsius(scaled);

                response.Success = true;
            }

            return response;
        }

        /// <summary>
        /// Writing 0 clears every LED bit, so each keep-alive also turns the LEDs off.
        /// </summary>
        public override void KeepAlive()
        {
            SetLEDs(0);
        }

        /// <summary>
        /// Posts the write to the main thread and returns at once, so Gatt and ChrLEDs are checked
        /// when the posted action runs, not at call time. The catch covers only failures while
        /// posting, because the action itself runs later.
        /// </summary>
        public void SetLEDs(byte value)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Gatt != null && ChrLEDs != null)
                    {
                        var val = new byte[] { value };

                        ChrLEDs.SetValue(val);

                        Gatt.WriteCharacteristic(ChrLEDs);
                    }
                });
            }
            catch (Exception)
            {
            }

        }

        public override void SignalState(bool active, TemperatureUtils.EThermalState state)
        {
            // Returns early when the LED characteristic was never found, so nothing is posted.
            if (Gatt == null || ChrLEDs == null)
                return;

            // Stays 0, with all LEDs off, when inactive or for any state not listed below.
            // Otherwise exactly one colour bit is set; for example, OK gives 0b010, which is
            // green.
            byte btVal = 0;

            if (active)
            {
                //Bit0 - 1 = Red ON
                //Bit1 - 1 = Green ON
                //Bit2 - 1 = Blue ON
                switch (state)
                {
                    case TemperatureUtils.EThermalState.TooHot:
                        btVal = 0b00000001;
                        break;

                    case TemperatureUtils.EThermalState.OK:
                        btVal = 0b00000010;
                        break;

                    case TemperatureUtils.EThermalState.TooCold:
                        btVal = 0b00000100;
                        break;
                }
            }

            SetLEDs(btVal);
        }

        /// <summary>
        /// Writes 1 to the power-off characteristic on the main thread and does nothing if that
        /// characteristic was not found. Unlike SetLEDs, this method does not catch exceptions from
        /// posting.
        /// </summary>
        public override void PowerDownOnDisconnect()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Gatt != null && ChrPoweroff != null)
                {
                    var val = new byte[] { 1 };

                    ChrPoweroff.SetValue(val);

                    Gatt.WriteCharacteristic(ChrPoweroff);
                }
            });
          
        }

        /// <summary>
        /// Temperature stays at -999 unless parsing succeeded, so check Success first.
        /// </summary>
        public class TempDataResponse
        {
            public bool Success { get; set; } = false;
            public float Temperature { get; set; } = -999.0f;
        }
    }
}
