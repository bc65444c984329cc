/*
 * Defines the payloads for writing a log: a header whose logEntryMap holds one reading per string
 * key, plus the reading, product-tray and audit pieces. Both the plain and the V3 header create
 * their map once in the constructor and then call Clear, which empties it and restores defaults,
 * so one instance can be reset and reused. The V3 types fix their JSON names with Newtonsoft
 * attributes and carry the product tray as a string, while the plain types go by their camelCase
 * member names.
 */
using System.Collections.Generic;
using EldeLio.Tdl;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlLogWriteData
    {
        public long? logId { get; set; }
        public long scheduleDate { get; set; }
        public string statusCd { get; set; }
        public long startDateTime { get; set; }
        public long completedDateTime { get; set; }
        public string completedUserId { get; set; }
        public string comments { get; set; }
        public string actionCd { get; set; }
        public int scheduleTime { get; set; }
        public string storageUnit { get; set; }
        public string location { get; set; }

        /// <summary>
        /// The private setter means the dictionary instance never changes after construction; Clear
        /// empties it in place, so references taken earlier see the emptied map.
        /// </summary>
        public Dictionary<string, TdlLogWriteDataSingleReading> logEntryMap { get; private set; }

        public TdlLogWriteData()
        {
            logEntryMap = new Dictionary<string, TdlLogWriteDataSingleReading>();
            // Clear calls logEntryMap.Clear, so the map has to exist first or construction throws
            // NullReferenceException.
            Clear();
        }

        public void Clear()
        {
            logEntryMap.Clear();
            logId = null;
            scheduleDate = 0L;
            statusCd = "C";
            // Status code resets to "C" rather than to an empty string.
            startDateTime = 0L;
            completedDateTime = 0L;
            completedUserId = string.Empty;
            comments = string.Empty;
            actionCd = string.Empty;
            scheduleTime = 0;
            storageUnit = string.Empty;
            location = string.Empty;
        }
    }

    public class TdlLogWriteDataProductTray
    {
        public int trayInsert { get; set; }
        public string item { get; set; }

        public TdlLogWriteDataProductTray(int insert, string itemCd)
        {
            trayInsert = insert;
            item = itemCd;
        }
    }

    public class TdlLogWriteDataSingleReading
    {
        public long? logEntryId { get; set; }
        public float? userReading { get; set; }
        public float? stdReading { get; set; }
        public string actionCd { get; set; }
        /// <summary>
        /// Each reading gets its own TdlSaveAuditProps instance, which carries no data.
        /// </summary>
        public TdlSaveAuditProps auditProps { get; private set; }
        public string thermalState { get; set; }
        public TdlLogWriteDataProductTray productTray { get; set; }
        public int? samplingOrder { get; set; }

        public TdlLogWriteDataSingleReading ()
        {
            this.logEntryId = null;
            this.userReading = null;
            this.stdReading = null;
            this.actionCd = null;
            this.auditProps = new TdlSaveAuditProps();
            // Readings start with the text that TdlUtils.GetThermalStateText gives for the OK
            // thermal state.
            this.thermalState = TdlUtils.GetThermalStateText(TemperatureUtils.EThermalState.OK);
            this.productTray = null;
        }
    }
    
    public class TdlSaveAuditProps
    {
        public TdlSaveAuditProps() { }
    }


    public class TdlLogWriteDataSingleReadingV3
    {
        [JsonProperty("logEntryId")]
        public long? LogEntryId { get; set; }

        [JsonProperty("userReading")]
        public float? UserReading { get; set; }

        [JsonProperty("stdReading")]
        public float? StdReading { get; set; }

        [JsonProperty("actionCd")]
        public string ActionCd { get; set; }

        [JsonProperty("thermalState")]
        public string ThermalState { get; set; }

        /// <summary>
        /// A plain string here, whereas the older reading holds a TdlLogWriteDataProductTray
        /// object.
        /// </summary>
        [JsonProperty("productTray")]
        public string ProductTray { get; set; }

        [JsonProperty("itemDesc")]
        public string ItemDesc { get; set; }

        [JsonProperty("samplingOrder")]
        public int? SamplingOrder { get; set; }

        public TdlLogWriteDataSingleReadingV3()
        {
            this.UserReading = null;
            this.StdReading = null;
            this.ActionCd = null;
            this.ThermalState = TdlUtils.GetThermalStateText(TemperatureUtils.EThermalState.OK);
        }
    }

    public class TdlLogWriteDataV3
    {
        [JsonProperty("logId")]
        public long? LogId { get; set; }

        [JsonProperty("statusCd")]
        public string StatusCd { get; set; }

        [JsonProperty("startDateTimeAsLocal")]
        public long StartDateTimeAsLocal { get; set; }

        [JsonProperty("completedDateTimeAsLocal")]
        public long? CompletedDateTimeAsLocal { get; set; }

        [JsonProperty("completedUserId")]
        public string CompletedUserId { get; set; }

        [JsonProperty("storageUnit")]
        public string StorageUnit { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft serializes it under its member name,
        /// logEntryMap.
        /// </summary>
        public Dictionary<string, TdlLogWriteDataSingleReadingV3> logEntryMap { get; private set; }

        public TdlLogWriteDataV3()
        {
            logEntryMap = new Dictionary<string, TdlLogWriteDataSingleReadingV3>();
            Clear();
        }

        /// <summary>
        /// Unlike the older Clear, leaves LogId and StorageUnit as they were, and sets
        /// CompletedDateTimeAsLocal to 0 rather than null.
        /// </summary>
        public void Clear()
        {
            logEntryMap.Clear();
            StatusCd = "C";
            StartDateTimeAsLocal = 0L;
            CompletedDateTimeAsLocal = 0L;
            CompletedUserId = string.Empty;
        }
    }


}
