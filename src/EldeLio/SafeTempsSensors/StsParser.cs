using System;
using EldeLio.SafeTempsSensors.Models;
using EldeLio.SafeTempsSensors.Parsers;

namespace EldeLio.SafeTempsSensors
{
    /// <summary>
    /// Main parser file responsible for parsing binary content of
    /// incoming messages from StS WallCharger Gateway
    /// </summary>
    public static class StsParser
    {
        /// <summary>
        /// Parses Gateway Upload for a given file
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static StsUpload ParseGatewayUpload(byte[] bytes, long uploadId, DateTime uploadTime)
        {
            StsUpload res = new StsUpload(uploadId, uploadTime);

            // A null result covers a short buffer, a record type other than 2, a truncated payload
            // and a payload under 16 bytes. All of these are reported as BadFile.
            StsGwData gwData = GwDataParser.ExtractXmitRecordData(bytes);
            if (gwData == null)
            {
                res.ParsingStatus = StsUpload.EParsingStatus.BadFile;
                return res;
            }
            res.GatewayData = gwData;
            res.ParsingStatus = StsUpload.EParsingStatus.Success;

            // Subtypes other than 1, 5 and 6 still return Success, carrying only the gateway data.
            switch (res.GatewayData.RecordSubtype)
            {
                case 1:
                    StsParserSingleSensor.ProcessSingleSensorData(res, bytes);
                    break;
                case 5:
                case 6:
                    StsParserAdvData.ProcessAdvertisedData(res, bytes);
                    break;
            }

            return res;
        }

    }
}
