/*
 * Downloads data from the sensor that is already connected over Bluetooth, through an
 * HbDownloadAgent created with the page. The constructor builds the UI, shows the connected
 * sensor's address and attaches the agent's handlers. The caller then calls Download, which locks
 * the UI and starts the agent with the day count and forced flag from AppCache.Settings. Progress
 * events update a percentage label, feedback events go to a timestamped log, and DownloadFinished
 * unlocks the UI, pops the page and raises Completed with the bytes or a failure.
 */
using System;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.Utils;
using Xamarin.Forms;
using static EldeLio.Utils.AddressUtils;

namespace BelneZa
{
    public class SensorDownloadPage : ContentPage
    {
        private readonly IBTCentralInterface m_ble;
        private Button m_cancelButton;
        private Label m_sensorLabel;
        private Label m_progressLabel;
        private Label m_logLabel;
        /// <summary>
        /// Created once in the constructor from m_ble. All download events reach the page through
        /// it.
        /// </summary>
        private readonly HbDownloadAgent m_downloadAgent;

        /// <summary>
        /// Starts with an empty handler, so Invoke is safe even with no subscriber.
        /// </summary>
        public event EventHandler<HbDownloadEventArgs> Completed = (a, b) => { };

        public SensorDownloadPage(IBTCentralInterface ble)
        {
            m_ble = ble;
            Title = "Sensor download";

            BuildUi();

            UIUtils.Buttonize(m_cancelButton, 2, 2);

            // Both m_ble and its ConnectedDevice may be null, in which case a null address is
            // passed to LongToHex.
            var connectedSensor = m_ble?.ConnectedDevice;
            m_sensorLabel.Text = LongToHex(connectedSensor?.Address, HexAddressSyntax.Smart);

            m_cancelButton.Clicked += CancelButtonOnClicked;

            if (m_downloadAgent == null)
            {
                m_downloadAgent = new HbDownloadAgent(m_ble);
            }

            // Attached in the constructor as well, so agent events are handled before the page
            // first appears. OnAppearing attaches them again without duplicates.
            WireupExternalHandlers();

            ShowProgress("Waiting...");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            WireupExternalHandlers();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // After the page leaves, agent events no longer reach it, so a download that ends
            // after Cancel raises no Completed.
            RemoveExternalHandlers();
        }


        private void CancelButtonOnClicked(object sender, EventArgs eventArgs)
        {
            CloseScreen();
        }

        /// <summary>
        /// Only pops the page. Cancel therefore closes without raising Completed.
        /// </summary>
        private void CloseScreen()
        {
            Device.BeginInvokeOnMainThread(() => { Navigation.PopAsync(); });
        }


        /// <summary>
        /// Called from both the constructor and OnAppearing, so it removes the handlers first to
        /// avoid attaching them twice.
        /// </summary>
        protected void WireupExternalHandlers()
        {
            RemoveExternalHandlers();
            m_downloadAgent.Feedback += FeedbackHandler;
            m_downloadAgent.DownloadProgress += DownloadProgressHandler;
            m_downloadAgent.DownloadFinished += DownloadFinishedHandler;
        }

        protected void RemoveExternalHandlers()
        {
            m_downloadAgent.Feedback -= FeedbackHandler;
            m_downloadAgent.DownloadProgress -= DownloadProgressHandler;
            m_downloadAgent.DownloadFinished -= DownloadFinishedHandler;
        }


        private void BuildUi()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);

