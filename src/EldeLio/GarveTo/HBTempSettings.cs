/*
 * Holds a temperature sensor's configuration and converts it between three forms: reply byte
 * arrays read by the Parse methods, payload arrays made by the Build methods, and a key=value
 * string for storage. Each Parse method overwrites only its own group of fields, and only when the
 * array is long enough, so a null or short reply leaves the previous values in place.
 * ParseDeviceFeatures and ParseTemperatureCfg both link AdvVisibilityTimeoutSecs with
 * FEATURE_ALWAYS_VISIBLE, so the order they run in decides what each one sees. Feature and
 * accelerometer flags can also be edited one bit at a time through the helpers.
 */
using System;
using System.Text;
using EldeLio.Utils;

namespace EldeLio.GarveTo
{
    // Bririno (Inpod, RPi, or Wasp) Temperature Sensor can be configured
    // via Bluetooth. Prior to v2.2 we configured the following:
    // - NextTemp= & NextTempTime= and ReportTemp= (must be greater than 600 sec).
    // Also the "high beacon" frequency is configured the same, and the connection
    // rate is fixed.
    // With 2.2 we configure the beacon rate and both "high beacon" and the normal
    // (slower) beacon interval can be set as well as the live connection interval.

    // In some cases higher priority sensors (matched with auto-detect triggers in
    // acceleration sensors and/or timeouts in connection-based temperature sensors)
    // can be configured as "PRIORITY_DEVICE". The default is false.


    public class HBTempSettings
    {
        // Bririno 2 stuff where versionWasp's firmware is 2.0.96 or greater
        const uint DEFAULT_APPLICATION = BNTagDefines.APP_TEMPERATURE;
        const uint DEFAULT_FEATURES = BNTagDefines.FEATURE_WATCHDOG_DISABLED;


        const byte DEFAULT_SENSOR_CLASS = BNTagDefines.SENSOR_CLASS_TEMP;
        /// <summary>
        /// Bits 0x01 through 0x08 ORed together give 0x0F. The two DISABLED bits stay clear.
        /// </summary>
        const byte DEFAULT_ACCEL_USE_FLAGS = BNTagDefines.ACCEL_USE_FLG_DETECT_ROLLDOOR | BNTagDefines.ACCEL_USE_FLG_DETECT_SWINGDOOR |
                                            BNTagDefines.ACCEL_USE_FLG_REPORT_MAGNETOMETER | BNTagDefines.ACCEL_USE_FLG_MAKE_DOWNLOADABLE;



        // These are a bit silly since they correspond to the radio setting and appear
        // fixed in the user-facing app. But they may need to change quite quickly in order
        // to have two-way dialogs.
        public UInt16 AdvVisibilityTimeoutSecs { get; set; } //  Previously set in "period" parameter - assumes if=10
        /// <summary>
        /// SetDefaults does not set this. A new instance holds default(ETxPower), which is 0
        /// (TxPower0), and calling SetDefaults on an existing instance leaves the current power as
        /// it is.
        /// </summary>
        public HBTempSettings.ETxPower TxPower { get; set; }

        public UInt16 TempCheckItvSecs { get; set; }
        public UInt16 TempPeriodicWriteItvSecs { get; set; }
        public Single TempWriteOnDelta { get; set; }


        // New catchall since all apps need to get these working...
        public uint ApplicationsState { get; set; }
        public uint EnabledFeatures { get; set; }

        /// <summary>
        /// These are plain fields rather than properties, but SetDefaults and SetFrom reset and
        /// copy them like the rest.
        /// </summary>
        public Boolean HiResTempEnabled = false;
        public UInt16 HiResTempItvSecs = 10;
        public Single HiResTempMinCels = 50.0f;
        public Single HiResTempMaxCels = 100.0f;


        // Only check when connected to Wasp
        public Byte SensorClass { get; set; }
        public Byte AccelUseFlags { get; set; }

        public HBTempSettings()
        {
            SetDefaults();
        }

        /// <summary>
        /// A null argument yields defaults, because SetFrom falls back to SetDefaults.
        /// </summary>
        public HBTempSettings(HBTempSettings other)
        {
            SetFrom(other);
        }


