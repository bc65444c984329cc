using System;
using System.Collections.Generic;
using System.Text;
using EldeLio.Models.Tdl;
using EldeLio.Utils;

namespace EldeLio.Tdl
{
    /// <summary>
    /// Shared funcs that are likely to be used by both
    /// User Interface and Data Retrieval goes here. Do not keep
    /// backend stuff here if unnesscary
    /// </summary>
    public static class TdlUtils
    {
        public enum ETdlBackendEnvironment
        {
            Production, Staging
        }

        public enum ETdlEndpoint
        {
            SyncLogs,
            Signon,
            UserRights,
            GetConfig,
            AutoLogs
        }

        public const string ActionEmpty = "E";  
        public const string ActionThrowAway = "TA";  
        public const string ActionIceBath = "IB";  
        public const string ActionDecreaseTemperature = "DT";
        public const string ActionIncreaseTemperature = "IN";
        public const string ActionReheat = "RH";  
        public const string ActionWater = "W";  
        public const string ActionCalibration = "CTH";  
        public const string ActionRestock = "R";  
        public const string ActionInsufficentProduct = "IP";  
        public const string ActionMissingOrBrokenThermometer = "XTH";  
        public const string ActionDefrostCycle = "DF";
        public const string ActionMovedProduct = "MP";
        public const string ActionServiceCall = "SC";
        public const string ActionNone = "N";
        public const string ActionMonitor = "M";
        public const string ActionNa = "";  
        public const string ActionOther = "OTH";

        public const int WindowMinuteStart = 15;
        public const int WindowMinuteFinish = 45;

        /// <summary>
        /// Gets DateTime in epoch Milliseconds taking into account TZ Offset
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="tzOffset"></param>
        /// <returns></returns>
        public static long GetDateTimeEpochMs(DateTime dt, long tzOffset)
        {
            // Epoch seconds are scaled to milliseconds before the offset is subtracted, so
            // tzOffset is taken to be in milliseconds. For example, 1,000 s with an offset of
            // 3,600,000 gives 1,000,000 - 3,600,000 = -2,600,000.
            return DateTimeTools.DateToEpoch(dt) * 1000L - tzOffset;
        }

        /// <summary>
        /// Gets Log Hour
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static int GetLogHour(DateTime date)
        {
            int hr = date.Hour;
            // Even hours are bumped to the next odd hour, so every log hour is odd. For example,
            // 14 gives 15 and 0 gives 1.
            if (!NumUtils.IsOdd(hr))
                hr += 1;
            // Hours 1 and 3 become 25 and 27. An incoming 4 has already become 5 and stays as it
            // is, so only 1 and 3 are shifted.
            if (hr < 5)  // previous TDL code from version 2.0 when converted to UTC will end-up right
                hr += 24;  // on this range: hr>24 and until hr<26. to preserve this value we do +24

            return hr;
        }

        /// <summary>
        /// Gets the log Day OF Week. It is Sunday=1 to Saturday=7.
        /// However, in C# Sunday is 0, so we need to adjust
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static int GetLogDow(DateTime date)
        {
            // DayOfWeek runs from Sunday=0 to Saturday=6. Adding 1 gives the log numbering of
            // Sunday=1 to Saturday=7.
            return (int)date.DayOfWeek + 1;
        }

