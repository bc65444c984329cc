/*
 * Opens temperature-probe pages on a given navigation stack for three jobs: probe calibration, a
 * Bluetooth quality test and a one-off quick reading. Each entry point fills a TempProbeParameters
 * from the caller's arguments, an optional Visuals image and colour set and the stored settings in
 * AppCache.Settings. It then subscribes to the page's Complete event and pushes the page. Every
 * Complete handler first passes the probe address, battery level and Celsius choice to
 * AppCache.PersistProbeState. The calibration and quick-temp handlers then turn most results into
 * a success or error toast.
 */
using System;
using Xamarin.Forms;
using EldeLio.AppUtils;
using EldeLio.TempProbe;
using EldeLio.Utils;

namespace BelneZa
{
    public static class TempProbeUtils
    {
        /// <summary>
        /// Image and colour set that PerformProbeCalibration and PerformQuickTemp copy into
        /// TempProbeParameters. The initializers below are the values a plain new Visuals()
        /// supplies.
        /// </summary>
        public class Visuals
        {
            public string ProductImageSource { get; set; }
            public Color ColorTempOk { get; set; } = Color.FromHex("009933");
            public Color ColorTempTooHot { get; set; } = Color.FromHex("800000");
            public Color ColorTempTooCold { get; set; } = Color.FromHex("4dc3ff");
            public Color ColorTempUnknown { get; set; } = Color.FromHex("737373");
        }

        public class CalibrationVisuals : Visuals
        {
            /// <summary>
            /// Assigns every property explicitly. The colours equal the base initializers and the
            /// image is null, so a calibration page looks like a quick-temp page unless the caller
            /// passes its own Visuals.
            /// </summary>
            public CalibrationVisuals()
            {
                ProductImageSource = null;
                ColorTempOk =  Color.FromHex("009933");
                ColorTempTooHot = Color.FromHex("800000");
                ColorTempTooCold = Color.FromHex("4dc3ff");
                ColorTempUnknown = Color.FromHex("737373");
            }
        }

        /// <summary>
        /// Pushes a calibration page whose accepted range is -3 to 3 and reports the result when
        /// the page completes. The completed callback, if given, runs after every outcome,
        /// including cancel and Empty, so callers can refresh whatever the result.
        /// </summary>
        public static void PerformProbeCalibration(INavigation navigation, ETempProbeType probeType, Action completed = null, Visuals visuals = null)
        {
            if (visuals == null)
                visuals = new CalibrationVisuals();

            TempProbeBnPage bnPage = new TempProbeBnPage(new TempProbeParameters()
            {
                ProbeType = probeType,
                MinTemperature = -3,    // Bcos calibration probes use a probe with dip switch - seeing all # of probes
                MaxTemperature = 3,
                DemoMode = false,
                LastUsedProbe = AppCache.Settings.LastUsedProbe,
                ProductName = Xlt.M("MENU_PROBE_CALIBRATION", "Probe Calibration"),
                ProductImageSource = visuals.ProductImageSource,
                ViewCelsius = AppCache.Settings.UseCelsius,
                ShowBattery = true,
                ColorTempOk = visuals.ColorTempOk,
                ColorTempTooHot = visuals.ColorTempTooHot,
                ColorTempTooCold = visuals.ColorTempTooCold,
                ColorTempUnknown = visuals.ColorTempUnknown,
                ShowEmptyButton = false,
                AllowManualInput = false
            });

            bnPage.Complete += (s1, e1) =>
            {
                AppCache.PersistProbeState(e1.ProbeAddress, e1.BatteryLevel, e1.ViewCelsius);

                switch (e1.Accepted)
                {
                    case TempProbeResultEventArgs.EProbeResult.Accepted:
                        // The bound is inclusive and matches the range set above. A reading of
                        // -2.5 gives 2.5 and succeeds, exactly 3 also succeeds, and 3.4 reports
                        // the offset as an error for 2000 ms.
                        if (Math.Abs(e1.Temperature) <= 3)
                            UIUtils.ShowSuccess(string.Format(Xlt.M("CALIBRATION_OK", "Probe {0} calibrated"), AddressUtils.LongToHex(e1.ProbeAddress, AddressUtils.HexAddressSyntax.Smart)), 1000);
                        else
                            UIUtils.ShowError(string.Format(Xlt.M("CALIBRATION_FAIL", "Calibration failed, too large offset: {0}"), CommonXltTexts.GetTemperatureLabel(e1.Temperature, AppCache.Settings.UseCelsius)), 2000);
                        break;
                    case TempProbeResultEventArgs.EProbeResult.Empty: //-- Shouldn't happen since calibration only shows actually polled probes
                        break;
                    default:
                        UIUtils.ShowError(Xlt.M("CALIBRATION_CANCEL", "Calibration cancelled"), 2000);
                        break;
                }
                completed?.Invoke();
            };

            navigation.PushAsync(bnPage);
        }

