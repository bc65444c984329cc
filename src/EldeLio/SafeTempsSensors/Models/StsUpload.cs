/*
 * Collects everything parsed from one gateway upload: gateway data, discovered sensor ids, one
 * list per record kind, parse errors and an overall status. Every list starts null and is created
 * by its Add method on the first call, so readers must null-check the list of any kind that did
 * not occur. Parsers append records in the order they decode them. On failure they add an error
 * and set ParsingStatus themselves, because AddError leaves the status unchanged.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;
    using System.Collections.Generic;

    public class StsUpload
    {
        public enum EParsingStatus
        {
            Success,
            BadFile,
            TruncatedFile
        }

        public StsUpload(long uploadId, DateTime uploadTimestamp)
        {
            UploadId = uploadId;
            UploadTimestamp = uploadTimestamp;
        }

        /// <summary>
        /// Defaults to BadFile, so an upload reports success only if some code sets Success
        /// explicitly.
        /// </summary>
        public EParsingStatus ParsingStatus { get; set; } = EParsingStatus.BadFile;
        /// <summary>
        /// The setter is private, so from outside the class this list only grows through AddError.
        /// </summary>
        public List<StsParsingError > ParsingErrors { get; private set;}

        public long UploadId { get; set; }
        public DateTime UploadTimestamp { get; set; }
        public StsGwData GatewayData { get; set; }
        public List<long> DiscoveredSensors { get; set; }
        public List<StsRecGps> GpsRecords { get; set; }
        public List<StsRecTemperature> TemperatureRecords { get; set; }
        public List<StsRecDishguardCycle> DishguardCycleRecords { get; set; }
        public List<StsRecRepeater> RepeaterRecords { get; set; }
        public List<StsRecSensorConfig> SensorConfigRecords { get; set; }

        /// <summary>
        /// Appends without removing duplicates, so errors stay in the order they were raised.
        /// </summary>
        public void AddError(StsParsingError.EErrorType errType, string message, long? sensorId = null)
        {
            if (ParsingErrors == null)
            {
                ParsingErrors = new List<StsParsingError>();
            }

            ParsingErrors.Add(new StsParsingError {ErrorType = errType, ErrorMessage = message, SensorId = sensorId});
        }

        /// <summary>
        /// Appends the address in the order of the sensor index; duplicate addresses are not
        /// filtered out.
        /// </summary>
        public void AddDiscoveredSensor(long address, int index)
        {
            if (DiscoveredSensors == null)
            {
                DiscoveredSensors = new List<long>();
            }
            DiscoveredSensors.Add(address);
        }

        public void AddGpsRecord(StsRecGps rec)
        {
            if (GpsRecords == null)
            {
                GpsRecords = new List<StsRecGps>();
            }
            GpsRecords.Add(rec);
        }

        public void AddTemperatureRecord(StsRecTemperature rec)
        {
            if (TemperatureRecords == null)
            {
                TemperatureRecords = new List<StsRecTemperature>();
            }
            TemperatureRecords.Add(rec);       
        }

        public void AddDishguardCycleRecord(StsRecDishguardCycle rec)
        {
            if (DishguardCycleRecords == null)
            {
                DishguardCycleRecords = new List<StsRecDishguardCycle>();
            }
            DishguardCycleRecords.Add(rec);
        }

        public void AddRepeaterRecord(StsRecRepeater rec)
        {
            if (RepeaterRecords == null)
            {
                RepeaterRecords = new List<StsRecRepeater>();
            }
            RepeaterRecords.Add(rec);
        }

        public void AddSensorConfigRecord(StsRecSensorConfig rec)
        {
            if (SensorConfigRecords == null)
            {
                SensorConfigRecords = new List<StsRecSensorConfig>();
            }
            SensorConfigRecords.Add(rec);
        }
    }
}
