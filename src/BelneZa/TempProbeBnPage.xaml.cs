/*
 * Drives a page that reads one temperature for a product from a Bluetooth probe, by manual entry
 * or by a demo tap, and hands it back through the Complete event. The page runs in one of two
 * modes, fixed at construction. For a connectable probe it connects once, parses notification
 * bytes per device class, and a one-second timer counts quiet cycles. Otherwise it restarts a BLE
 * scan after each scan completes, collects advertising probes and takes readings from the chosen
 * one. ApplyTemperature stores each reading and the Show* methods redraw on the main thread.
 * Accept or Empty then removes the BLE handlers, stops scanning, pops the page and raises
 * Complete.
 */
using EldeLio;
using EldeLio.Events;
using EldeLio.Models.RptObjects;
using EldeLio.TempProbe;
using EldeLio.Utils;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelneZa
{
    public partial class TempProbeBnPage : ContentPage
    {
        /// <summary>
        /// Starts with an empty delegate, so raising Complete without any subscriber does not throw
        /// a null reference.
        /// </summary>
        public event EventHandler<TempProbeResultEventArgs> Complete = (sender, e) => { };

        private float m_tempCelsius;

        /// <summary>
        /// Reported back in Complete: ProbeBLE for probe readings and Manual after typed input.
        /// </summary>
        private SPSampleTemperature.ESampleSourceType m_sampleSourceType;

        /// <summary>
        /// Address of the probe whose readings are shown; 0 means no probe is chosen, which lets
        /// the first discovered probe become active.
        /// </summary>
        private long m_activeProbe;
        /// <summary>
        /// Only overwritten by positive battery values, so a reading that carries 0 keeps the last
        /// known level.
        /// </summary>
        private int m_activeProbeBattery;

        private readonly TempProbeParameters m_parameters;
        /// <summary>
        /// Every BLE call in the page goes through this single interface, obtained once when the
        /// page is created.
        /// </summary>
        private readonly IBTCentralInterface m_ble = BTFactory.GetBtCentralInterface();
        /// <summary>
        /// Chooses between connect-and-subscribe mode (true) and scan-and-listen mode (false) for
        /// the page's whole life.
        /// </summary>
        private readonly bool m_isConnectableProbe;
        /// <summary>
        /// Addresses in first-seen order without duplicates; SelectNextProbe cycles through them in
        /// this order.
        /// </summary>
        private readonly List<long> m_discoveredProbes = new List<long>();

        /// <summary>
        /// Lets OnAppearing open the connector page only the first time; returning from the pushed
        /// connector page runs OnAppearing again.
        /// </summary>
        private bool m_firstAppearing = true;
        /// <summary>
        /// Gates BleScanCompleteHandler so no new scan starts after the page has finished.
        /// </summary>
        private bool m_canScan;

        /// <summary>
        /// Count of completed scans, shown as the bracketed prefix of every status message.
        /// </summary>
        private int m_cycle;
        private TemperatureUtils.EThermalState m_lastSignaledState;
        /// <summary>
        /// Together with m_lastSignaledState, this throttles repeated identical signals sent to the
        /// probe in SignalTempStateOnProbe.
        /// </summary>
        private DateTime m_lastSignaledTimestamp;

        /// <summary>
        /// True until the first reading after activation, when ApplyTemperature reads the TA
        /// probe's battery once.
        /// </summary>
        private bool m_firstTemperature;
        /// <summary>
        /// Once the no-reading counter passes this value, the spinner shows: with 5, on the sixth
        /// quiet cycle.
        /// </summary>
        private const int MaxNoTempCycles = 5;
        private const long FtSmartProbeSysId = 280379793539329L;
        private const long MsIrTempSysId = 280379793539330L;
        private const long TaProbeSysId = 280379793539331L;
        /// <summary>
        /// Reset to 0 by each reading and raised by each timer tick or scan completion; drives the
        /// spinner and, in connectable mode, the Probe button.
        /// </summary>
        private int m_cyclesWithNoDiscoveredProbes;
        private bool m_isFormActive;        
        private bool m_isTimerRunning;

        /// <summary>
        /// Stays Cancelled until the Accept or Empty handler sets it, and is reported unchanged in
        /// Complete.
        /// </summary>
        private TempProbeResultEventArgs.EProbeResult m_accepted = TempProbeResultEventArgs.EProbeResult.Cancelled;

        public TempProbeBnPage(TempProbeParameters parameters)
        {
            InitializeComponent();

            // A null argument gets default parameters, so later code can read m_parameters without
            // null checks.
            m_parameters = parameters ?? new TempProbeParameters();

            m_isConnectableProbe = m_parameters.ProbeType == ETempProbeType.SmartKType;

            ShowProductInfo();

            // Accept stays disabled until ApplyTemperature or a demo value supplies a reading.
            AcceptTemperatureButton.IsEnabled = false;

            EmptyMesurementButton.IsVisible = m_parameters.ShowEmptyButton;
            ManualInputImage.IsVisible = m_parameters.AllowManualInput;

            // -999 is also the value ActivateProbe resets to and the parse fallback for manual
            // input; ShowTemperatureInfo shows "--" whenever IsTempValid rejects the stored value.
            m_tempCelsius = -999;
            m_sampleSourceType = SPSampleTemperature.ESampleSourceType.ProbeBLE;
            m_discoveredProbes.Clear();
            // Starting with the last used probe means scan mode shows only that probe's readings;
            // other probes are still listed for the Probe button.
            m_activeProbe = m_parameters.LastUsedProbe;

            m_firstTemperature = true;

            AcceptTemperatureButton.Clicked += AcceptButtonClicked;

            ToggleUnitOption.Clicked += ToggleTempUnitsOptionClicked;
            ProbeButton.Clicked += SelectNextProbeClicked;

            var manualClick = new TapGestureRecognizer {NumberOfTapsRequired = 1};
            manualClick.Tapped += (s,e) => { ManualTemperatureClicked(); };
            ManualInputImage.GestureRecognizers.Add(manualClick);

            var randomClick = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Tapping the temperature creates a random reading, but only when DemoMode is set.
            randomClick.Tapped += (s, e) => { GenerateRandomTemperature(); };
            TemperatureLabel.GestureRecognizers.Add(randomClick);

            m_canScan = false;
            m_cycle = 0;
            m_cyclesWithNoDiscoveredProbes = 0;
            m_lastSignaledState = TemperatureUtils.EThermalState.NA;
            // Backdating by an hour makes the first SignalTempStateOnProbe call pass its
            // three-second test.
            m_lastSignaledTimestamp = DateTime.Now.AddHours(-1);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            m_isFormActive = true;

            TranslateUi();

            TemperatureStateLabel.IsVisible = m_parameters.ShowPassFail;

            // Handlers are attached here and removed in OnDisappearing, so a page hidden behind
            // the connector page gets no BLE events.
            WireupBleHandlers();

            ResizeUi();

            ShowSettings();

            ShowTemperatureInfo();

            ShowProbeInfo();

            UpdateProbeButtonLabel();

            // Re-enabled on every appearance, so a returning page resumes the scan restart loop.
            m_canScan = true;

            // Forces a fresh battery read on the next TA probe reading after the page returns.
            m_firstTemperature = true;

            if (m_isConnectableProbe)
            {
                // m_isTimerRunning becomes true only inside the first callback, one second after
                // the timer starts.
                if (!m_isTimerRunning)
                    Device.StartTimer(TimeSpan.FromSeconds(1), TimerCallback);

                //if was connected, use existing connection
                if (m_firstAppearing && !IsSmartProbeConnected())
                    ConnectToSmartProbe();

                //else just wait for probe notifications
            }
            else
            {
                // One scan starts the loop; BleScanCompleteHandler starts each next scan while
                // m_canScan is true.
                m_ble?.BeginScanningForDevices();
            }
            
            m_firstAppearing = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //clear flag
            m_isFormActive = false;

            // Sends an off signal to a connected TA probe, subject to the same three-second
            // throttle as any other signal.
            SignalTempStateOnProbe(false, TemperatureUtils.EThermalState.NA);

            RemoveBleHandlers();
        }

        /// <summary>
        /// Runs once a second in connectable mode; returning false stops Device.StartTimer, which
        /// happens on the first tick after the page disappears.
        /// </summary>
        private bool TimerCallback()
        {
            m_cyclesWithNoDiscoveredProbes++;

            UpdateProbeActivitySpinner();

            //if marked as inactive, break the loop
            m_isTimerRunning = m_isFormActive;
            return m_isTimerRunning;
        }

        private void WireupBleHandlers()
        {
            if (m_ble == null)
                return;

            // Removing first keeps repeated OnAppearing calls from attaching the same handler
            // twice, which would process each event twice.
            RemoveBleHandlers();

            m_ble.Feedback += BleFeedbackHandler;

            if (m_isConnectableProbe)
            {
                m_ble.BTResponse += BleOnBTResponse;
                return;
            }

            // Each scan is bounded by this timeout, so a scan-complete cycle lasts about 1.1
            // seconds and the spinner appears after roughly six quiet scans.
            m_ble.DiscoveryTimeoutMSecs = 1100;
            m_ble.DeviceDiscovered += BleDeviceDiscoveredHandler;
            m_ble.ScanComplete += BleScanCompleteHandler;
            m_ble.ScanFailed += BleScanFailed;
        }

        private void RemoveBleHandlers()
        {
            if (m_ble == null)
                return;

            m_ble.Feedback -= BleFeedbackHandler;

            if (m_isConnectableProbe)
            {
                m_ble.BTResponse -= BleOnBTResponse;
                return;
            }

            m_ble.Feedback -= BleFeedbackHandler;
            m_ble.DeviceDiscovered -= BleDeviceDiscoveredHandler;
            m_ble.ScanComplete -= BleScanCompleteHandler;
            m_ble.ScanFailed -= BleScanFailed;
        }

        /// <summary>
        /// Parses the notification bytes by the class of the connected device; responses whose
        /// parse fails are dropped without a status message.
        /// </summary>
        private void BleOnBTResponse(object sender, BTResponseEventArgs e)
        {
            switch (m_ble.GetConnectedDeviceClass())
            {
                case EBleDevClass.FtSmartProbe:
                    {
                        BleDevFtSmartProbe.TempDataResponse resp = BleDevFtSmartProbe.ParseTempDataResponse(e.Bytes);
                        if (!resp.Success)
                            return;

                        ApplyTemperature(resp.Temperature, resp.Battery, FtSmartProbeSysId, SPSampleTemperature.ESampleSourceType.ProbeBLE);
                        // A pressed button on the FT smart probe accepts the reading just applied,
                        // which closes the page.
                        if (resp.ButtonState > 0)
                            AcceptButtonClicked(null, null);
                    }
                    break;
                case EBleDevClass.TAProbe:
                    {
                        BleDevTAProbe.TempDataResponse resp = BleDevTAProbe.ParseTempDataResponse(e.Bytes);
                        if (!resp.Success)
                            return;

                        // The TA response carries no battery; ApplyTemperature reads it from a
                        // characteristic on the first reading.
                        ApplyTemperature(resp.Temperature, 0, TaProbeSysId, SPSampleTemperature.ESampleSourceType.ProbeBLE);  //NOTE: battery read later on (!!!)
                    }
                    break;
                case EBleDevClass.MsIrTempGun:
                    {
                        BleDevMsIrTempGun.TempDataResponse resp = BleDevMsIrTempGun.ParseTempDataResponse(e.Bytes);
                        if (!resp.Success)
                            return;

                        ApplyTemperature(resp.Temperature, 0, MsIrTempSysId, SPSampleTemperature.ESampleSourceType.ProbeBLE);  
                    }
                    break;
            }
        }

        private void BleFeedbackHandler(object sender, FeedbackEventArgs e)
        {
            ShowStatus(e.Message);
        }

        /// <summary>
        /// In scan mode only devices whose name starts with "bnp", in any case, count as probes;
        /// others only show their name in the status line.
        /// </summary>
        private void BleDeviceDiscoveredHandler(object sender, DeviceDiscoveredEventArgs e)
        {
            if (!e.Device.Name.StartsWith("bnp", StringComparison.InvariantCultureIgnoreCase))
            {
                ShowStatus(e.Device.Name);
                return;
            }

            if (ActivityIndicator.IsVisible)
                UpdateProbeActivitySpinner();

            // With no active probe, the first matching device becomes active, and its own reading
            // is applied just below.
            if (m_activeProbe == 0)
                ActivateProbe(e.Device.Address);

            // Readings from any other discovered probe are ignored, though the probe is still
            // recorded for selection.
            if (m_activeProbe == e.Device.Address)
                ApplyTemperature(e.Device.Temperature, e.Device.Battery, e.Device.Address, SPSampleTemperature.ESampleSourceType.ProbeBLE);

            if (!m_discoveredProbes.Contains(e.Device.Address))
            {
                m_discoveredProbes.Add(e.Device.Address);
                UpdateProbeButtonLabel();
                ShowProbeInfo();
            }
        }

        /// <summary>
        /// async void: callers do not wait, so for a TA probe the first reading is stored only
        /// after the battery read finishes.
        /// </summary>
        private async void ApplyTemperature(float tempCelsius, int battery, long deviceAddress, SPSampleTemperature.ESampleSourceType source)
        {
            // Any reading counts as activity, which hides the spinner on the next timer tick or
            // scan completion.
            m_cyclesWithNoDiscoveredProbes = 0;

            if (m_firstTemperature)
            {
                if (m_ble.GetConnectedDeviceClass() == EBleDevClass.TAProbe)
                {
                    var batData = await m_ble.ReadCharacteristic(m_ble.TAProbe.ChrBattery);

                    // The first byte of the characteristic is used as the battery percentage; a
                    // null or empty result leaves battery unchanged.
                    if (batData != null && batData.Length > 0)
                        battery = batData[0];
                }

                m_firstTemperature = false;
            }

            m_tempCelsius = (float)NumUtils.RoundDouble(tempCelsius, 1);
            m_sampleSourceType = source;
            // In connectable mode this stores the device's constant id, so Complete reports that
            // id as the probe.
            m_activeProbe = deviceAddress;

            if (battery > 0)
                m_activeProbeBattery = battery;

            // Enabling Accept goes through the main thread because this method can run from BLE
            // callbacks.
            Device.BeginInvokeOnMainThread(() => { AcceptTemperatureButton.IsEnabled = true; });
            ShowTemperatureInfo();
            ShowProbeInfo();
        }

        private void BleScanCompleteHandler(object sender, EventArgs e)
        {
            if (m_canScan)
            {                
                // Each completed scan advances the status counter and the quiet-cycle counter
                // before the next scan starts.
                m_cycle++;
                m_cyclesWithNoDiscoveredProbes++;

                UpdateProbeActivitySpinner();

                m_ble?.BeginScanningForDevices();
            }
        }

        private void BleScanFailed(object sender, GenericEventArgs<string> e)
        {
            ShowStatus(e.EventData);
        }

        private bool IsSmartProbeConnected()
        {
            // Only FT smart probes and TA probes count as connected here; any other device class
            // returns false.
            return m_ble?.GetConnectedDeviceClass() == EBleDevClass.FtSmartProbe ||
                   m_ble?.GetConnectedDeviceClass() == EBleDevClass.TAProbe;                   
        }

        private void ConnectToSmartProbe()
        {
            // The whole connect sequence runs on the main thread because it pushes a page.
            Device.BeginInvokeOnMainThread(() =>
            {
                //when asked from Probe button - we must reconnect
                m_ble?.Disconnect();

                // Completed is attached before Run starts the connector, so no result can be
                // raised before the handler exists.
                var connPage = new SmartProbeConnectorPage(m_ble);                
                Navigation.PushAsync(connPage);
                connPage.Completed += (o, args) => 
                {
                    if (args.Success)
                    {
                        // After a successful connect, a TA probe gets a keep-alive and then a
                        // notification subscription; if the subscription fails, the link is
                        // dropped.
                        KeepProbeAlive();

                        if (SubscribeToSmartProbe(true))
                            ShowStatus("Connected and reading");
                        else
                        {
                            ShowStatus("Failed to subscribe");
                            m_ble?.Disconnect();
                        }
                    }
                    else
                        ShowStatus("Failed to connect");
                };

                connPage.Run();
            });
        }

        private void KeepProbeAlive()
        {
            if (m_ble.GetConnectedDeviceClass() == EBleDevClass.TAProbe)
                m_ble.TAProbe.KeepAlive();
        }

        /// <summary>
        /// Only a connected TA probe is signalled. A new state is always sent, and a repeat of the
        /// same state only after 3 seconds: OK at 0 s sends, OK again at 2 s is skipped, and OK at
        /// 4 s or TooHot at 2 s is sent.
        /// </summary>
        private void SignalTempStateOnProbe(bool active, TemperatureUtils.EThermalState state)
        {
            if (m_ble.GetConnectedDeviceClass() == EBleDevClass.TAProbe)
            {
                TimeSpan ts = DateTime.Now - m_lastSignaledTimestamp;

                if (m_lastSignaledState != state || ts.TotalSeconds > 3)
                {
                    m_ble.TAProbe.SignalState(active, state);
                    // Half a second after each signal a background task sends inactive and NA, so
                    // each accepted signal produces a short indication on the probe.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(500);
                        m_ble.TAProbe.SignalState(false, TemperatureUtils.EThermalState.NA);
                    });

                    m_lastSignaledState = state;
                    m_lastSignaledTimestamp = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Subscribes notifications for the connected class and returns false when nothing is
        /// connected, with verbose adding a status line.
        /// </summary>
        private bool SubscribeToSmartProbe(bool verbose = true)
        {
            bool res = false;

            if (IsSmartProbeConnected())
            {
                switch (m_ble.GetConnectedDeviceClass())
                {
                    case EBleDevClass.FtSmartProbe:
                        res = m_ble.FtSmartProbe.Subscribe();
                        break;
                    case EBleDevClass.TAProbe:
                        res = m_ble.TAProbe.Subscribe();
                        break;
                }

                if (verbose)
                    ShowStatus(string.Format("Probe response subscription: {0}", res));
            }
            else if (verbose)
                ShowStatus("Probe not connected");

            return res;
        }

        private void TranslateUi()
        {
            Title = Xlt.M("PROBE_TITLE", "Temperature");
            AcceptTemperatureButton.Text = Xlt.M("WORD_ACCEPT", "Accept");
            StatusLabel.Text = Xlt.M("WORD_READY", "Ready");
            EmptyMesurementButton.Text = Xlt.M("PROBE_EMPTY", "Empty");
            ProbeButton.Text = Xlt.M("PROBE_SELPROBE", "Probe");

            UIUtils.Buttonize(EmptyMesurementButton);
            UIUtils.Buttonize(ProbeButton);
            UIUtils.Buttonize(AcceptTemperatureButton);
        }

        private void ResizeUi()
        {
            ProductNameLabel.FontSize = Uis.NormalFontSize;
            ExpectedTempLabel.FontSize = Uis.NormalFontSize;
            TemperatureLabel.FontSize = (int)(72 * Uis.Scale);
            TemperatureStateLabel.FontSize = Uis.NormalFontSize;
            ProbeInfoLabel.FontSize = Uis.NormalFontSize;
            StatusLabel.FontSize = Uis.MicroFontSize;

            ProductImage.WidthRequest = 48 * Uis.Scale;
            ProductImage.HeightRequest = 48 * Uis.Scale;

            ManualInputImage.WidthRequest = 32 * Uis.Scale;
            ManualInputImage.HeightRequest = 32 * Uis.Scale;

            EmptyMesurementButton.FontSize = Uis.NormalFontSize;
            AcceptTemperatureButton.FontSize = Uis.NormalFontSize;
            ProbeButton.FontSize = Uis.NormalFontSize;

            // The sample text "Ag" has both an ascender and a descender, giving one shared height
            // for all three buttons.
            var h = Uis.GetButtonHeight("Ag", ProbeButton.FontSize);
            EmptyMesurementButton.HeightRequest = h;
            AcceptTemperatureButton.HeightRequest = h;
            ProbeButton.HeightRequest = h;
            ResizeProbeButton();

            ForceLayout();
        }

        private void ResizeProbeButton()
        {
            // The "__" suffix adds padding to the measured text width; this runs again whenever
            // the label text changes.
            ProbeButton.WidthRequest = Uis.GetButtonWidth(ProbeButton.Text + "__", ProbeButton.FontSize);
        }

        private void ShowSettings()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ToggleUnitOption.Text = TemperatureUtils.GetUnitsLabel(m_parameters.ViewCelsius);

                ExpectedTempLabel.Text = BuildTempRangeLabel();
            });
        }

        /// <summary>
        /// Redraws on the main thread: a valid reading is coloured by its pass state against the
        /// parameter range and sent to the probe, and an invalid one shows "--" with the units
        /// label.
        /// </summary>
        private void ShowTemperatureInfo()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (TemperatureUtils.IsTempValid(m_tempCelsius))
                {
                    float? minTemp, maxTemp;
                    m_parameters.CalcMinMaxTempCelsius(m_parameters.ViewCelsius, out minTemp, out maxTemp);
                    TemperatureUtils.EThermalState state = TemperatureUtils.CheckTemperaturePass(m_tempCelsius, minTemp, maxTemp);

                    Color col;
                    string txt;

                    switch (state)
                    {
                        case TemperatureUtils.EThermalState.OK:
                            col = m_parameters.ColorTempOk;
                            txt = Xlt.M("PROBE_TEMP_PASS", "Pass");
                            break;
                        case TemperatureUtils.EThermalState.TooHot:
                            col = m_parameters.ColorTempTooHot;
                            txt = Xlt.M("PROBE_TEMP_HOT", "Too hot!");
                            break;
                        case TemperatureUtils.EThermalState.TooCold:
                            col = m_parameters.ColorTempTooCold;
                            txt = Xlt.M("PROBE_TEMP_COLD", "Too cold!");
                            break;
                        default:
                            col = m_parameters.ColorTempUnknown;
                            txt = string.Empty;
                            break;
                    }

                    TemperatureLabel.Text = CommonXltTexts.GetTemperatureLabel(m_tempCelsius, m_parameters.ViewCelsius);
                    TemperatureLabel.TextColor = col;
                    TemperatureStateLabel.Text = txt;
                    TemperatureStateLabel.TextColor = col;

                    // Each redraw of a valid reading also signals the probe, so the throttle in
                    // SignalTempStateOnProbe limits how often readings reach it.
                    SignalTempStateOnProbe(true, state);
                }
                else
                {
                    TemperatureLabel.Text = string.Format("-- {0}", TemperatureUtils.GetUnitsLabel(m_parameters.ViewCelsius));
                    TemperatureStateLabel.Text = string.Empty;
                }
            });
        }

        private void ShowProductInfo()
        {
            // Image bytes take precedence over an image source string; the stream factory builds a
            // new MemoryStream each time the image loads.
            if (m_parameters.ProductImageBytes != null)
            {
                ProductImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(m_parameters.ProductImageBytes));
                ProductImage.IsVisible = true;
            }
            else if (!string.IsNullOrWhiteSpace(m_parameters.ProductImageSource))
            {
                ProductImage.Source = m_parameters.ProductImageSource;
                ProductImage.IsVisible = true;
            }
            else
            {
                ProductImage.IsVisible = false;
                // Hiding the image asks for a new measure so the layout closes the gap.
                InvalidateMeasure();
            }

            ProductNameLabel.Text = m_parameters.ProductName;
        }

        private void ShowProbeInfo()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (m_isConnectableProbe)
                {
                    // Battery values above 100 are shown as 100: a raw 120 shows as "Battery:
                    // 100%". With no known battery the label keeps its previous text.
                    if (m_parameters.ShowBattery && m_activeProbeBattery > 0)
                        ProbeInfoLabel.Text = string.Format(" {0}: {1}%", Xlt.M("WORD_BATTERY", "Battery"), (m_activeProbeBattery > 100 ? 100 : m_activeProbeBattery));
                }
                else
                {
                    if (m_activeProbe == 0)
                    {
                        if (m_parameters.DemoMode)
                            ProbeInfoLabel.Text = Xlt.M("PROBE_DEMO_TAP", "Demo, tap temperature");
                        else
                            ProbeInfoLabel.Text = "--";
                    }
                    else
                    {
                        // Scan mode shows the active probe's address as hex, followed by the
                        // battery in brackets when enabled and known.
                        ProbeInfoLabel.Text = AddressUtils.LongToHex(m_activeProbe, AddressUtils.HexAddressSyntax.Smart);

                        if (m_parameters.ShowBattery && m_activeProbeBattery > 0)
                            ProbeInfoLabel.Text += " (" + Xlt.M("WORD_BATTERY", "battery") + ": " + (m_activeProbeBattery > 100 ? 100 : m_activeProbeBattery) + "%)";
                    }
                }
            });
        }

        private string BuildTempRangeLabel()
        {
            float? minTemp, maxTemp;
            m_parameters.CalcMinMaxTempCelsius(m_parameters.ViewCelsius, out minTemp, out maxTemp);

            return
                Xlt.M("PROBE_EXPECTED", "Expected:") + " " + TemperatureUtils.GetTemperatureRangeLabel(minTemp, maxTemp, m_parameters.ViewCelsius, Xlt.M("PROBE_TEMP_RANGE", "to"), Xlt.M("PROBE_TEMP_ANY", "any temperature"));
        }

        private void UpdateProbeButtonLabel()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // In connectable mode the button always reconnects. In scan mode it shows the
                // count of discovered probes, as "Probe (3)", and is enabled once any probe is
                // found.
                if (m_isConnectableProbe)
                    ProbeButton.Text = "Reconnect";
                else if (m_discoveredProbes.Count > 0)
                {
                    ProbeButton.Text = string.Format(Xlt.M("PROBE_WITH_COUNT", "Probe ({0})"), m_discoveredProbes.Count);
                    ProbeButton.IsEnabled = true;
                }
                else
                    ProbeButton.Text = Xlt.M("PROBE_SELPROBE", "Probe");

                UIUtils.Buttonize(ProbeButton);
                ResizeProbeButton();
            });
        }

        /// <summary>
        /// Spinner visibility follows the quiet-cycle counter. In connectable mode the Probe button
        /// is enabled only once the probe has been quiet more than MaxNoTempCycles cycles.
        /// </summary>
        private void UpdateProbeActivitySpinner()
        {
            Device.BeginInvokeOnMainThread(() =>
                                           {
                                               if (m_cyclesWithNoDiscoveredProbes > MaxNoTempCycles)
                                               {
                                                   ActivityIndicator.Color = GetSpinnerColor(m_cyclesWithNoDiscoveredProbes - MaxNoTempCycles);
                                                   ActivityIndicator.IsRunning = true;
                                                   ActivityIndicator.IsVisible = true;
                                               }
                                               else
                                               {
                                                   ActivityIndicator.IsRunning = false;
                                                   ActivityIndicator.IsVisible = false;
                                               }
                                           });

            if (m_isConnectableProbe)
                ProbeButton.IsEnabled = m_cyclesWithNoDiscoveredProbes > MaxNoTempCycles;
        }

        /// <summary>
        /// Returns black whatever the count.
        /// </summary>
        private Color GetSpinnerColor(int noProbeCycles)
        {
            return Color.Black;
        }

        /// <summary>
        /// The prompt shows the expected range with the product name. A parsed value is taken in
        /// the displayed unit, converted to Celsius when Fahrenheit is shown, and then accepted at
        /// once.
        /// </summary>
        private async void ManualTemperatureClicked()
        {
            string prodName = m_parameters.ProductName;
            string result = await UIUtils.InputText(BuildTempRangeLabel(), prodName, string.Empty,
                                                    UIUtils.EInputKbdType.Phone);

            if (!string.IsNullOrWhiteSpace(result))
            {
                // Unparsable text falls back to -999, which then takes the invalid-number branch
                // only if IsTempValid rejects it.
                float value = StrUtils.CvtStrToFloat(result, -999);

                if (TemperatureUtils.IsTempValid(value))
                {
                    if (!m_parameters.ViewCelsius)
                        value = TemperatureUtils.ToCelsius(value);

                    m_tempCelsius = (float)NumUtils.RoundFloat(value, 2);
                    m_sampleSourceType = SPSampleTemperature.ESampleSourceType.Manual;
                    // Clearing the probe marks the value as not from any device; in scan mode the
                    // probe line then shows "--" or the demo hint.
                    m_activeProbe = 0;

                    ShowTemperatureInfo();
                    ShowProbeInfo();

                    AcceptButtonClicked(null, null);
                }
                else    //handle bad number
                    UIUtils.ShowError(String.Format(Xlt.M("ERR_TEMP_BAD_NUMBER", "Invalid number: [{0}]"), result));
            }
        }

        private void ToggleTempUnitsOptionClicked(object sender, EventArgs e)
        {
            // The flag is changed on the parameter object, so the chosen unit is also reported in
            // Complete.
            m_parameters.ViewCelsius = !m_parameters.ViewCelsius;
            ShowSettings();
            ShowTemperatureInfo();
        }

        /// <summary>
        /// Ends the page. Handlers are removed and m_canScan is cleared first, so a late scan
        /// completion cannot start another scan. The result is raised on the main thread right
        /// after the pop is started.
        /// </summary>
        private void TriggerFinishedEvent()
        {
            RemoveBleHandlers();

            m_canScan = false;

            if (!m_isConnectableProbe)
                m_ble?.StopScanningForDevices();

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync();
                Complete(this, new TempProbeResultEventArgs(m_accepted, m_tempCelsius, m_sampleSourceType, m_activeProbe, m_activeProbeBattery, m_parameters.ViewCelsius));
            });
        }

        private void SelectNextProbeClicked(object sender, EventArgs e)
        {
            if (m_isConnectableProbe)
                ConnectToSmartProbe();
            else
                SelectNextProbe();
        }

        /// <summary>
        /// Advances to the probe after the active one and wraps. With [A, B, C] and B active, C is
        /// chosen; with C active, the index passes the end and wraps to A. If the active probe is
        /// not in a list of several, the search falls back to index 0, so B is chosen. With a
        /// single probe that probe is re-activated, which clears its reading.
        /// </summary>
        private void SelectNextProbe()
        {
            int index = -1;

            if (m_discoveredProbes.Count > 1)
            {
                index = 0;
                for (int n = 0; n < m_discoveredProbes.Count; n++)
                    if (m_discoveredProbes[n] == m_activeProbe)
                    {
                        index = n;
                        break;
                    }
            }
            else if (m_discoveredProbes.Count == 1)
                index = 0;

            if (index >= 0)
            {
                index++;
                if (index >= m_discoveredProbes.Count)
                    index = 0;

                ActivateProbe(m_discoveredProbes[index]);
            }
        }

        /// <summary>
        /// Switching probes drops the previous reading and battery, and the next reading triggers
        /// the first-reading battery read again.
        /// </summary>
        private void ActivateProbe(long address)
        {
            m_activeProbe = address;
            m_activeProbeBattery = 0;
            m_tempCelsius = -999;
            m_sampleSourceType = SPSampleTemperature.ESampleSourceType.ProbeBLE;
            m_firstTemperature = true;

            ShowTemperatureInfo();
            ShowProbeInfo();
        }

        private void AcceptButtonClicked(object sender, EventArgs e)
        {
            m_accepted = TempProbeResultEventArgs.EProbeResult.Accepted;
            TriggerFinishedEvent();
        }

        private void OnEmptyButtonClicked(object sender, EventArgs e)
        {
            m_accepted = TempProbeResultEventArgs.EProbeResult.Empty;
            TriggerFinishedEvent();
        }

        /// <summary>
        /// In demo mode picks a value inside the expected range widened by 20% on each side. For a
        /// 2 to 8 range, d is 6 and the value lies between 0.8 and 9.2. A single bound gives min
        /// equal to max, so d is 0 and the value is always that bound. With no bounds the -20 to 70
        /// defaults widen to -38 to 88.
        /// </summary>
        private void GenerateRandomTemperature()
        {
            if (!m_parameters.DemoMode)
                return;

            float? minTemp, maxTemp;
            m_parameters.CalcMinMaxTempCelsius(m_parameters.ViewCelsius, out minTemp, out maxTemp);

            Random rand = new Random();
            double min = -20;

            if (TemperatureUtils.IsTempValid(minTemp))
                min = minTemp.GetValueOrDefault();
            else if (TemperatureUtils.IsTempValid(maxTemp))
                min = maxTemp ?? -10;

            double max = 70;

            if (TemperatureUtils.IsTempValid(maxTemp))
                max = maxTemp.GetValueOrDefault();
            else if (TemperatureUtils.IsTempValid(minTemp))
                max = minTemp ?? 10;

            double d = max - min;
            min -= d*0.2;
            max += d*0.2;

            double x = rand.NextDouble();
            x *= max - min;
            x += min;

            // Unlike ApplyTemperature, this leaves the source type and active probe unchanged, so
            // Complete reports them as they were.
            m_tempCelsius = (float)NumUtils.RoundDouble(x, 1);

            ShowTemperatureInfo();
            ShowProbeInfo();
            AcceptTemperatureButton.IsEnabled = true;
        }

        private void ShowStatus(string text)
        {
            // Each message gets the scan counter as a prefix: after three scans, "Connected" shows
            // as "[3] Connected".
            Device.BeginInvokeOnMainThread(() => { StatusLabel.Text = string.Format("[{0}] {1}", m_cycle, text); });
        }
    }
}