        /// <summary>
        /// Only the SafeTempsKTypeAdvert probe type gets a BleQualityTestPage. Any other type shows
        /// an error and pushes nothing.
        /// </summary>
        public static void TestBleQuality(INavigation navigation, ETempProbeType probeType)
        {
            // Two sets of advertisements - TempAdvert captures just one set
            switch (probeType)
            {
                case ETempProbeType.SafeTempsKTypeAdvert:
                    BleQualityTestPage bnPage = new BleQualityTestPage(new TempProbeParameters()
                    {
                        MinTemperature = -999f,   // Forcing message "testing: N%"
                        MaxTemperature = -999f,
                        LastUsedProbe = AppCache.Settings.LastUsedProbe,
                        ViewCelsius = AppCache.Settings.UseCelsius,
                        ShowBattery = true,
                        ColorTempOk = Color.Black,
                        ColorTempTooHot = Color.Black,
                        ColorTempTooCold = Color.Black,
                        ColorTempUnknown = Color.Black
                    });

                    // Unlike the other two pages, completion shows no message here; the handler
                    // only stores the probe state.
                    bnPage.Complete += (s1, e1) =>
                    {
                        AppCache.PersistProbeState(e1.ProbeAddress, e1.BatteryLevel, e1.ViewCelsius);
                    };
                    navigation.PushAsync(bnPage);
                    break;

                default:
                    UIUtils.ShowError(Xlt.M("LOGIN_OP_WRONG_PROBE", "Operation not supported for the configured probe type"), 2000);
                    break;
            }
        }

        /// <summary>
        /// Pushes a quick-temp page that allows manual input. minTemp and maxTemp default to -999,
        /// the same value TestBleQuality uses for its bounds. No completion callback is offered, so
        /// the caller is not told when the measurement ends.
        /// </summary>
        public static void PerformQuickTemp(INavigation navigation, ETempProbeType probeType, float minTemp = -999f, float maxTemp = -999f, Visuals visuals = null)
        {
            if (visuals == null)
                visuals = new Visuals();

            // ShowPassFail is on when at least one bound passes TemperatureUtils.IsTempValid, so a
            // caller may give only a lower or only an upper limit and still get the pass/fail
            // display.
            TempProbeBnPage bnPage = new TempProbeBnPage(new TempProbeParameters()
            {
                ProbeType = probeType,
                MinTemperature = minTemp,
                MaxTemperature = maxTemp,
                DemoMode = false,
                LastUsedProbe = AppCache.Settings.LastUsedProbe,
                ProductName = Xlt.M("MENU_QUICK_TEMP", "Quick temp"),
                ProductImageSource = visuals.ProductImageSource,
                ProductImageBytes = null,
                ViewCelsius = AppCache.Settings.UseCelsius,
                ShowBattery = true,
                ColorTempOk = visuals.ColorTempOk,
                ColorTempTooHot = visuals.ColorTempTooHot,
                ColorTempTooCold = visuals.ColorTempTooCold,
                ColorTempUnknown = visuals.ColorTempUnknown,
                ShowPassFail = TemperatureUtils.IsTempValid(minTemp) || TemperatureUtils.IsTempValid(maxTemp),
                ShowEmptyButton = false,
                AllowManualInput = true

            });

            bnPage.Complete += (s1, e1) =>
            {
                AppCache.PersistProbeState(e1.ProbeAddress, e1.BatteryLevel, e1.ViewCelsius);

                switch (e1.Accepted)
                {
                    case TempProbeResultEventArgs.EProbeResult.Accepted:
                        UIUtils.ShowSuccess(string.Format(Xlt.M("QUICKTEMP_OK", "Temperature: {0}"),
                                                              CommonXltTexts.GetTemperatureLabel(e1.Temperature, AppCache.Settings.UseCelsius)), 1000);
                        break;
                    // An Empty result is reported as a success toast for 1000 ms, not as a
                    // cancellation.
                    case TempProbeResultEventArgs.EProbeResult.Empty:
                        UIUtils.ShowSuccess(Xlt.M("QUICKTEMP_EMPTY", "Empty"), 1000);
                        break;
                    // Any other result, such as a cancel, shows an error for 2000 ms.
                    default:
                        UIUtils.ShowError(Xlt.M("QUICKTEMP_CANCEL", "Measurement cancelled"), 2000);
                        break;
                }

            };

            navigation.PushAsync(bnPage);
        }
    }
}