        public void SetDefaults()
        {
            SensorClass = DEFAULT_SENSOR_CLASS;
            ApplicationsState = DEFAULT_APPLICATION;
            AdvVisibilityTimeoutSecs = 30;
            TempCheckItvSecs = 60;
            TempPeriodicWriteItvSecs = 600;
            TempWriteOnDelta = 0.0f;
            AccelUseFlags = DEFAULT_ACCEL_USE_FLAGS;
            EnabledFeatures = DEFAULT_FEATURES;
            HiResTempEnabled = false;
            HiResTempItvSecs = 10;
            HiResTempMinCels = 50.0f;
            HiResTempMaxCels = 100.0f;
        }

        public void SetFrom(HBTempSettings other)
        {
            if (other == null)
            {
                SetDefaults();
                return;
            }

            // This copies every settable member, including TxPower, which SetDefaults never sets,
            // so the copy matches the source field by field.
            SensorClass = other.SensorClass;
            ApplicationsState = other.ApplicationsState;
            EnabledFeatures = other.EnabledFeatures;
            TxPower = other.TxPower;
            AdvVisibilityTimeoutSecs = other.AdvVisibilityTimeoutSecs;
            TempCheckItvSecs = other.TempCheckItvSecs;
            TempPeriodicWriteItvSecs = other.TempPeriodicWriteItvSecs;
            TempWriteOnDelta = other.TempWriteOnDelta;
            AccelUseFlags = other.AccelUseFlags;


            // Added for HiRes
            HiResTempEnabled = other.HiResTempEnabled;
            HiResTempItvSecs = other.HiResTempItvSecs;
            HiResTempMinCels = other.HiResTempMinCels;
            HiResTempMaxCels = other.HiResTempMaxCels;

        }


        public Boolean HasFeature(UInt32 feature)
        {
            // This is true if any bit of the mask is set, so a mask with several bits passes when
            // only one of them is on.
            return (EnabledFeatures & feature) != 0;
        }

        public void SetFeature(uint feature, Boolean active)
        {
            // For example, SetFeature(0x10, true) on the default 0x20 gives 0x30, and
            // SetFeature(0x20, false) then leaves 0x10.
            if (active)
                EnabledFeatures |= feature;
            else
                EnabledFeatures &= ~feature;
        }

        public void ToggleFeature(uint feature)
        {
            // Because this builds on HasFeature, a multi-bit mask is cleared entirely if any of
            // its bits was set, and set entirely only if none was.
            SetFeature(feature, !HasFeature(feature));
        }


        public Boolean HasAccelUse(Byte flag)
        {
            // As with HasFeature, this is true when any bit of the mask is on.
            return (AccelUseFlags & flag) > 0;
        }

        public void SetAccelUse(Byte flag, Boolean active)
        {
            // The ~ operator promotes the flag to int, so the result is cast back to Byte. ~0x01
            // is -2 as an int and 0xFE as a byte, which clears only bit 0.
            if (active)
                AccelUseFlags |= flag;
            else
                AccelUseFlags &= (Byte)~flag;
        }






        public void ParseTemperatureCfg(byte[] bytes)
        {
            // The payload starts at offset 3 with the same layout BuildTemperatureCfgBuffer writes
            // from offset 0, so 3 + 8 = 11 bytes are required.
            if (bytes != null && bytes.Length >= 11)
            {
                TempCheckItvSecs = BinUtils.PayloadBytesToUInt16(bytes, 3);
                TempPeriodicWriteItvSecs = BinUtils.PayloadBytesToUInt16(bytes, 5);
                TempWriteOnDelta = BinUtils.PayloadBytesToFloat(bytes, 7);

                // AdvVisibilityTimeoutSecs not necessarily parsed and doesn't have its own command so must be set from FEATURE_ALWAYS_VISIBLE
                if (AdvVisibilityTimeoutSecs == 0)
                    SetFeature(BNTagDefines.FEATURE_ALWAYS_VISIBLE, true);

            }
        }

        public void ParseDeviceFeatures(byte[] bytes)
        {
            // This reads the 7-byte layout of BuildDeviceFeaturesBuffer from offset 3 (3 + 7 =
            // 10): four bytes of features, two of visibility timeout and one of transmit power.
            if (bytes != null && bytes.Length >= 10)
            {
                EnabledFeatures = BinUtils.PayloadBytesToUInt32(bytes, 3);
                AdvVisibilityTimeoutSecs = BinUtils.PayloadBytesToUInt16(bytes, 7);
                // The byte is reinterpreted as the sbyte-based enum, so in the default unchecked
                // context 233 comes back as -23 (TxPowerM23). A value that matches no member is
                // kept as an unnamed enum value.
                TxPower = (ETxPower)bytes[9];

                // AdvVisibilityTimeoutSecs hasn't got its own command and must be set from FEATURE_ALWAYS_VISIBLE
                if (HasFeature(BNTagDefines.FEATURE_ALWAYS_VISIBLE))
                    AdvVisibilityTimeoutSecs = 0;
            }
        }

