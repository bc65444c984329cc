/*
 * Runs a Bluetooth link quality test. Once the page is shown it scans repeatedly for BLE devices.
 * A device whose name starts with "bnp" counts as a probe. Each completed scan is one cycle in the
 * nested TestState. After the first probe sighting, every cycle with no probe sighting counts as a
 * miss. Once the cycle limit is reached, a dialog shows the quality percent and rank. Discovered
 * probes are collected so the probe button can step through them, and the active probe's
 * temperature and battery come from its discovery events. Finishing pops the page and raises
 * Complete with the outcome and last reading.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EldeLio.Events;
using EldeLio.Models.RptObjects;
using EldeLio.TempProbe;
using EldeLio.Utils;
using Xamarin.Forms;

namespace BelneZa
{
    public partial class BleQualityTestPage : ContentPage
    {
        /// <summary>
        /// Starts with an empty delegate so TriggerFinishedEvent can invoke it with no subscribers.
        /// </summary>
        public event EventHandler<TempProbeResultEventArgs> Complete = delegate {};

        /// <summary>
        /// -999 is the no-reading value; it is set again whenever a probe is activated, and
        /// ShowTemperatureInfo shows dashes when TemperatureUtils.IsTempValid rejects the value.
        /// </summary>
        float m_temperature;
        /// <summary>
        /// Address of the probe whose readings are shown and reported; 0 means none, and then the
        /// first probe discovered is activated automatically.
        /// </summary>
        long m_activeProbe;
        int m_activeProbeBattery;
        readonly IBTCentralInterface m_ble = BTFactory.GetBtCentralInterface();
        SPSampleTemperature.ESampleSourceType m_sampleSourceType = SPSampleTemperature.ESampleSourceType.ProbeBLE;

        /// <summary>
        /// Probe addresses in discovery order, kept free of duplicates; SelectNextProbeClicked
        /// steps through this list.
        /// </summary>
        readonly List<long> m_discoveredProbes = new List<long>();

        readonly TestState m_testState = new TestState();
        readonly TempProbeParameters m_parameters;
        TempProbeResultEventArgs.EProbeResult m_accepted = TempProbeResultEventArgs.EProbeResult.Cancelled;

        /// <summary>
        /// Cleared when finishing so that a scan-complete event arriving afterwards does not start
        /// another scan.
        /// </summary>
        bool m_canScan;


        public BleQualityTestPage(TempProbeParameters parameters)
        {
            InitializeComponent ();

            // A null argument is replaced with defaults, so later reads of m_parameters need no
            // null checks.
            m_parameters = parameters ?? new TempProbeParameters();
            m_testState.Clear();

            ProductNameLabel.Text = Xlt.M("BLETEST_TITLE", "Bluetooth quality");
            TemperatureLabel.TextColor = m_parameters.ColorTempOk;

            m_temperature = -999f;
            m_sampleSourceType = SPSampleTemperature.ESampleSourceType.ProbeBLE;
            m_discoveredProbes.Clear();
            // When a last-used probe is set, auto-activation in the discovery handler is skipped
            // and other probes' readings are ignored until the user switches.
            m_activeProbe = m_parameters.LastUsedProbe;

            CancelButton.Clicked += (s, a) => TriggerFinishedEvent();
            ToggleUnitOption.Clicked += ToggleTempUnitsOptionClicked;
            ProbeButton.Clicked += SelectNextProbeClicked;

            TestStatusLabel.Text = Xlt.M("BLETEST_WAITING", "Waiting for probe") + "...";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            TranslateUi();

            if (m_ble != null)
            {
                m_ble.DiscoveryTimeoutMSecs = 1100;
                m_ble.Feedback += BleFeedbackHandler;
                m_ble.DeviceDiscovered += BleDeviceDiscoveredHandler;
                m_ble.ScanComplete += BleScanCompleteHandler;
                m_ble.ScanFailed += BleScanFailed;

                ShowSettings();
                ShowTemperatureInfo();
                UpdateProbeInfo();
                UpdateProbeButtonLabel();

                // Set before the first scan, because BleScanCompleteHandler only continues the
                // loop while this is true; CycleStarting then zeroes the per-cycle counters before
                // any device events arrive.
                m_canScan = true;
                m_testState.CycleStarting();
                m_ble.BeginScanningForDevices();
            }
            else
            {
                var text = "ERROR - Bluetooth not accessible";
                ShowStatus(text);
                ShowTestStatus(text);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (m_ble != null)
            {
                // Only the handlers are detached here; scanning is stopped in
                // TriggerFinishedEvent.
                m_ble.Feedback -= BleFeedbackHandler;
                m_ble.DeviceDiscovered -= BleDeviceDiscoveredHandler;
                m_ble.ScanComplete -= BleScanCompleteHandler;
                m_ble.ScanFailed -= BleScanFailed;
            }
        }


        void TranslateUi()
        {
            Title = Xlt.M("PROBE_TITLE", "Temperature");
            CancelButton.Text = Xlt.M("WORD_CANCEL", "Cancel");
            StatusLabel.Text = Xlt.M("WORD_READY", "Ready");
            ProbeButton.Text = Xlt.M("PROBE_SELPROBE", "Probe");

            UIUtils.Buttonize(ProbeButton, 2, 2);
            UIUtils.Buttonize(CancelButton, 2, 2);
        }

        void ToggleTempUnitsOptionClicked(object sender, EventArgs e)
        {
            m_parameters.ViewCelsius = !m_parameters.ViewCelsius;
            ShowSettings();
            ShowTemperatureInfo();
        }


        void SelectNextProbeClicked(object sender, EventArgs e)
        {
            // Example with probes [A, B, C]: if B is active, the loop finds 1 and the next probe
            // is C; if C is active, 2 becomes 3 and wraps to A. An active probe not in the list
            // leaves ndx at 0, so list[1] is chosen. A single probe is simply reactivated, and an
            // empty list does nothing.
            var ndx = -1;
            if (m_discoveredProbes.Count > 1)
            {
                ndx = 0;
                for (int i = 0; i < m_discoveredProbes.Count; i++)
                {
                    if (m_discoveredProbes[i] != m_activeProbe)
                        continue;
                    ndx = i;
                    break;
                }
            }
            else if (m_discoveredProbes.Count == 1)
            {
                ndx = 0;
            }

            if (ndx >= 0)
            {
                ndx++;
                if (ndx >= m_discoveredProbes.Count)
                    ndx = 0;

                ActivateProbe(m_discoveredProbes[ndx]);
            }
        }


        void ActivateProbe(long address)
        {
            m_activeProbe = address;
            // Clears the previous probe's battery and temperature so they are not shown or
            // reported for the new probe before its own discovery event arrives.
            m_activeProbeBattery = 0;

            m_temperature = -999f;
            ShowTemperatureInfo();
            UpdateProbeInfo();
        }


        void TriggerFinishedEvent()
        {
            // Cleared before stopping the scan so any late ScanComplete does not restart scanning;
            // PopAsync is not awaited, so Complete fires while navigation is still under way.
            m_canScan = false;
            if(m_ble != null)
                m_ble.StopScanningForDevices();
            Navigation.PopAsync();
            // Finishing through the result dialog reports whatever m_accepted holds. It is
            // Cancelled unless AcceptButtonClicked set it; the cancel button leaves it.
            Complete(this, new TempProbeResultEventArgs(m_accepted, m_temperature, m_sampleSourceType, m_activeProbe, m_activeProbeBattery, m_parameters.ViewCelsius));
        }

        void BleFeedbackHandler(object sender, FeedbackEventArgs e)
        {
            ShowStatus(e.Message);
        }


        void BleDeviceDiscoveredHandler(object sender, DeviceDiscoveredEventArgs e)
        {
            // Every other device counts as a non-probe sighting for this cycle, and its name goes
            // to the status line.
            if (e.Device.Name.StartsWith("bnp", StringComparison.OrdinalIgnoreCase))
            {
                m_testState.DeviceFound(true);

                // Runs before the address check below, so the first probe found shows its reading
                // from this same event.
                if (m_activeProbe == 0)
                    ActivateProbe(e.Device.Address);

                if (m_activeProbe == e.Device.Address)
                {
                    m_temperature = (float)NumUtils.RoundDouble(e.Device.Temperature, 1);
                    m_sampleSourceType = SPSampleTemperature.ESampleSourceType.ProbeBLE;
                    m_activeProbeBattery = e.Device.Battery;

                    ShowTemperatureInfo();
                    UpdateProbeInfo();
                }

                // The same probe is reported in many scans, so it is added only once; the button
                // label then shows the new count.
                if (!m_discoveredProbes.Contains(e.Device.Address))
                {
                    m_discoveredProbes.Add(e.Device.Address);
                    UpdateProbeButtonLabel();
                    UpdateProbeInfo();
                }
            }
            else
            {
                m_testState.DeviceFound(false);
                ShowStatus(e.Device.Name);
            }
        }


        void AcceptButtonClicked(object sender, EventArgs e)
        {
            m_accepted = TempProbeResultEventArgs.EProbeResult.Accepted;
            TriggerFinishedEvent();
        }


        void BleScanCompleteHandler(object sender, EventArgs e)
        {
            // The cycle is counted even after finishing, but the status update and the next scan
            // happen only while m_canScan is set.
            m_testState.CycleEnded();
            if (m_canScan)
            {
                ShowTestStatus(m_testState.GetStatusText());
                
                // Until a probe is seen, TestCycles stays 0 and 25 cycles remain, so scanning goes
                // on indefinitely while the page waits for a probe.
                if (m_testState.GetRemainingTestCycles() > 0)
                {
                    m_testState.CycleStarting();
                    m_ble.BeginScanningForDevices();
                }
                else
                {
                    ShowFinalTestResult();
                }
            }
        }


        void BleScanFailed(object sender, GenericEventArgs<string> e)
        {
            ShowStatus(e.EventData);
        }


        void ShowSettings()
        {
			Device.BeginInvokeOnMainThread(() =>
			{
                ToggleUnitOption.Text = EldeLio.Utils.TemperatureUtils.GetUnitsLabel(m_parameters.ViewCelsius);
			});
        }

        void ShowTemperatureInfo()
        {
			Device.BeginInvokeOnMainThread(() =>
			{
                if(!TemperatureUtils.IsTempValid(m_temperature))
                {
                    TemperatureLabel.Text = "-- " + TemperatureUtils.GetUnitsLabel(m_parameters.ViewCelsius);
                }
                else
                {
                    TemperatureLabel.Text = CommonXltTexts.GetTemperatureLabel(m_temperature, m_parameters.ViewCelsius);
                }
			});
        }

        void UpdateProbeInfo()
        {
			Device.BeginInvokeOnMainThread(() =>
			{
                if (m_activeProbe == 0)
                {
                    ProbeInfoLabel.Text = m_parameters.DemoMode ? Xlt.M("PROBE_DEMO_TAP", "Demo, tap temperature") : "--";
                }
                else
                {
                    ProbeInfoLabel.Text = AddressUtils.LongToHex(m_activeProbe, AddressUtils.HexAddressSyntax.Smart);
                    if(m_parameters.ShowBattery && m_activeProbeBattery > 0)
                    {
                        // The displayed level is capped at 100; a level of 0 or below shows no
                        // battery text at all.
                        var batteryLevel = m_activeProbeBattery > 100 ? 100 : m_activeProbeBattery;
                        ProbeInfoLabel.Text += " (" + Xlt.M("WORD_BATTERY", "battery") + ": " + batteryLevel + "%)";
                    }
                }
			});
        }


        void UpdateProbeButtonLabel()
        {
			Device.BeginInvokeOnMainThread(() =>
			{
                if (m_discoveredProbes.Count > 0)
                {
                    ProbeButton.Text = string.Format(Xlt.M("PROBE_WITH_COUNT", "Probe ({0})"), m_discoveredProbes.Count);
                    // The button is enabled once any probe is found and is not disabled again
                    // here.
                    ProbeButton.IsEnabled = true;
                }
                else
                {
                    ProbeButton.Text = Xlt.M("PROBE_SELPROBE", "Probe");
                }

                UIUtils.Buttonize(ProbeButton, 2, 2);
			});
        }


        void ShowStatus(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The prefix is the count of ended scan cycles, e.g. "[7] Ready".
                StatusLabel.Text = $"[{m_testState.TotalCycles}] {text}";
            });
        }


        void ShowTestStatus(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
                                          {
                TestStatusLabel.Text = text;
			});
        }


        async void ShowFinalTestResult()
        {
            var text = new StringBuilder();

            text.Append(Xlt.M("BLETEST_TOT_CYCLES", "Total cycles")).Append(": ").Append(m_testState.TestCycles);
            text.Append("\n").Append(Xlt.M("BLETEST_TOT_MISSES", "Probe missed")).Append(": ").Append(m_testState.MissedCycles);

            var quality = m_testState.GetQualityPercent();

            text.Append("\n\n").Append(Xlt.M("BLETEST_QUALITY", "Quality")).Append(": ");
            // Example: 25 test cycles with 14 missed gives 44%, which ranks SATISFACTORY; 2 missed
            // gives 92%, EXCELLENT.
            if (quality >= 89)
            {
                text.Append(Xlt.M("BLETEST_RANK_A", "EXCELLENT"));
            }
            else if (quality >= 50)
            {
                text.Append(Xlt.M("BLETEST_RANK_B", "GOOD"));
            }
            else if (quality >= 25)
            {
                text.Append(Xlt.M("BLETEST_RANK_C", "SATISFACTORY"));
            }
            else
            {
                text.Append(Xlt.M("BLETEST_RANK_D", "POOR"));
            }
            text.Append("  (").Append(quality).Append("%)");

            // True means "Test again": Clear also resets the probe-found flag, so the new test
            // again waits for a probe before counting cycles, and m_canScan is still set so the
            // loop continues.
            var response = await DisplayAlert(Xlt.M("BLETEST_TITLE", "Bluetooth quality"), text.ToString(), "Test again", Xlt.M("WORD_OK", "Ok"));
            if (response)
            {
                m_testState.Clear();
                m_testState.CycleStarting();
                m_ble.BeginScanningForDevices();
            }
            else
            {
                TriggerFinishedEvent();
            }
        }


        /// <summary>
        /// Tracks scan cycles: CycleStarting zeroes the per-cycle counts, DeviceFound fills them
        /// during a scan, and CycleEnded turns them into total, test and missed cycle counts.
        /// </summary>
        class TestState
        {
            public const int MaxTestCycles = 25;

            public int TotalCycles { get; private set; }
            public int TestCycles { get; private set; }
            public int MissedCycles { get; private set; }

            /// <summary>
            /// Set at the first probe sighting and reset only by Clear; it marks the start of the
            /// counted test window.
            /// </summary>
            bool m_probeFound;
            int m_countProbes;
            int m_countNonProbes;


            public void Clear()
            {
                TotalCycles = 0;
                TestCycles = 0;
                m_probeFound = false;
                m_countProbes = 0;
                m_countNonProbes = 0;
                MissedCycles = 0;
            }


            public void CycleStarting()
            {
                m_countProbes = 0;   
                m_countNonProbes = 0;
            }


            public void CycleEnded()
            {
                // Every ended cycle counts toward TotalCycles. A cycle counts toward TestCycles
                // only once a probe has been seen, and such a cycle with no probe sighting is a
                // miss. The cycle in which the first probe appears becomes test cycle 1 and is not
                // a miss.
                TotalCycles++;

                if (m_probeFound)
                {
                    TestCycles++;
                    if (m_countProbes == 0)
                        MissedCycles++;
                }
            }


            public void DeviceFound(bool isProbe)
            {
                if (isProbe)
                {
                    if (!m_probeFound)
                    {
                        // Starts the test window at the cycle in which a probe is first seen.
                        TestCycles = 0;
                        m_probeFound = true;
                    }

                    m_countProbes++;
                }
                else
                {
                    m_countNonProbes++;
                }
            }


            public int GetRemainingTestCycles()
            {
                var remaining = MaxTestCycles - TestCycles;
                // Clamped so callers never see a negative count; the scan loop stops at 0.
                if (remaining < 0)
                    remaining = 0;
                return remaining;
            }


            public float GetQualityPercent()
            {
                // Avoids dividing by zero before any test cycle; the result 0 then ranks POOR.
                if (TestCycles == 0)
                    return 0;
                // Example: 25 test cycles with 3 missed gives 2200 / 25 = 88, which is just below
                // the 89 needed for EXCELLENT.
                return NumUtils.RoundFloat(((TestCycles - MissedCycles) * 100f) / TestCycles, 1);
            }


            public string GetStatusText()
            {
                var text = new StringBuilder();
                // Before a probe is seen, the bracketed number is TotalCycles, the count of scans
                // spent waiting so far.
                if (m_probeFound)
                {
                    text.Append(Xlt.M("BLETEST_PROGRESS", "Test in progress, remaining:")).Append(" ").Append(GetRemainingTestCycles());
                }
                else
                {
                    text.Append(Xlt.M("BLETEST_WAITING", "Waiting for probe")).Append(" [").Append(TotalCycles).Append("]");
                }

                return text.ToString();
            }
        }
    }
}
