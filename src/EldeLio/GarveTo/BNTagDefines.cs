/*
 * Gathers the numbers the sensor code shares: record header offsets, record types and subtypes,
 * command classes and codes, response codes, bit masks for features, applications and
 * accelerometer use, and Bluetooth service and characteristic identifiers. Every value is a
 * compile-time constant, so each caller gets its own copy of the value and the class holds no
 * state. The static helpers classify a sensor by build number or identifier.
 * GetSensorVersionString calls GetSensorLabel, which tests the build against the inclusive ranges
 * in turn.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.GarveTo
{
    // From BNTagDefines.hpp which is from a range of files
    public static class BNTagDefines
    {
        /// <summary>
        /// IsGpsSensor matches an identifier against this value and GpsSensorId_old by exact
        /// equality, and no other identifier counts as a GPS sensor.
        /// </summary>
        public const Int64 GpsSensorId_new = 280440142237455L;
        public const Int64 GpsSensorId_old = 16557351571455L;
        public const Int64 SmartTempsProbeId = 280379793539329L; // BNProbe_TA
        public const Int64 IrGunTempProbeId = 280379793539330L;
        public const Int64 TAProbeId = 280379793539331L;

        /// <summary>
        /// At -126 this sits six degrees below the -120 floor held in MinValidSensorTemperature, so
        /// it falls outside the valid reading range.
        /// </summary>
        public const Single DistressTemperature = -126f;
        public const Single MinValidSensorTemperature = -120f;


        public const Int32 B_ADDR_LEN = 6;


        // Record positions (sync1)
        public const Int32 RDB_REC_SYNTAX_V1 = 1;
        /// <summary>
        /// A version 1 header is 10 bytes, so the payload offset equals the header length. The gaps
        /// between offsets leave three bytes for the record index (1 to 3), three for the timestamp
        /// (6 to 8) and one for the payload length (9).
        /// </summary>
        public const Int32 RDB_S1_REC_HDR_LEN = 10;
        public const Int32 REC_S1_OFS_REC_SYNTAX = 0;
        public const Int32 REC_S1_OFS_REC_IDX = 1;
        public const Int32 REC_S1_OFS_TYPE = 4;
        public const Int32 REC_S1_OFS_SUBTYPE = 5;
        public const Int32 REC_S1_OFS_TIMESTAMP = 6;
        public const Int32 REC_S1_OFS_PAYLOAD_LEN = 9;
        public const Int32 REC_S1_OFS_PAYLOAD = 10;


        // Record positions (sync2)
        public const Int32 RDB_REC_SYNTAX_V2 = 2;
        /// <summary>
        /// Version 2 keeps every version 1 offset except the payload, which moves from 10 to 11.
        /// The header grows to 11 bytes and the payload length field gets two bytes (9 and 10). A
        /// reader must choose the offset set from the syntax byte at offset 0, or it will start the
        /// payload one byte off.
        /// </summary>
        public const Int32 RDB_S2_REC_HDR_LEN = 11;
        public const Int32 REC_S2_OFS_REC_SYNTAX = 0;
        public const Int32 REC_S2_OFS_REC_IDX = 1;
        public const Int32 REC_S2_OFS_TYPE = 4;
        public const Int32 REC_S2_OFS_SUBTYPE = 5;
        public const Int32 REC_S2_OFS_TIMESTAMP = 6;
        public const Int32 REC_S2_OFS_PAYLOAD_LEN = 9;
        public const Int32 REC_S2_OFS_PAYLOAD = 11;


        // Record types
        public const Int32 RECTYPE_SYSTEM = 1;
        /// <summary>
        /// Record types are plain values, not bits. System, transmission, test and multirecord use
        /// 1 to 4, and the sensor types start at 10.
        /// </summary>
        public const Int32 RECTYPE_TRANSMISSION = 2;
        public const Int32 RECTYPE_TEST = 3;
        public const Int32 RECTYPE_MULTIRECORD = 4;
        public const Int32 RECTYPE_TEMPERATURE = 10;
        public const Int32 RECTYPE_DOOR = 11;
        public const Int32 RECTYPE_WHEEL = 12;
        public const Int32 RECTYPE_GPS = 13;
        public const Int32 RECTYPE_DISHGUARD = 14;

        // Record subtypes
        public const Int32 RECSUBTYPE_SYS_BOOT = 1;
        /// <summary>
        /// Subtype numbers only mean something together with a record type. The value 1 is a boot
        /// record under RECTYPE_SYSTEM, a single-sensor transmission under RECTYPE_TRANSMISSION and
        /// a low-res fix under RECTYPE_GPS, so decoding has to switch on the type first.
        /// </summary>
        public const Int32 RECSUBTYPE_SYS_DATE_SET = 2;
        public const Int32 RECSUBTYPE_SYS_RDB_ERASED = 3;
        public const Int32 RECSUBTYPE_SYS_RDB_FILLER = 4;
        public const Int32 RECSUBTYPE_SYS_SERVICE = 5;
        public const Int32 RECSUBTYPE_SYS_BATT_USE = 6;
        public const Int32 RECSUBTYPE_SYS_COMMENT = 7;
        public const Int32 RECSUBTYPE_SYS_CFG_SET = 8;

        public const Int32 SYS_COMMENT_TYPE_FREETEXT = 0;
        public const Int32 SYS_COMMENT_MAX_LEN = 17;

        public const Int32 SYS_SERVICE_TYPE_NEWBATTERY = 0;

        public const Int32 RECSUBTYPE_XMIT_UNKNOWN = 0;     // Don't write this!!
        public const Int32 RECSUBTYPE_XMIT_SINGLE_SENSOR = 1;
        public const Int32 RECSUBTYPE_XMIT_WASP_STATS = 2;
        public const Int32 RECSUBTYPE_XMIT_WASP_LOG = 3;
        public const Int32 RECSUBTYPE_XMIT_ADV_TEMP_DATA = 4;
        public const Int32 RECSUBTYPE_XMIT_ADV_DATA = 5;
        public const Int32 RECSUBTYPE_XMIT_FULL_ADV = 6;

        public const Int32 RECSUBTYPE_TEST_RAW_ACCEL = 1;

        public const Int32 RECSUBTYPE_MULTI_TEMP_2B = 1;

        public const Int32 RECSUBTYPE_GPS_LOWRES = 1;       // Payload: {latHdg, latMin, lonHdg, lonMin, Hdop, Vdop, Sec, tbd}
        public const Int32 RECSUBTYPE_GPS_HIGHRES_1 = 2;    // Payload: {Month, Hour, Min, Sec, latDeg, latMinD, latMinF, latHdg}
        public const Int32 RECSUBTYPE_GPS_HIGHRES_2 = 3;    // Payload: {Vel16, NumSat, tbd, lonDeg, lonMinD, lonMinF, lonHdg}

        public const Int32 RECSUBTYPE_DISHGUARD_LASTCYCLE = 1;  // Payload: {Result, TimFront, TempFront, TimRear, TempRear, TimIR, TempIR}

        public const Int32 RECSUBTYPE_TEMP_INT_VALUE = 1;
        /// <summary>
        /// The temperature subtypes 1 to 4 are also distinct values, and each applies only under
        /// RECTYPE_TEMPERATURE.
        /// </summary>
        public const Int32 RECSUBTYPE_TEMP_DEC_VALUE = 2;
        public const Int32 RECSUBTYPE_TEMP_BATTERY = 3;
        public const Int32 RECSUBTYPE_TEMP_REPEATER = 4;

        /// <summary>
        /// Reason codes are typed as Byte, unlike the Int32 subtypes above, so they can be written
        /// into or compared with a byte buffer without a cast.
        /// </summary>
        public const Byte TEMP_REASON_INITIAL = 0;
        public const Byte TEMP_REASON_DELTA = 1;
        public const Byte TEMP_REASON_INTERVAL = 2;
        public const Byte TEMP_REASON_ADVERT_TEMP = 3;
        public const Byte TEMP_REASON_ADVERT_CONFIG = 4;


        /// <summary>
        /// Advertisement data types run from 0 to 11 with no gaps. Each is a distinct value rather
        /// than a bit, so a type field holds one of them, not a combination.
        /// </summary>
        public const Int32 ADVERT_DATA_TYPE_NONE = 0;
        public const Int32 ADVERT_DATA_TYPE_TEMP = 1;
        public const Int32 ADVERT_DATA_TYPE_REPEATER = 2;
        public const Int32 ADVERT_DATA_TYPE_CONFIG = 3;
        public const Int32 ADVERT_DATA_BRIRINO_DIAG = 4;
        public const Int32 ADVERT_DATA_TYPE_BNPROBE = 5;
        public const Int32 ADVERT_DATA_TYPE_TEMP_HUMIDITY = 6;
        public const Int32 ADVERT_DATA_TYPE_SENSOR_DEMO = 7;
        public const Int32 ADVERT_DATA_TYPE_TEMP_HUM_ACCEL = 8;
        public const Int32 ADVERT_DATA_TYPE_MAGNET_DEMO = 9;
        public const Int32 ADVERT_DATA_TYPE_RANDY_TEST = 10;
        public const Int32 ADVERT_DATA_TYPE_DISHWASHER = 11;


        /// <summary>
        /// The numeric suffixes of these names match the GPS subtypes: G#1 with
        /// RECSUBTYPE_GPS_LOWRES (1), G#2 with RECSUBTYPE_GPS_HIGHRES_1 (2) and G#3 with
        /// RECSUBTYPE_GPS_HIGHRES_2 (3).
        /// </summary>
        public const String GpsNameLowRes = "G#1";
        public const String GpsNameHighResPart1 = "G#2";
        public const String GpsNameHighResPart2 = "G#3";


        public const Byte DISHGUARD_RESULT_PASS = 0x01;

        // Bririno 0 sensor records
        public const Int32 HB0_REC_TYPE_TEMP_INTRV = 0;
        /// <summary>
        /// The HB0 record types start again at 0. The value 1 here equals RECTYPE_SYSTEM, so the
        /// two sets must not be mixed in one comparison.
        /// </summary>
        public const Int32 HB0_REC_TYPE_TEMP_DELTA = 1;



        // Bluetooth records (Notes - Byte positions include the opcode byte stored in each 19-byte set)           
        public const Int32 XMIT_SIMPLE_BASE_SIZE = 16;
        /// <summary>
        /// The five sizes are all different (16, 39, 41, 45 and 47), so a length equal to one of
        /// them maps to exactly one of these names.
        /// </summary>
        public const Int32 XMIT_SIMPLE_STATS_SIZE = 39;
        public const Int32 XMIT_WITH_SERVICES_SIZE = 41;
        public const Int32 XMIT_WITH_CFGID_SIZE = 45;
        public const Int32 XMIT_WITH_ADDITIONAL_INFO_SIZE = 47;

        // Bririno 2 (W2 boards & later) may return "additional info" as per ...v2.5/Notes/Record Formats
        public const Byte GW_ADD_INFO_BLE_FIRMWARE_VERSION = 0x01;

        /// <summary>
        /// Build ranges are inclusive at both ends and cover 0 to 599 with no gaps or overlap: HB
        /// 0–99, HB0 100–199, RPT 200–299, PwrRPT 300–399 and HBShip 400–599. HBShip is the only
        /// range 200 wide.
        /// </summary>
        public const Int32 SensorBuildMin_HB = 0;
        public const Int32 SensorBuildMax_HB = 99;
        public const Int32 SensorBuildMin_HB0 = 100;
        public const Int32 SensorBuildMax_HB0 = 199;
        public const Int32 SensorBuildMin_RPT = 200;
        public const Int32 SensorBuildMax_RPT = 299;
        public const Int32 SensorBuildMin_PwrRPT = 300;
        public const Int32 SensorBuildMax_PwrRPT = 399;
        public const Int32 SensorBuildMin_HBShip = 400;
        public const Int32 SensorBuildMax_HBShip = 599;


        // Download command responses
        public const Byte CMDRESP_SUCCESS = 0;
        /// <summary>
        /// Response codes are single-byte values. HBTempSettings checks byte 2 of a reply against
        /// CMDRESP_SUCCESS (0) before it reads the settings that follow.
        /// </summary>
        public const Byte CMDRESP_UNKNOWN_COMMAND_CLASS = 1;
        public const Byte CMDRESP_UNKNOWN_COMMAND_CODE = 2;
        public const Byte CMDRESP_FRAM_IO_ERROR = 3;
        public const Byte CMDRESP_FRAM_INIT_ERROR = 4;
        public const Byte CMDRESP_NO_DATA_AVAILABLE = 5;


        // Command classes
        public const Byte CMDCLASS_SYSTEM = 0;
        /// <summary>
        /// A command is addressed by class plus code. Codes restart at 0 in each class, so
        /// CMD_SYS_SET_LEDS_OFF and CMD_APP_TEMP_GET_BASIC_CFG share the value 0 and only the class
        /// tells them apart.
        /// </summary>
        public const Byte CMDCLASS_APP_TEMPERATURE = 1;
        public const Byte CMDCLASS_APP_ROLLERDOOR = 2;
        public const Byte CMDCLASS_APP_WHEEL = 3;


        // System commands
        public const Byte CMD_SYS_SET_LEDS_OFF = 0;         // ---7 SetLedState: rsp -only-if-failed-
        public const Byte CMD_SYS_SET_LEDS_ON = 1;          // ---7 
        public const Byte CMD_SYS_SET_LEDS_BLINK = 2;       // ---8 SetLedState(blink)
        public const Byte CMD_SYS_GET_TAG_ID = 3;           // 4w7-r GetDeviceId
        public const Byte CMD_SYS_GREETING = 4;             // 4-7-- SystemGreeting [contains tag id]
        public const Byte CMD_SYS_GET_BT_ADDR = 5;          // 4  -- QueryBluetoothAddress
        public const Byte CMD_SYS_REBOOT = 6;               // ---7 RebootDevice (disconnects immediately) rsp -only-if-failed-
        public const Byte CMD_SYS_GET_FRAM_INIT_STATUS = 7; // 4-7-- QueryFramInitStatus
        public const Byte CMD_SYS_INIT_FRAM = 8;            // ---7 InitialiseFram rsp -only-if-failed- (disconnects immediately)
        public const Byte CMD_SYS_GET_VERSION = 9;          // 4  -- BroadcastVersion
        public const Byte CMD_SYS_GET_FEATURES = 10;        // 4-7- QueryFeatures [deprecated for 2.0] 
        public const Byte CMD_SYS_SET_FEATURES = 11;        // ---7 [deprecated in 2.0+]
        public const Byte CMD_SYS_ADD_FEATURES = 12;        // ---7 AddFeatures [deprecated in 3.0] [args: uint feature]
        public const Byte CMD_SYS_GET_APPLICATIONS = 13;    // 4-7- QueryApplications
        public const Byte CMD_SYS_SET_APPLICATIONS = 14;    // ---7 SetApplications
        public const Byte CMD_SYS_ADD_APPLICATIONS = 15;    // ---7 AddApplications [args: uint application]
        public const Byte CMD_SYS_RDB_GET_STATS = 16;       // --p- GetStats
        public const Byte CMD_SYS_RDB_GET_REC_NUM = 17;     // ---7 GetRecords
        public const Byte CMD_SYS_RDB_GET_DATA_SIZE = 18;   // --p- GetDataSize
        public const Byte CMD_SYS_RDB_GET_FST_REC_ID = 19;  // 4-7- GetRecordId - Oldest record number
        public const Byte CMD_SYS_RDB_GET_LST_REC_ID = 20;  // 4-7- GetRecordId - Latest record number
        public const Byte CMD_SYS_RDB_GET_LST_SENT_REC_ID = 21; // 4-7- GetRecordId - Newest record sent
        public const Byte CMD_SYS_SET_UTC_TIME = 22;        // ---7 SetDateTimeUtc
        public const Byte CMD_SYS_RDB_GET_ADDRESSES = 23;   // --p- GetRecordAddresses
        public const Byte CMD_SYS_GET_BATTERY = 24;         // 4w7- QueryBattery
        public const Byte CMD_SYS_SERVICE_PERFORMED = 25;   // ---7 Service (bleCmdServiceSensor)
        public const Byte CMD_SYS_ADD_COMMENT = 26;         // ---7 AddComment
        public const Byte CMD_SYS_RESET_REC_NO = 27;        // ---7 ResetRecordNumber
        public const Byte CMD_SYS_SET_TAG_ID = 28;          // ---7 SetDeviceId
        public const Byte CMD_SYS_SET_CONFIG_ID = 29;       // ---7 SetConfigRecord
        public const Byte CMD_SYS_INIT_SEND_SOME_DATA = 30; // ---7 SendSomeData
        public const Byte CMD_SYS_INIT_SEND_ALL_RECS = 31;  // ---7 SendAllRecords
        public const Byte CMD_SYS_INIT_SEND_FROM_REC = 32;  // ---7 SendFromRecord
        public const Byte CMD_SYS_INIT_SEND_REC_RANGE = 33; // ---7 SendRecordRange
        public const Byte CMD_SYS_SEND_RECORDS = 34;        // 4-4- RdbRecords
        public const Byte CMD_SYS_ACK_SENDING = 35;         // ---7 AckPreviousRecords
        public const Byte CMD_SYS_ERASE_ALL_RECORDS = 36;   // ---7 EraseAllRecords rsp -only-if-failed-
        public const Byte CMD_SYS_LED_FLASH_SEQUENCE = 37;  // ---7 FlashLedSequence args = [repeatCount, onMsec, msPerFlash, offMsecAFter, flashMode]
        public const Byte CMD_SYS_GET_FUNCTIONALITY = 38;   // 4-7- FunctionalitySettings
        public const Byte CMD_SYS_SET_FUNCTIONALITY = 39;   // ---7 args = [SensorClass, AccelUseFlags]
        public const Byte CMD_SYS_GET_HIRES_SETTINGS = 40;  // 4-7- HiResSettings
        public const Byte CMD_SYS_SET_HIRES_SETTINGS = 41;  // ---7 args = [ enableHiRes:UINT8, hiResInterval:UINT16, hiResMinCels:FLOAT32, hiResMaxCels:FLOAT32 ]



        //  Deprecated commands
        public const Byte OLDCMD_SET_LEDS_OFF = 0;
        /// <summary>
        /// The old command numbers reuse values of the current system commands. The value 2 means
        /// blink in CMD_SYS_SET_LEDS_BLINK but disconnect here, so the command set in use must be
        /// known before a code byte is decoded.
        /// </summary>
        public const Byte OLDCMD_SET_LEDS_ON = 1;
        public const Byte OLDCMD_DISCONNECT = 2;
        public const Byte OLDCMD_SET_GET_DOOR_STATUS = 10;
        public const Byte OLDCMD_SET_GET_TEMPERATURE = 11;
        public const Byte OLDCMD_SET_GET_SEAL_STATUS = 12;
        public const Byte OLDCMD_FRAM_DUMP_START = 19;
        public const Byte OLDCMD_FRAM_DUMP_CONTINUE = 20;




        // Application temperature commands
        public const int CMD_APP_TEMP_GET_BASIC_CFG = 0;    // 4-7- QueryBasicSettings
        /// <summary>
        /// These codes belong to CMDCLASS_APP_TEMPERATURE. The numbering skips 2 to 4.
        /// </summary>
        public const int CMD_APP_TEMP_SET_BASIC_CFG = 1;    // ---7 SetBasicSettings
        public const int CMD_APP_TEMP_GET_CURRENT = 5;      // 4-7- QueryCurrentTemp        




        //*********** Bluetooth client commands ***********
        public const Char GREETING_CHR0 = 'B';
        /// <summary>
        /// 'B' and 'N' are ASCII, so each fits in a single byte when written into a byte buffer.
        /// </summary>
        public const Char GREETING_CHR1 = 'N';
        public const Byte GREETING_DEV_WASP = 0x01;
        public const Byte GREETING_DEV_IOS = 0x02;
        public const Byte GREETING_DEV_ANDROID = 0x03;
        /// <summary>
        /// GREETING_CFG_NOTIFY is bit 0 of a 16-bit word and can be ORed with other configuration
        /// bits. The GREETING_RESP_CMD values below are plain codes starting at 0 and are not
        /// combined.
        /// </summary>
        public const UInt16 GREETING_CFG_NOTIFY = 0x0001;

        public const UInt16 GREETING_RESP_CMD_DOWNLOAD = 0x0000;
        public const UInt16 GREETING_RESP_CMD_ACTION = 0x0001;
        public const UInt16 GREETING_RESP_CMD_WASP_CFG = 0x0002;

        /// <summary>
        /// The download flags are single bits (0x01 and 0x02) that can be ORed together, for
        /// example 0x03 for both. The DOWNLOAD_MODE values 0 to 2 are exclusive choices.
        /// </summary>
        public const Byte DOWNLOAD_FLG_FRM_IDX = 0x01;
        public const Byte DOWNLOAD_FLG_ACK_PRV = 0x02;
        public const Byte DOWNLOAD_MODE_ALL_DATA = 0x00;
        public const Byte DOWNLOAD_MODE_SINCE_LAST = 0x01;
        public const Byte DOWNLOAD_MODE_TIME_LIMIT = 0x02;


        // Remote configuration commands (including Wasp versions) (everything except scanning)
        public const Byte REMOTE_CMD_WIFI_SIMPLE_CFG = 0;
        /// <summary>
        /// Remote configuration commands are plain values 0 to 5, one per message.
        /// </summary>
        public const Byte REMOTE_CMD_RPT_SIMPLE_CFG = 1;
        public const Byte REMOTE_CMD_WIFI_ACTIVE_CFG = 2;
        public const Byte REMOTE_CMD_WIFI_FULL_CFG_START = 3;
        public const Byte REMOTE_CMD_WIFI_FULL_CFG_DATA = 4;
        public const Byte REMOTE_CMD_DOWNLOAD_CFG = 5;


        // Wasp Configs (0x81..0x90)
        public const Byte WASP_CFG_DTYPE_EMPTY = 0;
        /// <summary>
        /// The Wasp configuration data types are distinct values 0 to 8 and are not bits.
        /// </summary>
        public const Byte WASP_CFG_DTYPE_HEADER = 1;
        public const Byte WASP_CFG_DTYPE_WIFI_HDR = 2;
        public const Byte WASP_CFG_DTYPE_WIFI_SSID = 3;
        public const Byte WASP_CFG_DTYPE_WIFI_PASS = 4;
        public const Byte WASP_CFG_DTYPE_FOOTER = 5;
        public const Byte WASP_CFG_DTYPE_DHCP_IP = 6;
        public const Byte WASP_CFG_DTYPE_DHCP_MASK = 7;
        public const Byte WASP_CFG_DTYPE_DHCP_GW = 8;

        // Wasp Feature Bits
        public const UInt32 WASP_CFG_FEATURE_DISASSOCIATE = 0x0001;

        // Wasp Config on-completion Actions
        public const UInt16 WASP_CFG_ACT_CFG_WIZNET = 0x1;
        /// <summary>
        /// Completion actions are separate bits (1, 2 and 4), so several can be requested at once.
        /// For example, WASP_CFG_ACT_CFG_WIZNET | WASP_CFG_ACT_CFG_REBOOT gives 0x5.
        /// </summary>
        public const UInt16 WASP_CFG_ACT_CFG_RESET_WIZNET = 0x2;
        public const UInt16 WASP_CFG_ACT_CFG_REBOOT = 0x4;

        // Security Values
        public const Byte WASP_CFG_SECUR_Auto = 0;
        /// <summary>
        /// Security values are exclusive choices from 0 to 7, not bits.
        /// </summary>
        public const Byte WASP_CFG_SECUR_WEP = 1;
        public const Byte WASP_CFG_SECUR_WPA = 2;
        public const Byte WASP_CFG_SECUR_WPAAES = 3;
        public const Byte WASP_CFG_SECUR_WPA2AES = 4;
        public const Byte WASP_CFG_SECUR_WPA2TKIP = 5;
        public const Byte WASP_CFG_SECUR_WPA2 = 6;
        public const Byte WASP_CFG_SECUR_OPEN = 7;


        // Sensor-Class-Se*-Use Bits
        public const Byte SENSOR_CLASS_TEMP = 0x01;
        /// <summary>
        /// Sensor classes are compared by exact value in HBTempSettings.GetSensorClassLabel.
        /// SENSOR_CLASS_DISH (0x03) equals SENSOR_CLASS_TEMP | SENSOR_CLASS_SHIP, so these values
        /// cannot be tested as bits.
        /// </summary>
        public const Byte SENSOR_CLASS_SHIP = 0x02;
        public const Byte SENSOR_CLASS_DISH = 0x03;

        /// <summary>
        /// Accelerometer-use flags are single bits 0x01 to 0x20 in one byte. HBTempSettings
        /// defaults to the lowest four, 0x0F, which leaves both DISABLED bits clear.
        /// </summary>
        public const Byte ACCEL_USE_FLG_DETECT_ROLLDOOR = 0x01;
        public const Byte ACCEL_USE_FLG_DETECT_SWINGDOOR = 0x02;
        public const Byte ACCEL_USE_FLG_REPORT_MAGNETOMETER = 0x04;
        public const Byte ACCEL_USE_FLG_MAKE_DOWNLOADABLE = 0x08;
        public const Byte ACCEL_USE_FLG_DISTRESS_DISABLED = 0x10;
        public const Byte ACCEL_USE_FLG_DOORLEDS_DISABLED = 0x20;

        // Feature Bits
        public const UInt32 FEATURE_ALWAYS_VISIBLE = 0x00000001;
        /// <summary>
        /// Feature bits are one bit each in a 32-bit word. HBTempSettings starts with only
        /// FEATURE_WATCHDOG_DISABLED (0x20) set.
        /// </summary>
        public const UInt32 FEATURE_ACCELERATOR = 0x00000002;
        public const UInt32 FEATURE_ACCEL_WAKEUP = 0x00000004;

        public const UInt32 FEATURE_PRIORITY_DEVICE = 0x00000008;
        public const UInt32 FEATURE_ADV_LIVE_TEMP = 0x00000010;
        public const UInt32 FEATURE_WATCHDOG_DISABLED = 0x00000020;

        // Debugging usage only - output possibly affects normal operation
        public const UInt32 FEATURE_DBG_DISC_BLINK = 0x01000000;
        /// <summary>
        /// The debug bits sit in the top byte (bits 24 and 25), apart from the low feature bits.
        /// </summary>
        public const UInt32 FEATURE_DBG_CONN_BLINK = 0x02000000;

        // Application Bits
        public const UInt32 APP_TEMPERATURE = 0x00000001;
        /// <summary>
        /// Application bits 0x1, 0x2 and 0x4 can be combined in one 32-bit word. HBTempSettings
        /// starts with APP_TEMPERATURE alone.
        /// </summary>
        public const UInt32 APP_ROLL_DOOR = 0x00000002;
        public const UInt32 APP_WHEEL = 0x00000004;


        /// <summary>
        /// LED_BOTH is LED_POSITIVE | LED_NEGATIVE (0x01 | 0x02). The LED_MODE values below are
        /// plain codes 0 to 3 and are not combined.
        /// </summary>
        public const Byte LED_POSITIVE = 0x01;
        public const Byte LED_NEGATIVE = 0x02;
        public const Byte LED_BOTH = 0x03;

        public const Byte LED_MODE_OFF = 0x00;
        public const Byte LED_MODE_ON = 0x01;
        public const Byte LED_MODE_SLOW_FLASH = 0x02;
        public const Byte LED_MODE_FAST_FLASH = 0x03;





        // ========================================
        // Equivalent to BNTag.hpp:-

        public const Int32 BNTAG_SERVICE_UUID = 0xfff0;
        /// <summary>
        /// These are 16-bit short-form UUIDs: one service at 0xfff0 and five characteristics
        /// numbered one after another from 0xfff1.
        /// </summary>
        public const Int32 BNTAG_SCMD_CHAR_UUID = 0xfff1;
        public const Int32 BNTAG_CCMD_CHAR_UUID = 0xfff2;
        public const Int32 BNTAG_CHAR3_UUID = 0xfff3;
        public const Int32 BNTAG_CHAR4_UUID = 0xfff4;
        public const Int32 BNTAG_RESPONSE_CHAR_UUID = 0xfff5;

        public const Int32 BNTAG_SERVICE = 1;

        public const Int32 BNTAG_COMM_BUFFER_LEN = 20;




        // Helper functions

        public static Boolean IsSensorHB(Int32 build)
        {
            // Both ends are inclusive, so 0 and 99 are HB and 100 is not.
            return (build >= SensorBuildMin_HB && build <= SensorBuildMax_HB);
        }

        public static Boolean IsSensorHB0(Int32 build)
        {
            // For example, 100 and 199 pass and 200 does not.
            return (build >= SensorBuildMin_HB0 && build <= SensorBuildMax_HB0);
        }

        public static Boolean IsSensorRpt(Int32 build)
        {
            return (build >= SensorBuildMin_RPT && build <= SensorBuildMax_RPT);
        }

        public static Boolean IsSensorPwrRpt(Int32 build)
        {
            return (build >= SensorBuildMin_PwrRPT && build <= SensorBuildMax_PwrRPT);
        }

        public static Boolean IsSensorHBShip(Int32 build)
        {
            // This is the one 200-wide range, 400 through 599.
            return (build >= SensorBuildMin_HBShip && build <= SensorBuildMax_HBShip);
        }




        public static Boolean IsGpsSensor(Int64 id)
        {
            return (id == GpsSensorId_new || id == GpsSensorId_old);
        }



        public static String GetSensorLabel(Int32 build)
        {
            // The ranges are tested in the order HB, HB0, RPT, HBShip. They don't overlap, so the
            // order doesn't change the answer. Any build none of them accepts, including negative
            // values and anything above 599, falls through to "???".
            if (IsSensorHB(build))
                return "HB";
            if (IsSensorHB0(build))
                return "HB0";
            if (IsSensorRpt(build))
                return "RPT";
            if (IsSensorHBShip(build))
                return "HBShip";
            return "???";
        }


        public static String GetSensorVersionString(Int32 major, Int32 minor, Int32 build, Boolean withDevType)
        {
            // For major 2, minor 1, build 150 with the type requested, this gives "2.1.150 (HB0)".
            // Without the type it gives "2.1.150".
            if (withDevType)
                return String.Format("{0}.{1}.{2} ({3})", major, minor, build, GetSensorLabel(build));
            return String.Format("{0}.{1}.{2}", major, minor, build);
        }
    }
}
