/*
 * Checks TdlUtils' log-hour and window arithmetic and the payloads it builds from a read log: the
 * two write versions and the automatic form. It also checks TdlEndpoints picking a pending log out
 * of a config object. Log() supplies one storage unit holding a filled item and an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldeLio.Models.Tdl;
using EldeLio.Tdl;
using EldeLio.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EldeLio.Tests
{
    // The temperature-log rules and the write payloads built for the outside log service.
    public class TdlRulesTests
    {
        /// <summary>
        /// Item CHK allows 0 to 5 °C and has 4 in tray 0 and 7 with action DT in tray 1. SAL has no
        /// readings, and TzOffset is one hour in milliseconds.
        /// </summary>
        static TdlLogReadData Log()
        {
            var item = new TdlLogReadUnitItem { ItemCode = "CHK", MinTemperatureReq = 0, MaxTemperatureReq = 5 };
            item.MeasuredTemp[0] = 4f;
            item.MeasuredTemp[1] = 7f;
            item.ActionCd[1] = "DT";
            var empty = new TdlLogReadUnitItem { ItemCode = "SAL", MinTemperatureReq = 0, MaxTemperatureReq = 5 };
            var unit = new TdlLogReadStorageUnit { Name = "WIC" };
            unit.AddItem(item);
            unit.AddItem(empty);
            var log = new TdlLogReadData { LogId = 5, TzOffset = 3600000, CompletedUserId = "u1" };
            log.Units.Add(unit);
            return log;
        }

        [Fact]
        public void LogHoursDaysAndWindows()
        {
            // Each time maps to the odd hour at or after it. Hours after midnight run on past 24,
            // so 00:10 gives 25 and 03:10 gives 27.
            Assert.Equal(new[] { 15, 15, 25, 27, 23 }, new[] { 14, 15, 0, 3, 23 }.Select(h => TdlUtils.GetLogHour(new DateTime(2024, 3, 1, h, 10, 0))));
            Assert.Equal(1, TdlUtils.GetLogDow(new DateTime(2024, 3, 3)));   // Sunday
            Assert.Equal(7, TdlUtils.GetLogDow(new DateTime(2024, 3, 2)));   // Saturday

            // odd hours are open up to minute 45, even hours from minute 15
            Assert.Equal(new[] { true, false, false, true },
                new[] { (13, 45), (13, 46), (14, 14), (14, 15) }.Select(t => TdlUtils.CanPerformLog(new DateTime(2024, 3, 1, t.Item1, t.Item2, 0))));
            // window of 30 min before to 15 min after the odd hour at or after the time
            Assert.Equal(new DateTime(2024, 3, 1, 15, 0, 0), TdlUtils.GetClosestOddDateTime(new DateTime(2024, 3, 1, 14, 20, 0)));
            // Around 15:00 the 30/15 window opens at 14:30 and closes at 15:15 inclusive, so 14:20
            // and 15:16 fall outside it.
            Assert.Equal(new[] { false, true, true, false },
                new[] { (14, 20), (14, 40), (15, 15), (15, 16) }.Select(t => TdlUtils.CanPerformLog(new DateTime(2024, 3, 1, t.Item1, t.Item2, 0), 30, 15)));

            var log = new TdlLogReadData();
            log.UpdateLogProperties(new DateTime(2024, 3, 1, 0, 30, 0), "u1", 0);
            // 00:30 lands on log hour 25, the odd hour after midnight counted on from 24.
            Assert.Equal(25, log.ScheduleTime);
            Assert.Equal(1709251200000L, log.ScheduleDate);                       // 2024-03-01 00:00
            Assert.Equal(1709251200000L + (24 * 60 + 30) * 60000L, log.StartDateTime); // next day 00:30
        }

        [Fact]
        public void WritePayloads_CarryFahrenheitReadingsStatesAndTrays()
        {
            var local = new DateTime(2024, 3, 1, 13, 20, 0);
            // The expected completion time is the local time in epoch milliseconds minus the log's
            // one-hour zone offset.
            long completed = DateTimeTools.DateToEpoch(local) * 1000L - 3600000;

            // Unit names match regardless of case and an unknown name adds nothing, so exactly one
            // payload comes back, carrying the unit's own spelling.
            var v1 = TdlUtils.BuildTdlLogWriteData(Log(), new[] { "wic", "nope" }, local).Single();
            Assert.Equal(("WIC", 5L, completed), (v1.storageUnit, v1.logId.Value, v1.completedDateTime));
            // There is one entry per item and tray, keyed item.tray, and items with no readings
            // are included.
            Assert.Equal(new[] { "CHK.0", "CHK.1", "SAL.0", "SAL.1" }, v1.logEntryMap.Keys);
            var hot = v1.logEntryMap["CHK.1"];
            // 7 °C is above the 5 maximum and is sent as 7 × 1.8 + 32 = 44.6 °F. The 4 °C reading
            // gives 39.2 and OK.
            Assert.Equal((44.6f, "TOO_HOT", "DT", 1, "CHK"), (hot.userReading.Value, hot.thermalState, hot.actionCd, hot.productTray.trayInsert, hot.productTray.item));
            Assert.Equal((39.2f, "OK"), (v1.logEntryMap["CHK.0"].userReading.Value, v1.logEntryMap["CHK.0"].thermalState));
            Assert.Null(v1.logEntryMap["SAL.0"].userReading);

            var v3 = TdlUtils.BuildTdlLogWriteDataV3(Log(), new[] { "wic" }, local).Single();
            // The V3 payload keeps the unit name as it was requested, lower case here.
            Assert.Equal(("wic", completed), (v3.StorageUnit, v3.CompletedDateTimeAsLocal.Value));
            Assert.Equal(("CHK.1", 44.6f, "TOO_HOT"), (v3.logEntryMap["CHK.1"].ProductTray, v3.logEntryMap["CHK.1"].UserReading.Value, v3.logEntryMap["CHK.1"].ThermalState));

            // automatic logs: tray 0 only, with the default corrective action of the state
            var auto = JArray.Parse(TdlUtils.BuiltAutomaticLogOutput(Log()));
            // There is one entry per item, for tray 0 only. SAL, with no reading, takes
            // ActionEmpty, while the in-range reading carries no action.
            Assert.Equal(new[] { "CHK.0", "SAL.0" }, auto.Select(a => (string)a["productTray"]));
            Assert.Equal(new string[] { null, TdlUtils.ActionEmpty }, auto.Select(a => (string)a["actionCd"]));
            Assert.Equal(TdlUtils.ActionDecreaseTemperature, TdlUtils.GetThermalStateDefaultAction(TemperatureUtils.EThermalState.TooHot));
            Assert.Equal(TdlUtils.ActionIncreaseTemperature, TdlUtils.GetThermalStateDefaultAction(TemperatureUtils.EThermalState.TooCold));
        }
    
        // TdlEndpoints' outside service is not here; picking the pending log from a config the caller
        // holds builds the log request without the network.
        [Fact]
        public void Endpoints_PendingLogFromAHeldConfig_NeedsNoNetwork()
        {
            var config = new TdlConfig { Locations = new[] { new TdlConfigLocation { LocationCd = "L100", Tzoffset = 3600000, LogEntries = new[] { new TdlLogWriteDataV3 { LogId = 9 } } } } };
            var endpoints = new TdlEndpoints();

            var response = new TdlLogReadResponseData();
            response.State.UserId = "u1";
            // The lower-case code still finds L100. The response takes the location's code, its
            // zone offset and the pending log id, with NoProducts as the result.
            endpoints.RequestTemperatureLogFromV3Api(config, new List<string>(), new TdlLogReadRequestData { LocationCd = "l100" }, response);
            Assert.Equal(TdlLogReadResponseData.TdlLogReadResult.NoProducts, response.Result);
            Assert.Equal(("L100", 3600000L, 9L), (response.Data.SelectedLocation, (long)response.Data.TzOffset, (long)response.Data.LogId));

            // An unknown code gives InvalidLocation, and the method returns the response object it
            // filled.
            response = endpoints.RequestTemperatureLogFromV3Api(config, null, new TdlLogReadRequestData { LocationCd = "L200" }, new TdlLogReadResponseData());
            Assert.Equal(TdlLogReadResponseData.TdlLogReadResult.InvalidLocation, response.Result);
        }
    }
}