        // Bririno 2.1+ only
        public void ParseFunctionality(byte[] bytes)
        {
            // Byte 2 must be CMDRESP_SUCCESS. The class and flags come from bytes 4 and 5, so 6
            // bytes is the minimum, and these are the same two bytes BuildFunctionalityBuffer
            // sends.
            if (bytes != null && bytes.Length >= 6 && bytes[2] == BNTagDefines.CMDRESP_SUCCESS)
            {
                SensorClass = bytes[4];
                AccelUseFlags = bytes[5];
            }
        }

        // Bririno 3.2+ only
        public void ParseHiResSettings(byte[] bytes)
        {
            // This needs the success code at byte 2 and 3 + 11 = 14 bytes. It reads the layout
            // BuildHiResSettingsBuffer writes: enable byte at 3, interval at 4–5, minimum at 6–9
            // and maximum at 10–13.
            if (bytes != null && bytes.Length >= 14 && bytes[2] == BNTagDefines.CMDRESP_SUCCESS)
            {
                // Any nonzero byte counts as enabled.
                HiResTempEnabled = (bytes[3] > 0);
                HiResTempItvSecs = BinUtils.PayloadBytesToUInt16(bytes, 4);
                HiResTempMinCels = BinUtils.PayloadBytesToFloat(bytes, 6);
                HiResTempMaxCels = BinUtils.PayloadBytesToFloat(bytes, 10);
            }
        }


        public void ParseApplications(byte[] bytes)
        {
            // 3 + 4 = 7 bytes, holding the 32-bit application word from offset 3.
            if (bytes != null && bytes.Length >= 7)
            {
                ApplicationsState = BinUtils.PayloadBytesToUInt32(bytes, 3);
            }
        }


        public byte[] BuildDeviceFeaturesBuffer()
        {
            Byte[] settingsBuffer = new byte[7];

            BinUtils.UInt32ToPayloadBytes(EnabledFeatures, settingsBuffer, 0);
            BinUtils.UInt16ToPayloadBytes(AdvVisibilityTimeoutSecs, settingsBuffer, 4);
            // In the default unchecked context this cast turns TxPowerM23 (-23) into 233 and
            // TxPowerM6 (-6) into 250, and ParseDeviceFeatures maps them back.
            settingsBuffer[6] = (Byte)TxPower;

            return settingsBuffer;
        }

        public byte[] BuildFunctionalityBuffer()
        {
            return (new byte[] { SensorClass, AccelUseFlags });
        }

        public byte[] BuildHiResSettingsBuffer()
        {
            Byte[] settingsBuffer = new byte[11];

            // True is sent as 1 and false as 0.
            settingsBuffer[0] = (Byte)(HiResTempEnabled ? 1 : 0);

            BinUtils.UInt16ToPayloadBytes(HiResTempItvSecs, settingsBuffer, 1);

            BinUtils.FloatToPayloadBytes(HiResTempMinCels, settingsBuffer, 3);
            BinUtils.FloatToPayloadBytes(HiResTempMaxCels, settingsBuffer, 7);

            return settingsBuffer;
        }


        public byte[] BuildTemperatureCfgBuffer()
        {
            // The check interval goes at 0–1, the periodic write interval at 2–3, and
            // write-on-delta as a 4-byte float at 4–7.
            Byte[] settingsBuffer = new byte[8];

            BinUtils.UInt16ToPayloadBytes(TempCheckItvSecs, settingsBuffer, 0);
            BinUtils.UInt16ToPayloadBytes(TempPeriodicWriteItvSecs, settingsBuffer, 2);
            BinUtils.FloatToPayloadBytes(TempWriteOnDelta, settingsBuffer, 4);

            return settingsBuffer;
        }

        public byte[] BuildApplicationsBuffer()
        {
            byte[] settingsBuffer = new byte[4];

            BinUtils.UInt32ToPayloadBytes(ApplicationsState, settingsBuffer, 0);
            return settingsBuffer;
        }



