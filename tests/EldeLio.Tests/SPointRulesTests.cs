/*
 * Tests two SPoint rules: TimeIsInCustomHours with a custom-hours window that crosses midnight,
 * and AlertsShouldBeCleared, which compares an edited point with its previous state.
 */
using System;
using EldeLio.Models.AdminObjects;
using Xunit;

namespace EldeLio.Tests
{
    // A sensor point's custom hours and the setting changes that clear its alerts.
    public class SPointRulesTests
    {
        [Fact]
        public void OvernightCustomHours_HoldBeforeAndAfterMidnight_AndLeaveTheWindowAsSet()
        {
            // From is later than To, so the window wraps past midnight: 23:00 and 03:00 fall
            // inside it and 12:00 falls outside.
            var sp = new SPoint { CustomHoursFrom = 2200, CustomHoursTo = 600 };

            Assert.True(sp.TimeIsInCustomHours(new DateTime(2026, 12, 1, 23, 0, 0), sp));
            Assert.True(sp.TimeIsInCustomHours(new DateTime(2026, 12, 2, 3, 0, 0), sp));
            Assert.False(sp.TimeIsInCustomHours(new DateTime(2026, 12, 2, 12, 0, 0), sp));
            // Checking times must not rewrite the window's end.
            Assert.Equal((short)600, sp.CustomHoursTo);
        }

        [Fact]
        public void CustomRangeEdit_ClearsAlertsWhenThePointAlwaysOverrides()
        {
            var old = new SPoint { DeviceID = 1, OverrideHoursSetting = OverrideHoursSetting.AlwaysOride, TempWarnToCustom = 8 };
            var edited = new SPoint { DeviceID = 1, OverrideHoursSetting = OverrideHoursSetting.AlwaysOride, TempWarnToCustom = 10 };
            var neverOverrides = new SPoint { DeviceID = 1, TempWarnToCustom = 10 };

            // On the same device, changing the custom warning limit clears alerts when the point
            // always overrides hours.
            Assert.True(edited.AlertsShouldBeCleared(old));
            // The same change on a point with the default override setting leaves its alerts in
            // place.
            Assert.False(neverOverrides.AlertsShouldBeCleared(new SPoint { DeviceID = 1, TempWarnToCustom = 8 }));
        }
    }
}