        /// <summary>
        /// Builds Log Write data. 
        /// </summary>
        /// <param name="logData"></param>
        /// <param name="unitsToWrite"></param>
        /// <param name="localCompletedTime"></param>
        /// <returns></returns>
        public static List<TdlLogWriteData> BuildTdlLogWriteData(TdlLogReadData logData, IEnumerable<string> unitsToWrite, DateTime localCompletedTime)
        {
            List<TdlLogWriteData> writeData = new List<TdlLogWriteData>();
            // A null unit list yields an empty list rather than an exception. Unit names that
            // FindUnit cannot resolve are skipped quietly.
            if (unitsToWrite == null)
                return writeData;

            foreach (string uName in unitsToWrite)
            {
                TdlLogReadStorageUnit u = logData.FindUnit(uName);
                if (u == null)
                    continue;

                TdlLogWriteData d = new TdlLogWriteData
                {
                    logId = logData.LogId,
                    scheduleDate = logData.ScheduleDate,
                    statusCd = logData.StatusCd,
                    startDateTime = logData.StartDateTime,
                    completedDateTime = GetDateTimeEpochMs(localCompletedTime, logData.TzOffset),
                    completedUserId = logData.CompletedUserId,
                    comments = logData.Comments,
                    actionCd = logData.ActionCd,
                    scheduleTime = logData.ScheduleTime,
                    storageUnit = u.Name,
                    location = logData.SelectedLocation
                };
                foreach (TdlLogReadUnitItem i in u.GetAllLogItems())
                {
                    // Each item always produces two readings, trays 0 and 1. MeasuredTemp and
                    // ActionCd must therefore each hold at least two entries.
                    for (int n = 0; n < 2; n++)
                    {
                        string name = i.ItemCode;
                        float temp = i.MeasuredTemp[n];

                        TdlLogWriteDataSingleReading entry = new TdlLogWriteDataSingleReading();
                        entry.logEntryId = null;  // we never edit logs

                        if (TemperatureUtils.IsTempValid(temp))
                            entry.userReading = NumUtils.RoundFloat(TemperatureUtils.ToFahrenheit(temp), 1);  // user read data is always fahrenheit
                        else
                            entry.userReading = null;
                        entry.stdReading = entry.userReading;

                        entry.actionCd = i.ActionCd[n];
                        var cooling = TemperatureUtils.CheckTemperaturePass(temp, i.MinTemperatureReq, i.MaxTemperatureReq);
                        entry.thermalState = GetThermalStateText(cooling);

                        entry.productTray = new TdlLogWriteDataProductTray (n, name);
                        // The key is the item code, a dot and the tray index, for example "ABC.1".
                        // If the same item code appears twice in one unit, Add throws on the
                        // duplicate key.
                        d.logEntryMap.Add(name + "." + n.ToString(), entry);

                    }
                }
                writeData.Add(d);

            }
            return writeData;
        }

        /// <summary>
        /// Builds Log Write data. 
        /// </summary>
        /// <param name="logData"></param>
        /// <param name="unitsToWrite"></param>
        /// <param name="localCompletedTime"></param>
        /// <returns></returns>
        public static List<TdlLogWriteDataV3> BuildTdlLogWriteDataV3(TdlLogReadData logData, IEnumerable<string> unitsToWrite, DateTime localCompletedTime)
        {
            List<TdlLogWriteDataV3> writeData = new List<TdlLogWriteDataV3>();
            if (unitsToWrite == null)
                return writeData;

            foreach (string uName in unitsToWrite)
            {
                TdlLogReadStorageUnit u = logData.FindUnit(uName);
                if (u == null)
                    continue;

                // The V3 payload uses the requested name uName for the storage unit, whereas the
                // older payload uses u.Name.
                TdlLogWriteDataV3 d = new TdlLogWriteDataV3
                {
                    StorageUnit = uName,
                    StatusCd = logData.StatusCd,
                    StartDateTimeAsLocal = logData.StartDateTime,
                    CompletedDateTimeAsLocal = GetDateTimeEpochMs(localCompletedTime, logData.TzOffset),
                    CompletedUserId = logData.CompletedUserId
                };
             
                foreach (TdlLogReadUnitItem i in u.GetAllLogItems())
                {
                    for (int n = 0; n < 2; n++)
                    {
                        string name = i.ItemCode;
                        float temp = i.MeasuredTemp[n];

                        TdlLogWriteDataSingleReadingV3 entry = new TdlLogWriteDataSingleReadingV3();

                        if (TemperatureUtils.IsTempValid(temp))
                            entry.UserReading = NumUtils.RoundFloat(TemperatureUtils.ToFahrenheit(temp), 1);  // user read data is always fahrenheit
                        else
                            entry.UserReading = null;
                        entry.StdReading = entry.UserReading;

                        entry.ActionCd = i.ActionCd[n];
                        var cooling = TemperatureUtils.CheckTemperaturePass(temp, i.MinTemperatureReq, i.MaxTemperatureReq);
                        entry.ThermalState = GetThermalStateText(cooling);

                        entry.ProductTray = string.Format("{0}.{1}", name, n);
                        // The tray string doubles as the map key, so the same duplicate-key rule
                        // applies as in the older builder.
                        d.logEntryMap.Add(entry.ProductTray, entry);
                    }
                }
                writeData.Add(d);
            }
            return writeData;
        }