        //--------------------------------------
        // Db config string


        public String ToDbConfigString()
        {
            // Only five fields are stored. Sensor class, applications, transmit power,
            // accelerometer flags and the high-res settings are left out, so a round trip through
            // FromDbConfigString leaves them untouched. With defaults the result is
            // typ=HBTemp;fea=32;vsb=30;chk=60;wrt=600;dlt=0.
            StringBuilder buf = new StringBuilder("typ=HBTemp");
            buf.Append(";fea=").Append(EnabledFeatures);
            buf.Append(";vsb=").Append(AdvVisibilityTimeoutSecs);
            buf.Append(";chk=").Append(TempCheckItvSecs);
            buf.Append(";wrt=").Append(TempPeriodicWriteItvSecs);
            buf.Append(";dlt=").Append(TempWriteOnDelta);
            return buf.ToString();
        }


        public void FromDbConfigString(String str)
        {
            // This reads back the same five keys, passing 0, 30, 60, 600 and 1.5 to
            // ParamString.GetParseValue alongside them. The typ entry written by ToDbConfigString
            // isn't read here.
            EnabledFeatures = (uint)ParamString.GetParseValue(str, "fea", 0);
            AdvVisibilityTimeoutSecs = (ushort)ParamString.GetParseValue(str, "vsb", 30);
            TempCheckItvSecs = (ushort)ParamString.GetParseValue(str, "chk", 60);
            TempPeriodicWriteItvSecs = (ushort)ParamString.GetParseValue(str, "wrt", 600);
            TempWriteOnDelta = ParamString.GetParseValue(str, "dlt", 1.5f);
        }


        public String GetSensorClassLabel()
        {
            return GetSensorClassLabel(SensorClass);
        }

        public static String GetSensorClassLabel(Byte sensorClass)
        {
            // This matches the exact class value. Any other byte, for example 4, yields "UNKNOWN
            // (4)".
            switch (sensorClass)
            {
                case BNTagDefines.SENSOR_CLASS_TEMP:
                    return "HCtemp";
                case BNTagDefines.SENSOR_CLASS_SHIP:
                    return "HCship";
                case BNTagDefines.SENSOR_CLASS_DISH:
                    return "Dishguard";
                default:
                    return String.Format("UNKNOWN ({0})", sensorClass);
            }
        }

        /// <summary>
        /// The members hold the signed values -23, -6, 0 and 4, which is why the underlying type is
        /// sbyte rather than byte.
        /// </summary>
        public enum ETxPower : sbyte
        {
            TxPowerM23 = -23,
            TxPowerM6 = -6,
            TxPower0 = 0,
            TxPower4 = 4,
        }

        /// <summary>
        /// Each member equals one FEATURE_* bit (0x01, 0x08, 0x20), so it can be cast to uint and
        /// passed to HasFeature or SetFeature.
        /// </summary>
        public enum ETempFlags : uint
        {
            VisibleNoTimeout = BNTagDefines.FEATURE_ALWAYS_VISIBLE,
            IsPriorityDevice = BNTagDefines.FEATURE_PRIORITY_DEVICE,
            IsWatchdogDisabled = BNTagDefines.FEATURE_WATCHDOG_DISABLED,
        }

        public enum EAccelUseFlags : byte
        {
            /// <summary>
            /// Each member equals one ACCEL_USE_FLG_* bit, so it can be cast to Byte for
            /// HasAccelUse or SetAccelUse.
            /// </summary>
            RollDoorCloDet = BNTagDefines.ACCEL_USE_FLG_DETECT_ROLLDOOR,
            SwingDoorCloDet = BNTagDefines.ACCEL_USE_FLG_DETECT_SWINGDOOR,
            UseMagnetics = BNTagDefines.ACCEL_USE_FLG_REPORT_MAGNETOMETER,
            DistressMakesDownloadable = BNTagDefines.ACCEL_USE_FLG_MAKE_DOWNLOADABLE,
            DisableDistressAlert = BNTagDefines.ACCEL_USE_FLG_DISTRESS_DISABLED,
            DisableLedActivity = BNTagDefines.ACCEL_USE_FLG_DOORLEDS_DISABLED,
        }

        public enum ESensorClass : byte
        {
            HCtempTempSensor = BNTagDefines.SENSOR_CLASS_TEMP,
            HCshipDataLogger = BNTagDefines.SENSOR_CLASS_SHIP,
        }
    }
}
