/*
 * Builds hourly audit points with readings in the first hours of the day. It checks
 * HourlyAuditBuilder's per-sensor grid, meaning the limit row, hour rows, readings, alert ids,
 * defrost marks and the joined status. It also checks the per-unit grid, which averages a unit's
 * sensors hour by hour against the profile limits.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.RptBuilders;
using Xunit;

namespace EldeLio.Tests
{
    // The 24-hour audit grids of sensors and units.
    public class HourlyAuditTests
    {
        // normal 2..6 °C, warning 0..8 °C
        static readonly SPointProfile Fridge = new SPointProfile { PKey = 10, TempNormalFrom = 2, TempNormalTo = 6, TempWarningFrom = 0, TempWarningTo = 8 };
        static readonly SPointProfile Freezer = new SPointProfile { PKey = 20, TempNormalFrom = -20, TempNormalTo = -15, TempWarningFrom = -25, TempWarningTo = -10 };

        /// <summary>
        /// Every one of the 24 hours gets an entry; hours after the given readings hold null.
        /// </summary>
        static SPTempHourlyAuditPoint Audit(long spPkey, params decimal?[] firstHours)
        {
            var p = new SPTempHourlyAuditPoint(1, spPkey);
            for (byte h = 0; h < 24; h++)
                p.AuditHours[h] = new SPTempAuditHour { AuditHourIndex = h, Temp = h < firstHours.Length ? firstHours[h] : null };
            return p;
        }

        /// <summary>
        /// AdminDataRangePKey follows the range's key, and it stays null when there is no range.
        /// </summary>
        static SPointListItem Point(long pkey, long profile, DataRange range = null) => new SPointListItem
        {
            SPDetails = new SPDetails
            {
                SPointPkey = pkey,
                SP = new SPoint { Pkey = pkey, SPointProfilePKey = profile, DataRange = range, AdminDataRangePKey = range?.PKey }
            }
        };

        [Fact]
        public void SensorGrid_ShowsRangesReadingsAlertsAndHourStatus()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var fridge = Audit(1, 4m, 7m, null, -1m);
            fridge.AuditHours[1].AlertPkey = 77;
            fridge.AuditHours[2].Defrost = SPointState.EDefrostState.Defrosting;
            var freezer = Audit(2, -18m, -18m, null, -18m);
            var points = new List<SPointListItem> { Point(1, 10), Point(2, 20, new DataRange { PKey = 3, MinValue = -22, MaxValue = -12 }) };

            var grid = HourlyAuditBuilder.CreateSPAuditGridObjectListDataRanges(
                new List<SPTempHourlyAuditPoint> { fridge, freezer }, true, true, points, new List<SPointProfile> { Fridge, Freezer });

            // One limits row, then one row per hour, 25 in all.
            Assert.Equal(25, grid.Count);
            // Point 1 shows its profile's normal limits. Point 2 has a data range, so it shows −22
            // to −12 instead of the Freezer profile.
            Assert.Equal(("(Temp Range)", "2°C to 6°C", "-22°C to -12°C"), (grid[0].Time, grid[0].SP1, grid[0].SP2));
            Assert.Equal(new[] { "12:00 AM", "1:00 AM", "2:00 AM", "3:00 AM" }, grid.Skip(1).Take(4).Select(r => r.Time));
            // An hour in defrost with no reading shows "d".
            Assert.Equal(new[] { "4", "7", "d", "-1" }, grid.Skip(1).Take(4).Select(r => r.SP1));
            Assert.Equal(new[] { "", "77", "", "" }, grid.Skip(1).Take(4).Select(r => r.AlertID1));
            // Statuses of the sensors in an hour are joined, with an equal status shown once. Hour
            // 0 gives 4 and −18, both in range, so "OK". Hour 1 gives 7 > 6, "High,OK". Hour 3
            // gives −1 < 2, "Low,OK". Hours without readings give "".
            Assert.Equal(new[] { "OK", "High,OK", "", "Low,OK", "" }, grid.Skip(1).Take(5).Select(r => r.Status));

            // without the normal limits only the warning limits count
            var warnOnly = HourlyAuditBuilder.CreateSPAuditGridObjectListDataRanges(
                new List<SPTempHourlyAuditPoint> { fridge }, false, false, points, new List<SPointProfile> { Fridge });
            // With both flags false the grid uses Fahrenheit and the warning limits 0–8 °C, shown
            // as 32°F to 46°F. 7 °C becomes 44.6 °F and passes, while −1 °C is below 0 and reads
            // Low.
            Assert.Equal(("32°F to 46°F", "44.6", "OK", "Low"), (warnOnly[0].SP1, warnOnly[2].SP1, warnOnly[2].Status, warnOnly[4].Status));
        }

        [Fact]
        public void UnitGrid_AveragesItsSensorsPerHour()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var unit = new UnitAvgTempHourlyAuditPoint(100,
                new List<SPTempHourlyAuditPoint> { Audit(1, 4m, 7m, null, -1m), Audit(3, 6m, 9m, 5m, 1m) }, Fridge, true);

            var grid = HourlyAuditBuilder.CreateUnitAuditGridObjectList(new List<UnitAvgTempHourlyAuditPoint> { unit }, new List<HBContainer>(), true);

            Assert.Equal("2°C to 6°C", grid[0].U1);
            // Hourly averages: (4+6)/2 = 5, (7+9)/2 = 8, hour 2 uses only the sensor with a
            // reading (5), (−1+1)/2 = 0, and an hour with no readings is empty.
            Assert.Equal(new[] { "5", "8", "5", "0", "" }, grid.Skip(1).Take(5).Select(r => r.U1));
            // The averages are judged against the profile's 2–6 °C: 8 is High and 0 is Low.
            Assert.Equal(new[] { "OK", "High", "OK", "Low", "" }, grid.Skip(1).Take(5).Select(r => r.Status));
        }
    }
}
