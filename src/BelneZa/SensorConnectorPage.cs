/*
 * Connects to one Bluetooth sensor chosen by address and reports the outcome to whoever shows the
 * page. Run disconnects any current link and starts a scan. Each ScanComplete event checks the
 * discovered devices for the target address and then either connects or starts another scan, so
 * the page keeps scanning until the sensor turns up. A DeviceConnected result or the Cancel button
 * goes through ClosePage, which pops the page and raises Completed, at most once per Run.
 * Bluetooth handlers are attached only while the page is on screen, and log lines are posted to
 * the main thread.
 */
using System;
using EldeLio;
using Xamarin.Forms;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.Utils;
using static EldeLio.Utils.AddressUtils;

namespace BelneZa
{
    public class SensorConnectorPage : ContentPage
    {
        /// <summary>
        /// Bluetooth central given by the caller. It may be null; then Run only logs an error and
        /// no handlers are ever attached.
        /// </summary>
        private readonly IBTCentralInterface m_ble;
        /// <summary>
        /// Target address set by Run and compared with each discovered device's Address.
        /// </summary>
        private long m_deviceAddress;
        private ActivityIndicator m_activityIndicator;
        private Label m_logLabel;
        private Label m_sensorAddressLabel;
        private Label m_pleaseWaitLabel;
        private Button m_cancelButton;

        /// <summary>
        /// Starts with an empty handler, so raising the event works even with no subscriber.
        /// </summary>
        public event EventHandler<HbConnectorEventArgs> Completed = (a, b) => { };

        public SensorConnectorPage(IBTCentralInterface ble)
        {
            m_ble = ble;
            Title = "Device connector";

            BuildUi();

            UIUtils.Buttonize(m_cancelButton, 2, 2);
            m_cancelButton.Clicked += (sender, args) => { ClosePage(false, null); };
        }

        /// <summary>
        /// Clears the closing guard so the same page can be run again. It drops any existing
        /// connection before scanning, so a device that is already connected has to be discovered
        /// again.
        /// </summary>
        public void Run(long deviceAddress)
        {
            m_closing = false;
            m_deviceAddress = deviceAddress;
            if (m_ble != null)
            {
                m_ble.Disconnect();
                m_sensorAddressLabel.Text = LongToHex(m_deviceAddress, HexAddressSyntax.Smart);
                BeginDiscovery();
            }
            else
            {
                AddLogLine("Error - cannot use Bluetooth");
            }
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            WireupExternalHandlers();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the scan before the handlers are removed. Because a retry only starts from the
            // ScanComplete handler, leaving the page ends the discovery loop.
            m_ble?.StopScanningForDevices();
            RemoveExternalHandlers();
        }