        /// <summary>
        /// Gets URL endpoint related to TDL backend
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="env"></param>
        /// <returns></returns>
        public static string GetEndpointUrl(ETdlEndpoint endpoint, ETdlBackendEnvironment env)
        {
            // An endpoint with no case returns an empty string rather than throwing. Any
            // environment other than Production falls through to the staging hosts.
            string baseUrl = string.Empty;
            if (env == ETdlBackendEnvironment.Production)
            {
                switch (endpoint)
                {
                    case ETdlEndpoint.SyncLogs:
                        baseUrl = "https://reporting.tempslogs.example/afmain/tt/service/v2/syncLogs"; break;
                    case ETdlEndpoint.Signon:
                        baseUrl = "https://reporting.tempslogs.example/afsignon/index.jsp"; break;
                    case ETdlEndpoint.UserRights:
                        baseUrl = "https://reporting.tempslogs.example/afmain/afhome-rights.jsp?tapp=1&language=en"; break;
                    case ETdlEndpoint.GetConfig:
                        baseUrl = "https://reporting.tempslogs.example/afmain/tt/service/v2/getConfig"; break;
                    case ETdlEndpoint.AutoLogs:
                        baseUrl = "https://reporting.tempslogs.example/afmain/service/tt/v3/location"; break;
                }
            }
            else
            {
                switch (endpoint)
                {
                    case ETdlEndpoint.SyncLogs:
                        baseUrl = "https://staging.tempslogs.example/afmain/tt/service/v2/syncLogs"; break;
                    case ETdlEndpoint.Signon:
                        baseUrl = "https://staging.tempslogs.example/afsignon/index.jsp"; break;
                    case ETdlEndpoint.UserRights:
                        baseUrl = "https://staging.tempslogs.example/afmain/afhome-rights.jsp?tapp=1&language=en"; break;
                    case ETdlEndpoint.GetConfig:
                        baseUrl = "https://staging.tempslogs.example/afmain/tt/service/v2/getConfig"; break;
                    case ETdlEndpoint.AutoLogs:
                        baseUrl = "https://staging.tempslogs.example/afmain/service/tt/v3/location"; break;
                }
            }
            return baseUrl;
        }


        /// <summary>
        /// Gets thermal state string
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static string GetThermalStateText(TemperatureUtils.EThermalState state)
        {
            switch (state)
            {
                case TemperatureUtils.EThermalState.TooHot: return "TOO_HOT";
                case TemperatureUtils.EThermalState.TooCold: return "TOO_COLD";
                // NA and any other state are reported as "OK".
                default: return "OK";
           }
        }

        /// <summary>
        /// Gets what should be the default Corrective Action (CA)
        /// based on failure temperature outside of range
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static string GetThermalStateDefaultAction(TemperatureUtils.EThermalState state)
        {
            switch (state)
            {
                // The OK state returns null, meaning no corrective action. Any state without a
                // case maps to ActionOther.
                case TemperatureUtils.EThermalState.OK: return null;
                case TemperatureUtils.EThermalState.TooHot: return ActionDecreaseTemperature;
                case TemperatureUtils.EThermalState.TooCold: return ActionIncreaseTemperature;
                case TemperatureUtils.EThermalState.NA: return ActionEmpty;
                default: return ActionOther;
            }
        }


        /// <summary>
        /// Determines if unitName is name of BOH or FOH, both are reserved for 
        /// grill equipment; however, they can be part of automated tasks. This
        /// method checks that condition.
        /// </summary>
        /// <param name="unitName"></param>
        /// <returns></returns>
        public static bool IsUnitEquipmentUnit(string unitName)
        {
            // A null unitName throws here. The comparison ignores surrounding whitespace and
            // letter case.
            unitName = unitName.Trim();
            return (unitName.Equals("FOH", StringComparison.InvariantCultureIgnoreCase) ||
                    unitName.Equals("BOH", StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Builds payload for uploading Automatic Logs
        /// </summary>
        /// <returns></returns>
        public static string BuiltAutomaticLogOutput(TdlLogReadData automaticLog)
        {
            TdlAutoItems i = new TdlAutoItems();
            foreach (var unit in automaticLog.Units)
            {
                if (unit == null)
                    continue;
                foreach (var item in unit.GetAllLogItems())
                {
                    // Automatic logs read only tray 0 of each item, and the 0 passed to Add is
                    // that tray index.
                    float temp = item.MeasuredTemp[0];
                    var cooling = TemperatureUtils.CheckTemperaturePass(temp, item.MinTemperatureReq, item.MaxTemperatureReq);
                    i.Add(item.ItemCode, 0, temp,
                        GetThermalStateDefaultAction(cooling), cooling);
                }
            }
            return i.GetOutput();
        }

        /// <summary>
        /// Builds diag. log information for uploaded info of automatic logs
        /// Pretty print included
        /// </summary>
        /// <param name="automaticLog"></param>
        /// <returns></returns>
        public static string BuildAutomaticLogUploadDiagInfo(TdlLogReadData automaticLog, List<string> unitsToWrite)
        {
            StringBuilder sb = new StringBuilder();
            // Any exception stops the loop, and the text built so far is returned unchanged.
            try
            {
                foreach (var unit in automaticLog.Units)
                {
                    if (unit == null)
                        continue;

                    // we filter only those unit that we need to write
                    if (unitsToWrite != null && unitsToWrite.Count > 0 && !unitsToWrite.Contains(unit.Name))
                        continue;

                    foreach (var item in unit.GetAllLogItems())
                    {
                        float temp = item.MeasuredTemp[0];
                        var state = TemperatureUtils.CheckTemperaturePass(temp, item.MinTemperatureReq, item.MaxTemperatureReq);
                        if (sb.Length > 0)
                            sb.Append(", ");
                        sb.Append(item.ItemCode).Append("=").Append(temp).Append(":").Append(state);
                    }
                }
            }
            catch (Exception ex)
            {}
            return sb.ToString();
        }

        /// <summary>
        /// Builds Upload diag info for manual colleciton
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static string BuildManualTempsUploadDiagInfo(TdlLogWriteRequestData req)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // If UnitsToWrite is null, string.Join throws, so the result is an empty string.
                sb.Append("Unit=").Append(string.Join(";", req.UnitsToWrite)).Append(", ");
                sb.Append(BuildAutomaticLogUploadDiagInfo(req.LogData, req.UnitsToWrite));
            }
            catch (Exception ex)
            {}
 
            return sb.ToString();

        }

        /// <summary>
        /// Builds Response Diag info for manual collection
        /// </summary>
        /// <param name="resp"></param>
        /// <returns></returns>
        public static string BuildManualTempsResponseDiagInfo(TdlLogWriteResponseData resp)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (resp != null)
                    sb.Append("Log ID: ").Append(resp.LogId);
                else
                    sb.Append("NULL");
            }
            catch (Exception ex)
            { }
            return sb.ToString();
        }

