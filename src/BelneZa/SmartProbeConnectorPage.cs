/*
 * Scans over Bluetooth LE for a probe, connects to the first discovered device whose probable
 * class is a smart probe or TA probe, and reports the outcome through the Completed event. Run
 * drops any current connection and starts the first scan. Each ScanComplete then checks the
 * discovered devices and either connects or starts another scan, so the loop continues until a
 * connection result, a scan failure or Cancel. BLE handlers are attached only while the page is
 * shown, and a closing flag makes the page pop and raise Completed once per Run. A timestamped
 * log, hidden at first, is toggled by tapping the activity indicator.
 */
using EldeLio;
using EldeLio.Events;
using System;
using Xamarin.Forms;

namespace BelneZa
{
    public class SmartProbeConnectorPage : ContentPage
    {
        /// <summary>
        /// Starts with an empty delegate so invoking it never meets null; it receives the success
        /// flag and device, which are false and null after Cancel.
        /// </summary>
        public event EventHandler<HbConnectorEventArgs> Completed = (sender, args) => { };

        /// <summary>
        /// Shared BLE central that drives scanning and connecting; the page listens to its events
        /// only between OnAppearing and OnDisappearing.
        /// </summary>
        private readonly IBTCentralInterface m_ble;

        private ActivityIndicator m_activityIndicator;
        private Label m_logLabel;
        private Label m_sensorAddressLabel;
        private Label m_pleaseWaitLabel;
        private Button m_cancelButton;
        private ScrollView m_logScrollView;

        /// <summary>
        /// Counts scan attempts for the "Attempt n" prompt; Run does not reset it, so a second Run
        /// continues the numbering.
        /// </summary>
        private int m_cycle;
        /// <summary>
        /// Set by the first ClosePage so that later close requests are ignored; Run clears it
        /// again.
        /// </summary>
        private bool m_closing;

        public SmartProbeConnectorPage(IBTCentralInterface ble)
        {
            m_ble = ble;

            // Chosen from whatever device is connected before Run disconnects it, and evaluated
            // once at construction.
            Title = (m_ble.GetConnectedDeviceClass() == EBleDevClass.FtSmartProbe) ?
                        "Smart Probe connector" :
                        "TA Probe connector";

            BuildUi();

            // Cancel closes the page as a failure with no device.
            m_cancelButton.Clicked += (sender, args) => ClosePage(false, null);

            var tgr = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            tgr.Tapped += (s, e) => ToggleLogVisibility();

            // The indicator is visible only while a scan is running, so the log can be toggled
            // only during a scan.
            m_activityIndicator.GestureRecognizers.Add(tgr);
        }

        private void ToggleLogVisibility()
        {
            m_logScrollView.IsVisible = !m_logScrollView.IsVisible;
        }

        public void Run()
        {
            m_closing = false;
            if (m_ble != null)
            {
                // Disconnects so the search starts with no device connected.
                m_ble.Disconnect();
                m_sensorAddressLabel.Text = "Looking for probe";
                BeginDiscovery();
            }
            else
                AddLogLine("Error - cannot use Bluetooth");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            WireupExternalHandlers();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // stop scanning
            m_ble?.StopScanningForDevices();

            // After detaching, a scan that completes once the page is gone no longer starts
            // another discovery cycle.
            RemoveExternalHandlers();
        }