            var topMargin = 20;
            if (Device.RuntimePlatform == Device.iOS)
            {
                topMargin += 20;
            }

            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4, topMargin, 4, 0)
            };

            m_sensorLabel = new Label
            {
                Text = "{SENSOR}",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Uis.BigFontSize
            };

            m_progressLabel = new Label
            {
                Text = "waiting...",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Uis.NormalFontSize
            };

            m_cancelButton = new Button
            {
                Text = "Cancel",
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Uis.NormalFontSize,
                Margin = new Thickness(0, 8, 0, 8)
            };

            mainLayout.Children.Add(m_sensorLabel);
            mainLayout.Children.Add(m_progressLabel);
            mainLayout.Children.Add(m_cancelButton);

            var scroller = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 200
            };

            m_logLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = Uis.SmallFontSize * .9,
                BackgroundColor = Color.FromHex("ffffcc")
            };

            scroller.Content = m_logLabel;

            var stackPage = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            stackPage.Children.Add(mainLayout);
            stackPage.Children.Add(scroller);


            Content = stackPage;
        }

        private void FeedbackHandler(object sender, FeedbackEventArgs e)
        {
            AddLogLine($"[{e.FType}] {e.Message}");
        }

        private void ShowProgress(string text)
        {
            Device.BeginInvokeOnMainThread(() => { m_progressLabel.Text = text; });
        }

        /// <summary>
        /// Takes a fraction and shows it as a percentage with one decimal, so 0.4567 gives
        /// "Progress: 45.7%".
        /// </summary>
        private void ShowProgress(double progress)
        {
            ShowProgress($"Progress: {progress * 100:0.0}%");
        }

        /// <summary>
        /// Newest line on top, with the timestamp to the second only, for example "14:03:07 [type]
        /// message". The text is cut with StrUtils.Left at 1000. A null text clears the log.
        /// </summary>
        private void AddLogLine(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (text != null)
                {
                    var timestamp = DateTime.Now.ToString("HH:mm:ss");
                    m_logLabel.Text = StrUtils.Left($"{timestamp} {text}\n{m_logLabel.Text}", 1000);

                }
                else
                {
                    ClearLog();
                }
            });
        }

        /// <summary>
        /// Formats the line as "prefix: value".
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
        /// Needs a connected device; without one it only logs and returns, leaving the UI unlocked.
        /// The lock message comes from the settings, for example 7 days with forced set shows
        /// "Downloading 7 days... (forced)". DisconnectWhenDone is set on the agent before the
        /// download starts.
        /// </summary>
        public void Download(bool disconnectWhenDone)
        {
            if (m_ble?.ConnectedDevice == null)
            {
                AddLogLine("Error - no connected device");
                return;
            }

            m_progressLabel.Text = "Started...";
            UIUtils.LockUI(true, $"Downloading {AppCache.Settings.SensorDownloadDays} days...{(AppCache.Settings.SensorDownloadForced ? " (forced)" : "")}");

            m_downloadAgent.DisconnectWhenDone = disconnectWhenDone;
            m_downloadAgent.DownloadDevice(AppCache.Settings.SensorDownloadDays, AppCache.Settings.SensorDownloadForced);

        }

        /// <summary>
        /// The UI lock is released on every finish, whether or not it succeeded. Completed carries
        /// the bytes only when Success is true and Bytes is not null; otherwise it reports failure
        /// with null bytes. TagId is cast to long in both cases.
        /// </summary>
        private void DownloadFinishedHandler(object sender, HbDownloadAgent.DownloadFinishedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ShowProgress("Finished");
                UIUtils.LockUI(false, "");
                CloseScreen();
                if (e.Success && e.Bytes != null)
                    Completed.Invoke(this, new HbDownloadEventArgs(true, (long)e.TagId, e.Bytes));
                else
                    Completed.Invoke(this, new HbDownloadEventArgs(false, (long)e.TagId, null));
            });
        }

        private void DownloadProgressHandler(object sender, HbDownloadAgent.DownloadProgressArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {

                // Clamps the value to 0..1, so the label always reads from 0.0% to 100.0%; for
                // example 1.03 is shown as 100.0%.
                double progress = e.Progress;
                if (progress < 0)
                {
                    progress = 0;
                }

                if (progress > 1)
                {
                    progress = 1;
                }

                ShowProgress(progress);
            });

        }

        /// <summary>
        /// Result handed to Completed subscribers. DeviceId comes from the agent's TagId.
        /// </summary>
        public class HbDownloadEventArgs : EventArgs
        {
            public bool Success;
            public long DeviceId;
            public byte[] Bytes;

            public HbDownloadEventArgs(bool success, long deviceId, byte[] bytes)
            {
                Success = success;
                DeviceId = deviceId;
                Bytes = bytes;
            }
        }

    }
}