        /// <summary>
        /// Runs on the main thread. m_closing lets only the first of Cancel or a connection result
        /// pop the page and raise Completed. PopAsync is started but not awaited before Completed
        /// fires.
        /// </summary>
        private void ClosePage(bool success, BNDevice sensor)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (m_closing)
                    return;
                m_closing = true;
                Navigation.PopAsync();
                Completed?.Invoke(this, new HbConnectorEventArgs(success, sensor));
            });
        }

        protected void WireupExternalHandlers()
        {
            if (m_ble == null) return;
            // Removes first so that appearing again does not attach each handler twice. Removing a
            // handler that was never attached has no effect on a C# event.
            RemoveExternalHandlers();
            m_ble.DeviceConnected += HandleDeviceConnected;
            m_ble.ScanComplete += HandleScanTimeoutElapsed;
            m_ble.ScanFailed += HandleScanFailed;
            m_ble.Feedback += HandleFeedback;
        }

        protected void RemoveExternalHandlers()
        {
            if (m_ble == null) return;
            m_ble.DeviceConnected -= HandleDeviceConnected;
            m_ble.ScanComplete -= HandleScanTimeoutElapsed;
            m_ble.ScanFailed -= HandleScanFailed;
            m_ble.Feedback -= HandleFeedback;
        }

        /// <summary>
        /// m_cycle is never reset, so the cycle number in the prompt keeps counting across Runs.
        /// The first scan shows cycle 1.
        /// </summary>
        private void BeginDiscovery()
        {
            m_cycle++;
            m_activityIndicator.IsVisible = true;
            m_activityIndicator.IsRunning = true;
            SetWaitPrompt($"Waiting for the sensor (cycle {m_cycle})...");
            m_ble.BeginScanningForDevices();
        }


        /// <summary>
        /// No retry here. The spinner stops and the page waits for Cancel.
        /// </summary>
        private void HandleScanFailed(object sender, GenericEventArgs<string> genericEventArgs)
        {
            m_activityIndicator.IsVisible = false;
            m_activityIndicator.IsRunning = false;
            AddLogLine("Scan failed, cannot continue");
        }

        private void HandleScanTimeoutElapsed(object sender, EventArgs e)
        {
            m_activityIndicator.IsVisible = false;
            m_activityIndicator.IsRunning = false;

            CheckDiscoveredDevices();

        }

        /// <summary>
        /// Checks every discovered entry and calls ConnectToDevice for each one whose Address
        /// matches. The second argument is true only when the device's probable class is TAProbe.
        /// If nothing matches, a new scan starts, and its ScanComplete brings the code back here.
        /// </summary>
        private void CheckDiscoveredDevices()
        {
            var found = false;
            for (var idx = 0; idx < m_ble.DiscoveredDevices.Count; idx++)
            {
                var dev = m_ble.DiscoveredDevices[idx];
                if (dev.Address == m_deviceAddress)
                {
                    found = true;
                    SetWaitPrompt("Connecting...");
                    m_ble.ConnectToDevice(dev, dev.ProbableDeviceClass == EBleDevClass.TAProbe);
                }
            }

            if (!found)
            {
                BeginDiscovery();
            }
        }

        private void HandleDeviceConnected(object sender, DeviceConnectedEventArgs e)
        {
            // Passes the result through unchanged, so a failed connection (Success false) still
            // closes the page and reports the failure.
            Device.BeginInvokeOnMainThread(() => { ClosePage(e.Success, e.ConnectedDevice); });
        }

        private void HandleFeedback(object sender, FeedbackEventArgs e)
        {
            AddLogLine(e.Message);
        }

        /// <summary>
        /// Stacks the sensor address, the wait prompt, the spinner and Cancel above a scrolling log
        /// pinned at the bottom.
        /// </summary>
        private void BuildUi()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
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

            m_activityIndicator = new ActivityIndicator
            {
                HeightRequest = 48,
                WidthRequest = 48,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.Navy,
                IsVisible = false
            };

            m_cancelButton = new Button
            {
                Text = "Cancel",
                FontSize = Uis.BiggerFontSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 200,
            };

            mainLayout.Children.Add(m_sensorAddressLabel);
            mainLayout.Children.Add(m_pleaseWaitLabel);
            mainLayout.Children.Add(m_activityIndicator);
            mainLayout.Children.Add(m_cancelButton);
            // Empty filler label after the Cancel button.
            mainLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            // Log area height is 120 multiplied by Uis.Scale.
            var scroller = new ScrollView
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
                FontSize = Uis.SmallFontSize * .9,
                BackgroundColor = Color.FromHex("ffffcc")
            };

            scroller.Content = m_logLabel;

            // Gives 24 units of top padding, or 44 on iOS.
            var topMargin = 24;
            if (Device.RuntimePlatform == Device.iOS)
            {
                topMargin += 20;
            }

            var stackPage = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, topMargin, 0, 0)

            };

            stackPage.Children.Add(mainLayout);
            stackPage.Children.Add(scroller);


            Content = stackPage;
        }

        /// <summary>
        /// Shows the text as the current prompt and also writes it to the log.
        /// </summary>
        private void SetWaitPrompt(string text)
        {
            Device.BeginInvokeOnMainThread(() => { m_pleaseWaitLabel.Text = text; });
            AddLogLine(text);
        }

        /// <summary>
        /// Puts each line first, so the newest entry is on top, for example "09:15:02.347
        /// Connecting...". The combined text is cut with StrUtils.Left at 1000. A null text clears
        /// the log instead.
        /// </summary>
        private void AddLogLine(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (text != null)
                {
                    var timestamp = DateTime.Now.ToString("HH:mm:ss.fff");
                    m_logLabel.Text = StrUtils.Left($"{timestamp} {text}\n{m_logLabel.Text}", 1000);
                }
                else
                {
                    ClearLog();
                }
            });
        }

        /// <summary>
        /// Formats the line as "prefix: value", so ("Cycle", 3) gives "Cycle: 3".
        /// </summary>
        private void AddLogLine<T>(string prefix, T value)
        {
            AddLogLine($"{prefix}: {value}");
        }

        private void ClearLog()
        {
            Device.BeginInvokeOnMainThread(() => { m_logLabel.Text = ""; });
        }

        /// <summary>
        /// Number of scans started by BeginDiscovery over the page's lifetime.
        /// </summary>
        private int m_cycle;
        /// <summary>
        /// Set by the first ClosePage and cleared by Run.
        /// </summary>
        private bool m_closing;

        /// <summary>
        /// Cancel produces Success false with a null Sensor. A connection result carries the
        /// event's Success and ConnectedDevice.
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