        private void ClosePage(bool success, BNDevice sensor)
        {
            // Checking and setting m_closing on the main thread serializes the close requests, so
            // the first one wins; for example, if Cancel is tapped and a connection event arrives
            // afterwards, Completed fires once with success false.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (m_closing)
                    return;
                m_closing = true;
                Navigation.PopAsync();
                // PopAsync is started but not awaited before subscribers are told the result.
                Completed?.Invoke(this, new HbConnectorEventArgs(success, sensor));
            });
        }

        protected void WireupExternalHandlers()
        {
            // Removing the handlers first keeps each one attached only once when OnAppearing runs
            // again, such as on return from another page.
            RemoveExternalHandlers();
            m_ble.DeviceConnected += HandleDeviceConnected;
            m_ble.ScanComplete += HandleScanTimeoutElapsed;
            m_ble.ScanFailed += HandleScanFailed;
            m_ble.Feedback += HandleFeedback;
        }

        protected void RemoveExternalHandlers()
        {
            m_ble.DeviceConnected -= HandleDeviceConnected;
            m_ble.ScanComplete -= HandleScanTimeoutElapsed;
            m_ble.ScanFailed -= HandleScanFailed;
            m_ble.Feedback -= HandleFeedback;
        }

        private void BeginDiscovery()
        {
            m_cycle++;
            m_activityIndicator.IsVisible = true;
            m_activityIndicator.IsRunning = true;
            SetWaitPrompt($"Attempt {m_cycle}");
            // The 2000 ms discovery timeout is set again before every attempt.
            m_ble.DiscoveryTimeoutMSecs = 2000;
            m_ble.BeginScanningForDevices();
        }

        private void HandleScanFailed(object sender, GenericEventArgs<string> genericEventArgs)
        {
            m_activityIndicator.IsVisible = false;
            m_activityIndicator.IsRunning = false;

            // Does not start another discovery, so the loop stops here and only Cancel closes the
            // page.
            AddLogLine("Scan failed, cannot continue");
        }

        private void HandleScanTimeoutElapsed(object sender, EventArgs e)
        {
            m_activityIndicator.IsVisible = false;
            m_activityIndicator.IsRunning = false;

            CheckDiscoveredDevices();
        }

        private void CheckDiscoveredDevices()
        {
            var found = false;
            // Takes the first matching device in list order. With [other, TAProbe, FtSmartProbe],
            // it connects to the TAProbe at index 1. If nothing matches, the next cycle starts at
            // once.
            for (var i = 0; i < m_ble.DiscoveredDevices.Count; i++)
            {
                var device = m_ble.DiscoveredDevices[i];
                if (   (device.ProbableDeviceClass == EBleDevClass.FtSmartProbe)
                    || ((device.ProbableDeviceClass == EBleDevClass.TAProbe) )
                    )
                {
                    found = true;
                    SetWaitPrompt("Connecting...");
                    // No new scan starts after this call; the outcome arrives through
                    // DeviceConnected.
                    m_ble.ConnectToDevice(device, false);
                    break;
                }
            }

            if (!found)
                BeginDiscovery();
        }

        private void HandleDeviceConnected(object sender, DeviceConnectedEventArgs e)
        {
            // A failed connection also closes the page, with Success false.
            Device.BeginInvokeOnMainThread(() => { ClosePage(e.Success, e.ConnectedDevice); });
        }

        private void HandleFeedback(object sender, FeedbackEventArgs e)
        {
            AddLogLine(e.Message);
        }

        //----------------------------------------------------------
        #region UI stuff
        private void BuildUi()
        {
            // Places the prompts, indicator, Cancel button and a filler label in a top stack above
            // a fixed-height log area scaled by Uis.Scale.
            NavigationPage.SetHasNavigationBar(this, true);

            var topStack = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions =
                    LayoutOptions.FillAndExpand,
                HorizontalOptions =
                    LayoutOptions.FillAndExpand
            };

            m_sensorAddressLabel = new Label
            {
                Text = "{Sensor ID}",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Uis.BigFontSize
            };
            
            m_pleaseWaitLabel = new Label
            {
                Text = "Please wait...",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Uis.BiggerFontSize
            };

            m_activityIndicator = new ActivityIndicator()
            {
                HeightRequest = 48,
                WidthRequest = 48,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.Navy,
                // initially, we hide the indicator.
                IsVisible = false
            };

            m_cancelButton = new Button
            {
                Text = "Cancel",
                FontSize = Uis.BiggerFontSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 200
            };

            topStack.Children.Add(m_sensorAddressLabel);
            topStack.Children.Add(m_pleaseWaitLabel);
            topStack.Children.Add(m_activityIndicator);
            topStack.Children.Add(m_cancelButton);
            topStack.Children.Add(new Label {HorizontalOptions = LayoutOptions.FillAndExpand});

            m_logScrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 120 * Uis.Scale
            };
            
            m_logLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = Uis.SmallFontSize * 0.9,
                BackgroundColor = Color.FromHex("ffffcc")
            };
            m_logScrollView.Content = m_logLabel;

            m_logScrollView.IsVisible = false;

            // Adds 20 units on iOS, making the top padding 44 instead of 24.
            var topOffset = 24;
            if (Device.RuntimePlatform == Device.iOS)
                topOffset += 20;

            var mainStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, topOffset, 0, 0)
            };
            
            mainStack.Children.Add(topStack);
            mainStack.Children.Add(m_logScrollView);

            Content = mainStack;
        }

        private void SetWaitPrompt(string text)
        {
            // The prompt label and the log both get the text, so every attempt is also recorded in
            // the log.
            Device.BeginInvokeOnMainThread(() => { m_pleaseWaitLabel.Text = text; });

            AddLogLine(text);
        }

        private void AddLogLine(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // A null text clears the log instead of adding a line.
                if (text != null)
                {
                    var now = DateTime.Now;
                    var ts = now.ToString("HH:mm:ss.fff");

                    // The new timestamped entry, such as "14:03:07.250 Attempt 3", is put first so
                    // the newest line sits at the top. The combined text then goes through
                    // StrUtils.Left with a limit of 1000.
                    var newText = ts + " " + text + "\n" + m_logLabel.Text;
                    m_logLabel.Text = EldeLio.Utils.StrUtils.Left(newText, 1000);
                }
                else
                    ClearLog();
            });
        }

        private void AddLogLine<T>(string prefix, T value)
        {
            // Formats the entry as "prefix: value" and passes it to the string overload.
            AddLogLine(prefix + ": " + value);
        }

        private void ClearLog()
        {
            // Posts to the main thread again even when it is called from inside AddLogLine's
            // main-thread lambda.
            Device.BeginInvokeOnMainThread(() =>
            {
                m_logLabel.Text = "";
            });
        }

        #endregion

        /// <summary>
        /// Carries the result to Completed subscribers: after Cancel, Success is false and Sensor
        /// is null; otherwise both come from the DeviceConnected event.
        /// </summary>
        public class HbConnectorEventArgs : EventArgs
        {
            public bool Success;
            public BNDevice Sensor;

            public HbConnectorEventArgs(bool success, BNDevice sensor)
            {
                Success = success;
                Sensor = sensor;
            }
        }
    }
}