        /// <summary>
        /// Determines if Log needs to be performed depending on the now
        /// Odd hours 15:00 - 45:00 Even hours should be disabled
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static bool CanPerformLog(DateTime now)
        {
            // Odd hours are open up to minute 45 and even hours from minute 15. For example, 13:46
            // and 14:10 are closed, while 13:45 and 14:15 are open.
            bool status = true;
            int h = now.Hour;
            int m = now.Minute;

            if (NumUtils.IsOdd(h) && m > WindowMinuteFinish)  // e.g. 13:46 would be considered too late, so log is disabled
                status = false;
            if (NumUtils.IsEven(h) && m < WindowMinuteStart)  // e.g. 0:14 would be considered too early, so log is disabled
                status = false;

            return status;
        }

        /// <summary>
        /// Determines if the given timestamp is w/in [-before, +after] bounds
        /// of a closest "odd date time"
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static bool CanPerformLog(DateTime timestamp, int minsBefore, int minsAfter)
        {
            // The window is centred on the odd hour at or after the timestamp. For example, 14:20
            // with 30 before and 15 after gives 14:30 to 15:15, so 14:20 is outside it. Despite
            // its name, the result is rounded up to the odd hour rather than down.
            DateTime odd = GetClosestOddDateTime(timestamp);

            DateTime windowStart = odd.AddMinutes(-minsBefore);
            DateTime windowEnd = odd.AddMinutes(minsAfter);
            
            return timestamp >= windowStart && timestamp <= windowEnd;
        }

        /// <summary>
        /// Determines if the given time stamp is w/in the Log window
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static bool IsTimeInCurrentWindow(DateTime timestamp)
        {
            return GetClosestOddDateTime(timestamp) == GetClosestOddDateTime(DateTime.Now);
        }

        /// <summary>
        /// For a given timestamp rounds off to the down side 
        /// time as per TDL rules, i.e. get closes odd timestamp
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime GetClosestOddDateTime(DateTime timestamp)
        {
            int h = timestamp.Hour;
            // Hour is at most 23, so h reaches at most 23 and the h > 24 branch is never taken.
            // Hour 23 stays 23 on the same date.
            if (NumUtils.IsEven(h))
            {
                h += 1;
                if (h > 24)
                    h = 1;
            }
            return new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, h, 0, 0);
        }

        /// <summary>
        /// Applies time offset to the UTC DateTime based on TDL account info
        /// to make it look like local DateTime
        /// </summary>
        /// <param name="acc"></param>
        /// <param name="utcDt"></param>
        /// <returns></returns>
        public static DateTime? AccountDateTime(TdlRestaurantDbAccount acc, DateTime? utcDt)
        {
            if (utcDt == null)
                return null;
            // acc must not be null whenever utcDt has a value. UTCOffsetMins is added as minutes
            // and may be negative.
            return utcDt.Value.AddMinutes(acc.UTCOffsetMins);
        }
    }

}
