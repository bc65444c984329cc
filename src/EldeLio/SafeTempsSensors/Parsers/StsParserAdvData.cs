/*
 * Decodes the advertised-data section of an upload, which follows the gateway header and payload.
 * ProcessAdvertisedData first reads a sensor index that maps one-byte local indexes to full sensor
 * ids. It then reads fixed-size value records, each holding a local index, a time and two name
 * characters. The rest of each record goes either to BuildGpsRecords for GPS sensors, or through
 * in-place decryption to BuildSensorRecords; both append typed records to the StsUpload. Parsing
 * stops at the first structural error and sets TruncatedFile or BadFile, while records already
 * added stay in place.
 */
namespace EldeLio.SafeTempsSensors.Parsers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using EldeLio.GarveTo;
    using Models;
    using Utils;

    public class StsParserAdvData
    {
        /// <summary>
        /// Expects stsUpload.GatewayData to be set already, because its header and payload lengths
        /// locate this section. bytes is the whole upload, not just this section.
        /// </summary>
        public static void ProcessAdvertisedData(StsUpload stsUpload, byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes))
            {
                //jump over gateway header & payload
                var offset = stsUpload.GatewayData.HeaderLength + stsUpload.GatewayData.PayloadLength;
                // A new stream starts at position 0, so seeking from Current lands at the absolute
                // offset: a 20-byte header and 40-byte payload put the index header at byte 60.
                ms.Seek(offset, SeekOrigin.Current);

                //Sensors Index
                var count = ms.ReadByte();
                var epochBytes = new byte[4];
                ms.Read(epochBytes, 0, 4);
                var totalRecords = BinUtils.PayloadBytesToUInt32(epochBytes);
                var payloadSizePerTag = ms.ReadByte();
                // ReadByte returns -1 past the end, so a negative count or size means the header
                // was cut off.
                if (count < 0 || payloadSizePerTag < 0)
                {
                    stsUpload.AddError(StsParsingError.EErrorType.FileTooShort, "Unexpected data end when reading sensors index header");
                    stsUpload.ParsingStatus = StsUpload.EParsingStatus.TruncatedFile;
                    return;
                }
                // Each value record begins with a 7-byte prefix (local index, time read from
                // offset 1, two name characters at 5 and 6), so a smaller size cannot hold even
                // that prefix.
                if (payloadSizePerTag < 7)
                {
                    stsUpload.AddError(StsParsingError.EErrorType.BadSensorTable, string.Format("Unexpected payload size per tag {0}", payloadSizePerTag));
                    stsUpload.ParsingStatus = StsUpload.EParsingStatus.BadFile;
                    return;
                }

                // Maps the local index used in value records to the full sensor id; a repeated
                // local index makes Add throw ArgumentException.
                var sensorIndex = new Dictionary<byte, long>(count);
                //build sensor index
                var b = new byte[6];
                for (var i = 0; i < count; i++)
                {
                    // Each index entry is 7 bytes: a 6-byte tag id followed by its one-byte local
                    // index.
                    ms.Read(b, 0, 6);
                    var tagId = BinUtils.PayloadBytesToTagId(b);
                    var tagLocalIndex = ms.ReadByte();
                    // Only the local index byte is checked for end of data, and -1 means the entry
                    // was cut short.
                    if (tagLocalIndex >= 0)
                    {
                        sensorIndex.Add((byte)tagLocalIndex, tagId);
                        stsUpload.AddDiscoveredSensor(tagId, tagLocalIndex);
                    }
                    else
                    {
                        stsUpload.AddError(StsParsingError.EErrorType.FileTooShort, "Unexpected data end when reading sensors index");
                        stsUpload.ParsingStatus = StsUpload.EParsingStatus.TruncatedFile;
                        return;
                    }
                }

                //sensor values
                var tagData = new byte[payloadSizePerTag];
                // The loop count comes from the 4-byte header field, not from the number of
                // indexed sensors. The same tagData buffer is reused for every record, which is
                // why the payload is copied out of it.
                for (var i = 0; i < totalRecords; i++)
                {
                    // A short read means the file ended mid-record, so parsing stops as
                    // TruncatedFile.
                    if (ms.Read(tagData, 0, payloadSizePerTag) == payloadSizePerTag)
                    {
                        var sensorLocallIndex = tagData[0];
                        if (sensorIndex.ContainsKey(sensorLocallIndex))
                        {
                            var name = new System.Text.StringBuilder();
                            // Bytes 5 and 6 become the name: 'G' and '1' give "G#1", which
                            // BuildGpsRecords switches on.
                            name.Append((char)tagData[5]).Append("#").Append((char)tagData[6]);
                            uint recordId;
                            // Decodes the sensor time starting at offset 1 of the record.
                            var sensorDateTime = BinUtils.PayloadEpochToDateTime(tagData, 1, out recordId);
                            // The payload is everything after the 7-byte prefix. A record size of
                            // 23 gives 16 bytes, indexes 0 to 15.
                            var payload = new byte[tagData.Length - 7];
                            Array.Copy(tagData, 7, payload, 0, payload.Length);

                            var sensorId = sensorIndex[sensorLocallIndex];
                            try
                            {
                                // GPS payloads are read as received. Every other payload is
                                // decrypted in place first, so the offsets in BuildSensorRecords
                                // refer to decrypted bytes.
                                if (BNTagDefines.IsGpsSensor(sensorId))
                                {
                                    BuildGpsRecords(stsUpload, payload, sensorDateTime, sensorId, name.ToString());
                                }
                                else
                                {
                                    CryptUtils.DecryptAdvDataPayload(payload);
                                    BuildSensorRecords(stsUpload, payload, sensorDateTime, sensorId, name.ToString());
                                }
                            }
                            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is ArgumentException)
                            {
                                // Only index and argument errors are caught, such as a payload too
                                // short for a field's offset. They end the whole parse as BadFile,
                                // and records added before stay in place.
                                stsUpload.AddError(StsParsingError.EErrorType.Exception, $"Parsing sensor record: {ex.Message}", sensorId);
                                stsUpload.ParsingStatus = StsUpload.EParsingStatus.BadFile;
                                return;
                            }
                        }
                        else
                        {
                            // A record naming a local index that the sensor index does not hold
                            // invalidates the table, so parsing stops.
                            stsUpload.AddError(StsParsingError.EErrorType.BadSensorTable, string.Format("Unexpected tag index {0}", sensorLocallIndex));
                            stsUpload.ParsingStatus = StsUpload.EParsingStatus.BadFile;
                            return;
                        }
                    }
                    else
                    {
                        stsUpload.AddError(StsParsingError.EErrorType.FileTooShort, "Unexpected data end when reading temperature records");
                        stsUpload.ParsingStatus = StsUpload.EParsingStatus.TruncatedFile;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes one decrypted sensor payload into typed records. Bytes shared by every type: 1
        /// is the type (low 7 bits), 2-3 the temperature, 4 the battery, 5-7 the sequence number,
        /// and 11 the sample interval in tens of seconds. Types 2, 3 and 11 also emit a plain
        /// temperature record beside their own record.
        /// </summary>
        private static void BuildSensorRecords(StsUpload stsUpload, byte[] payload, DateTime sensorDateTime, long sensorId, string name)
        {
            // The top bit is masked off, so 0x86 and 0x06 are both type 6.
            var payloadType = ((byte)(payload[1] & 0x7F));
            // A 24-bit little-endian sequence number: bytes 01 02 00 give 1 + 2*256 = 513.
            var seqNum = (uint)payload[5] + (uint)payload[6] * 256 + (uint)payload[7] * 256 * 256;
            var temp = BinUtils.PayloadBytesTo2ByteTemperature(payload, 2, sensorId);
            var battery = payload[4];
            // Stored in tens of seconds, so a byte of 6 means 60 s.
            var sampleItv = payload[11] * 10;
            switch (payloadType)
            {
                //status,
                //we convert this to a temperature record, so at least we have this reading
                //until we retire this version of the gateway firmware, we won't create a status record for this Payloadtype = StatusBeaconV1;
                case 1: //v1 message - treated as a temperature record (do not create extended status record)
                case 6: //v2 message
                case 8: //v3 message
                    // Example: a sensor time of 12:00:00 with a 60 s interval is stored as
                    // 11:59:00.
                    sensorDateTime = sensorDateTime.AddSeconds(-sampleItv); //sensor time is RTC (UTC) in all cases. But we need to store the time of beginning of the reading, so subtract 1 sample time from the Clock time.
                    var humidity = (byte)0;
                    if (payloadType == 6 || payloadType == 8) //v2 and v3 humidity byte
                    {
                        // The humidity byte is optional; a payload shorter than 15 bytes keeps
                        // humidity 0.
                        if (payload.Length >= 15)
                        {
                            humidity = payload[14];
                        }
                    }
                    var tempRec = new StsRecTemperature(name, seqNum, sensorId, sensorDateTime, temp, 3, battery)
                    {
                        Humidity = humidity
                    };
                    // The magnet bytes skip index 11 (the interval) and 14 (humidity). Reading
                    // index 15 needs a 16-byte payload; a shorter one throws
                    // IndexOutOfRangeException, which the caller records as a BadFile error.
                    if (payloadType == 8) //v3 stores accel & magnet after Humidity 
                    {
                        tempRec.AccelX = (sbyte)payload[8];
                        tempRec.AccelY = (sbyte)payload[9];
                        tempRec.AccelZ = (sbyte)payload[10];
                        tempRec.MagnetX = (sbyte)payload[12];
                        tempRec.MagnetY = (sbyte)payload[13];
                        tempRec.MagnetZ = (sbyte)payload[15];
                    }
                    stsUpload.AddTemperatureRecord(tempRec);
                    break;
                case 2: //repeater status
                    // Repeater status keeps the advertisement time unshifted and also records the
                    // temperature with reason 3.
                    var updatedTempRec = new StsRecTemperature(name, seqNum, sensorId, sensorDateTime, temp, 3, battery)
                    {
                        Humidity = 0
                    };
                    stsUpload.AddTemperatureRecord(updatedTempRec);

                    // Bytes 8-9 hold the minutes since last seen and byte 10 a signed magnet
                    // value. Bytes 12-14 give the paired-to id as hex with no separator, so three
                    // bytes become six hex digits.
                    var lsMinAgo = BinUtils.PayloadBytesToUInt16(payload, 8);
                    var magnet = (sbyte)payload[10];
                    var pairedTo = StrUtils.Bytes2HexString(NumUtils.SubArray(payload, 12, 3), "");
                    var nn = name.ToString();
                    // Pairing is inferred only from the name starting with R or B.
                    var paired = nn.StartsWith("R") || nn.StartsWith("B");
                    var statRepRec = new StsRecRepeater(name, seqNum, sensorId, sensorDateTime, temp, 3, battery)
                    {
                        IsPaired = paired,
                        PairedTo = pairedTo,
                        LastSeenMinutesAgo = lsMinAgo,
                        Magnet = magnet
                    };
                    stsUpload.AddRepeaterRecord(statRepRec);
                    break;
                case 3: //sensor configuration
                    // Configuration records use reason 4 and battery 0, because in this type byte
                    // 4 holds the enabled-feature mask instead of battery.
                    var updatedTempRec2 = new StsRecTemperature(name, seqNum, sensorId, sensorDateTime, temp, 4, 0)
                    {
                        Humidity = 0
                    };
                    stsUpload.AddTemperatureRecord(updatedTempRec2);

                    // Scaling examples: byte 8 = 3 gives a 30 s visibility timeout, byte 10 = 5 a
                    // 300 s periodic write, and byte 11 = 5 a 0.5 write delta.
                    var statConfigRec = new StsRecSensorConfig(name, seqNum, sensorId, sensorDateTime, temp, 4, 0)
                    {
                        EnabledFeatures = payload[4],
                        AdvVisibilityTimeoutSecs = (ushort)(payload[8] * 10),
                        TempCheckItvSecs = (ushort)(payload[9] * 10),
                        TempPeriodicWriteItvSecs = (ushort)(payload[10] * 60),
                        TempWriteOnDelta = payload[11] / 10.0f,
                        VersionMajor = payload[12],
                        VersionMinor = payload[13]
                    };
                    stsUpload.AddSensorConfigRecord(statConfigRec);
                    break;
                case 11: //dishguard cycle
                    // This temperature record is built before the interval shift below, so it
                    // keeps the unshifted sensor time while the cycle record gets the shifted one.
                    var cdtTempRec = new StsRecTemperature(name, seqNum, sensorId, sensorDateTime, temp, 3, battery)
                    {
                        Humidity = 0
                    };
                    stsUpload.AddTemperatureRecord(cdtTempRec);

                    // Cycle layout: byte 8 holds result flags with pass taken from bit 1 via
                    // NumUtils.IsBitValueSet, 9-10 the peak temperature, 12-13 the cycle age in
                    // minutes, and 14-15 the cycle id.
                    var cycleId = BinUtils.PayloadBytesToUInt16(payload, 14);
                    var results = payload[8];
                    var cyclePass = NumUtils.IsBitValueSet(results, 1);
                    var cycleTemp = BinUtils.PayloadBytesTo2ByteTemperature(payload, 9, sensorId);
                    var ageMinutes = BinUtils.PayloadBytesToUInt16(payload, 12);
                    sensorDateTime = sensorDateTime.AddSeconds(-sampleItv); //sensor time is RTC (UTC) in all cases. But we need to store the time of beginning of the reading, so subtract 1 sample time from the Clock time.
                    // Example: time 12:00:00 with a 60 s interval and age 30 gives a record time
                    // of 11:59:00 and a cycle time of 11:29:00.
                    var dgCdtRec = new StsRecDishguardCycle(name, seqNum, sensorId, sensorDateTime, temp, 3, battery)
                    {
                        CycleID = cycleId,
                        CycleDateTime = sensorDateTime.AddMinutes(-ageMinutes),
                        CycleResults = results,
                        CyclePass = cyclePass,
                        CycleMaxTemperature = cycleTemp
                    };
                    stsUpload.AddDishguardCycleRecord(dgCdtRec);
                    break;
                default:
                    // An unknown type adds an error but leaves ParsingStatus unchanged, and the
                    // caller goes on with the next record.
                    stsUpload.AddError(StsParsingError.EErrorType.UnknownDataType, "Unknown data type " + payloadType);
                    break;
            }
        }

        /// <summary>
        /// Decodes GPS payloads by message name. G#1 is a complete float fix, G#2 adds a
        /// double-precision position, and G#3 adds speed, heading, altitude, dilution, satellites
        /// and odometer. G#2 and G#3 merge into an existing fix with the same timestamp or create
        /// one, so messages sharing a time build one high-resolution record. Names other than these
        /// three are ignored without an error.
        /// </summary>
        private static void BuildGpsRecords(StsUpload stsUpload, byte[] payload, DateTime utc, long sensorId, string nam)
        {
            var name = nam.ToUpper();
            switch (name)
            {
                case "G#1":
                    // G#1 layout: float latitude at 0, float longitude at 4, speed in hundredths
                    // at 8 (1234 becomes 12.34), heading at 10, altitude at 12, dilution in tenths
                    // at 14, satellites at 15. It always appends and never merges with an existing
                    // fix.
                    var gpsBas = new StsRecGps
                    {
                        TimeStamp = utc,
                        IsHighRes = false,
                        Latitude = BinUtils.PayloadBytesToFloat(payload, 0),
                        Longitude = BinUtils.PayloadBytesToFloat(payload, 4),
                        Speed = BinUtils.PayloadBytesToUInt16(payload, 8) / 100.0f,
                        Heading = (short)BinUtils.PayloadBytesToUInt16(payload, 10),
                        Altitude = (short)BinUtils.PayloadBytesToUInt16(payload, 12),
                        Dilution = payload[14] / 10.0f,
                        NumOfSats = payload[15],
                        Odometer = 0
                    };
                    if (gpsBas.Speed > 650) { gpsBas.Speed = 0; } // safeguard because of Speed Error which has been reported in some hw versions
                    stsUpload.AddGpsRecord(gpsBas);
                    break;
                case "G#2":
                    // A found record is changed inside the list, so a G#1 fix with the same time
                    // becomes high resolution with double coordinates.
                    var gpsHigh = FindExistingGpsRecord(stsUpload.GpsRecords, utc) ?? new StsRecGps { TimeStamp = utc };
                    gpsHigh.IsHighRes = true;
                    gpsHigh.Latitude = BinUtils.PayloadBytesToDouble(payload, 0);
                    gpsHigh.Longitude = BinUtils.PayloadBytesToDouble(payload, 8);

                    // Any uses the same timestamp test as FindExistingGpsRecord, so this is true
                    // exactly when a record was found, and only a newly created record is
                    // appended.
                    var g1Exists = stsUpload.GpsRecords?.Count > 0 && stsUpload.GpsRecords.Any(r => r.TimeStamp.Equals(utc));
                    if (!g1Exists)
                    {
                        stsUpload.AddGpsRecord(gpsHigh);
                    }
                    break;
                case "G#3":
                    var gpsHigh2 = FindExistingGpsRecord(stsUpload.GpsRecords, utc) ?? new StsRecGps { TimeStamp = utc };
                    gpsHigh2.IsHighRes = true;
                    // G#3 layout: speed in hundredths at 0, heading at 2, altitude at 4, dilution
                    // in tenths at 6, satellites at 7, double odometer at 8.
                    gpsHigh2.Speed = BinUtils.PayloadBytesToUInt16(payload, 0) / 100.0f;
                    if (gpsHigh2.Speed > 650) { gpsHigh2.Speed = 0; } // safeguard because of Speed Error which has been reported in some hw versions
                    gpsHigh2.Heading = (short)BinUtils.PayloadBytesToUInt16(payload, 2);
                    gpsHigh2.Altitude = (short)BinUtils.PayloadBytesToUInt16(payload, 4);
                    gpsHigh2.Dilution = payload[6] / 10.0f;
                    gpsHigh2.NumOfSats = payload[7];
                    gpsHigh2.Odometer = BinUtils.PayloadBytesToDouble(payload, 8);

                    var g1ExistsV2 = stsUpload.GpsRecords?.Count > 0 && stsUpload.GpsRecords.Any(r => r.TimeStamp.Equals(utc));
                    if (!g1ExistsV2)
                    {
                        stsUpload.AddGpsRecord(gpsHigh2);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the first fix whose timestamp has equal ticks to utc, or null for a null or
        /// empty list.
        /// </summary>
        private static StsRecGps FindExistingGpsRecord(List<StsRecGps> gpsRecords, DateTime utc)
        {
            if (gpsRecords == null || gpsRecords.Count == 0) {
                return null;
            }
            return gpsRecords.FirstOrDefault(r => r.TimeStamp.Equals(utc));
        }
    }
}
