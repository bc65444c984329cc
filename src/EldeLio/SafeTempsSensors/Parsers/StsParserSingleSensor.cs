/*
 * Decodes a data-logger download that follows the gateway header and payload in an upload.
 * ProcessSingleSensorData reads a 10- or 11-byte header and accepts only file 4, message 1. It
 * then passes the payload to ExtractDataLoggerRecords, which turns 2-byte samples into untimed
 * temperature records for the gateway's sensor. FinalizeTemperatureRecords then walks the list
 * from newest to oldest, assigning record ids and timestamps. Any exception inside the header
 * handling is recorded as BadFile.
 */
namespace EldeLio.SafeTempsSensors.Parsers
{
    using System;
    using System.IO;
    using Models;
    using Utils;

    public class StsParserSingleSensor
    {
        public static void ProcessSingleSensorData(StsUpload stsUpload, byte[] sourceArray)
        {
            var offset = stsUpload.GatewayData.HeaderLength + stsUpload.GatewayData.PayloadLength;
            // Fewer than 10 bytes after the gateway section means there is no download, and the
            // method returns without adding an error.
            if (offset <= sourceArray.Length - 10)
            {
                try
                {
                    //Parse Downloaded Temperature data - File 4, 01 - power record
                    var dataType = sourceArray[offset];
                    // Header layout: byte 0 is the type, 1-3 the id of the newest record, 4 the
                    // file id, 5 the message id, 6-8 the seconds since the newest reading, then
                    // the payload size as byte 9, or as two bytes at 9-10 when the type is 2.
                    var infoSize = dataType == 2 ? 11 : 10;
                    var headerBytes = new byte[11];
                    // With the type 2 and exactly 10 bytes left, this 11-byte copy throws and the
                    // catch below reports BadFile.
                    Array.Copy(sourceArray, offset, headerBytes, 0, infoSize);

                    int payLoadSize = headerBytes[9];
                    if(dataType == 2)
                    {
                        payLoadSize = (int) BinUtils.PayloadBytesToUInt16(headerBytes, 9);
                    }
                    offset += infoSize;

                    var requiredPayload = sourceArray.Length - offset;
                    // Bytes beyond payLoadSize are not read.
                    if (requiredPayload >= payLoadSize)
                    {
                        var fileId = headerBytes[4];
                        var msgId = headerBytes[5];
                        if (fileId == 4 && msgId == 1)
                        {
                            //finally, parse records
                            var recId = (int) BinUtils.PayloadBytesToUInt24(headerBytes, 1);
                            var sinceTimestampSecs = (int)BinUtils.PayloadBytesToUInt24(headerBytes, 6);
                            // Example: a GwTime of 10:00:00 and 90 seconds give a newest reading
                            // at 09:58:30.
                            var lastReadingDateTime = stsUpload.GatewayData.GwTime.AddSeconds(-sinceTimestampSecs);
                            
                            var plBytes = new byte[payLoadSize];
                            Array.Copy(sourceArray, offset, plBytes, 0, payLoadSize);
                            ExtractDataLoggerRecords(stsUpload, plBytes, lastReadingDateTime, recId);
                        }
                        else
                        {
                            stsUpload.AddError(StsParsingError.EErrorType.Exception, $"Unknown downloaded data type ({fileId},{msgId})");
                            stsUpload.ParsingStatus = StsUpload.EParsingStatus.BadFile;
                        }
                    }
                    else
                    {
                        stsUpload.AddError(StsParsingError.EErrorType.FileTooShort, "Data Truncated - expected payload exceeds data length");
                        stsUpload.ParsingStatus = StsUpload.EParsingStatus.TruncatedFile;
                    }
                }
                catch (Exception ex)
                {
                    stsUpload.AddError(StsParsingError.EErrorType.Exception, $"Parsing data logger: {ex.Message}");
                    stsUpload.ParsingStatus = StsUpload.EParsingStatus.BadFile;
                }
            }
        }

        /// <summary>
        /// Payload layout: byte 0 is the offset where samples start, bytes 1-2 the seconds between
        /// samples, then 2-byte samples ending with the newest. Returns true once the header is
        /// usable, even if no sample decodes.
        /// </summary>
        private static bool ExtractDataLoggerRecords(StsUpload stsUpload, byte[] payloadBytes, DateTime lastRecTimestamp, int lastRecId)
        {
            var res = false;
            var ttlBytes = payloadBytes.Length;

            if (ttlBytes >= 3)
            {
                var timeSpanHdrOffset = (int)payloadBytes[0];
                if (ttlBytes >= timeSpanHdrOffset)
                {
                    res = true;
                    var timeIntervalSecs = BinUtils.PayloadBytesToUInt16(payloadBytes, 1);
                    var ptr = timeSpanHdrOffset;
                    var lng = ttlBytes - ptr;
                    var pos = 0;
                    // An odd trailing byte is ignored.
                    for (pos = 0; pos < lng/2; pos++)
                    {
                        var b1 = payloadBytes[ptr + (pos * 2)];
                        var b2 = payloadBytes[ptr + (pos * 2) + 1];
                        // The top three bits of b1 hold the sample kind. Only kinds 0 and 1 give
                        // readings; other samples are skipped and use no record id.
                        var dataType = ((byte) (b1 & 0b11100000) >> 5);
                        if (dataType == 1 || dataType == 0)
                        {
                            float sign = ((b1 & 0b00010000) > 0) ? -1 : 1;
                            // b2 is a signed whole value and the low nibble of b1 the tenths, with
                            // bit 4 of b1 negating only the tenths: b1 0x23 with b2 0x15 gives
                            // 21.3, and b1 0x33 with b2 0xEB gives -21 - 0.3 = -21.3.
                            var temp = ((sbyte)b2) + ((b1 & 0b00001111)/10.0f)*sign;
                            var reason = dataType == 1 ? (byte)1 : (byte)2;
                            // Each record starts with id 0 and no timestamp;
                            // FinalizeTemperatureRecords assigns both.
                            stsUpload.AddTemperatureRecord(new StsRecTemperature("B#a", 0, stsUpload.GatewayData.SensorID, null, temp, reason, 0));
                        }
                    }

                    if (stsUpload.TemperatureRecords != null)
                    {
                        // Runs over the upload's whole temperature list, so temperature records
                        // added before this call are renumbered and retimed too.
                        FinalizeTemperatureRecords(stsUpload, timeIntervalSecs, lastRecTimestamp, lastRecId);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Assigns ids and times backwards from the newest record. Ids count down from lastRecId
        /// and wrap to 0xFFFFFF on reaching 0: with lastRecId 2, the last three records get 2, 1
        /// and 16777215.
        /// </summary>
        private static void FinalizeTemperatureRecords(StsUpload stsUpload, int timeInterval,  DateTime lastRecTimestamp, int lastRecId)
        {
            var recId = lastRecId;
            var timestamp = lastRecTimestamp;
            var tempRecords = stsUpload.TemperatureRecords;

            for(var i = tempRecords.Count - 1 ; i >= 0 ; i--)
            {
                tempRecords[i].RecID = (uint)recId;
                recId--;
                if (recId <= 0)
                    recId = 0xFFFFFF;

                // The newest record and each reason-2 reading take the current slot and move it
                // one interval back; other readings sit half an interval after the current slot.
                // With 60 s and newest 10:00:00: newest 10:00:00, then a reason-1 reading
                // 09:59:30, then a reason-2 reading 09:59:00.
                if ((i == tempRecords.Count - 1) || (tempRecords[i].TemperatureReason == 2))
                {
                    tempRecords[i].Timestamp = timestamp;
                    timestamp = timestamp.AddSeconds( -timeInterval);
                }
                else
                {
                    tempRecords[i].Timestamp = timestamp.AddSeconds(timeInterval/2.0d);
                }
            }
        }     
    }
}
