/*
 * Sends a byte buffer of sensor data through an upload agent, shows progress and a timestamped
 * log, and reports the outcome through the Completed event. UploadData stores its arguments in
 * fields that the retry path reuses. The agent's SendFinished callback then finishes, offers a
 * retry, or, when a trip end was requested and a record id came back, starts polling the backend
 * for that record's processing status. The polling loop and the provider callback share
 * m_procStatus and m_responseReceived. Once the record is processed and a trip object was given,
 * the page asks the backend to end and recalculate that trip; every ending path calls CloseScreen
 * before raising Completed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EldeLio.Events;
using EldeLio.Gateways;
using EldeLio.Models.RptObjects;
using EldeLio.Models.SrcObjects;
using EldeLio.Providers;
using EldeLio.Utils;
using Xamarin.Forms;

namespace BelneZa
{
    public class SensorDataUploadPage : ContentPage
    {
        /// <summary>
        /// Result of one upload session; Response is set only on the paths that end right after the
        /// upload, and RecalculatedSmi only on the paths after polling.
        /// </summary>
        public class DataUploadEventArgs : EventArgs
        {
            public bool Success { get; set; }
            public string ErrorMessage { get; set; }
            public GatewayUploadResponse Response { get; set; }

            /// <summary>
            /// Holds the trip returned by the end request on success; failures after polling carry
            /// the trip object originally passed to UploadData, which may be null.
            /// </summary>
            public Smi RecalculatedSmi { get; set; }

            public DataUploadEventArgs(bool success, string errorMessage, GatewayUploadResponse response, Smi smi)
            {
                Success = success;
                ErrorMessage = errorMessage;
                Response = response;
                RecalculatedSmi = smi;
            }
        }

        /// <summary>
        /// Created once with its handlers subscribed once, so a later UploadData call on the same
        /// page reuses the same agent and callbacks.
        /// </summary>
        private readonly SensorDataUploadAgent m_uploadAgent;

        private Button m_cancelButton;
        private Label m_sensorLabel, m_progressLabel;
        private Label m_logLabel;

        /// <summary>
        /// These four fields are kept so that TryUploadData can resend the same payload when the
        /// user chooses to retry.
        /// </summary>
        private byte[] m_data;
        private long m_gatewayId;
        private string m_codeVersion;
        private bool m_isDownload;

        private Smi m_smi;
        private bool m_isTripEndRequested;
        /// <summary>
        /// Read only by the polling loops in WaitForDataProcessing; it is cleared in UploadData and
        /// cleared again when polling begins.
        /// </summary>
        private bool m_cancelled;
        /// <summary>
        /// Written by CheckDataProcessedComplete and read by the wait loop; together with
        /// m_responseReceived this is the handshake between request and poll.
        /// </summary>
        private ESourceDataProcStatus m_procStatus;
        private bool m_responseReceived;

        /// <summary>
        /// Starts as an empty delegate, so raising it with no subscribers does nothing.
        /// </summary>
        public event EventHandler<DataUploadEventArgs> Completed = (a, b) => { };

        public SensorDataUploadPage()
        {
            Title = "Data upload";
            BuildUi();
            m_uploadAgent = new SensorDataUploadAgent();
            m_uploadAgent.Feedback += OnFeedback;
            m_uploadAgent.SendFinished += OnSendFinished;
            // Cancel only sets the flag; it does not stop a transmission in progress.
            m_cancelButton.Clicked += (sender, args) => { m_cancelled = true; };
        }

        /// <summary>
        /// Resets cancellation, shows the sensor id in hex, and starts sending; with endTrip set,
        /// success leads to polling instead of an immediate Completed.
        /// </summary>
        public void UploadData(byte[] data, long gatewayId, long sensorId, string codeVersion, bool isDownload, Smi smi = null, bool endTrip = false)
        {
            m_data = data;
            m_gatewayId = gatewayId;
            m_codeVersion = codeVersion;
            m_isDownload = isDownload;
            m_smi = smi;
            m_isTripEndRequested = endTrip;
            ShowSensor(sensorId);
            m_cancelled = false;
            TryUploadData();
        }

        /// <summary>
        /// Skips the upload and runs the polling path directly against a fixed record id.
        /// </summary>
        public void TestWaiting()
        {
            var response = new GatewayUploadResponse(null) { RecordID = 208341473 };
            WaitForDataProcessing(response);
        }

        private void CloseScreen()
        {
            try
            {
                if (Navigation.NavigationStack.Count > 0)         // to prevent no navigation page available exception here
                {
                    // The pop is queued, so the Completed handlers that callers raise right after
                    // CloseScreen run before the page actually leaves the stack.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PopAsync();
                    });
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Routes the agent's result: success with a positive RecordID finishes or starts polling,
        /// success without one is reported as a failure, and a failed send asks to retry.
        /// </summary>
        private void OnSendFinished(object sender, SensorDataUploadAgent.SendFinishedEventArgs e)
        {
            if (e.Success)
            {
                // A null response or a RecordID of 0 or less counts as no usable answer, even
                // though the send itself succeeded.
                if (e.Response != null && e.Response.RecordID > 0)
                {
                    if (m_isTripEndRequested)
                    {
                        WaitForDataProcessing(e.Response);
                    }
                    else
                    {
                        CloseScreen();
                        Completed?.Invoke(this, new DataUploadEventArgs(true, "Data uploaded", e.Response, null));
                    }
                }
                else
                {
                    CloseScreen();
                    Completed?.Invoke(this, new DataUploadEventArgs(false, "No response received to data upload", e.Response, null));
                }
            }
            else
            {
                // No Completed event is raised here; the user's answer decides between resending
                // and ending the session.
                AskTryAgain();
            }
        }

        /// <summary>
        /// Awaits the alert; Yes resends from the stored fields and No ends the session with a null
        /// response.
        /// </summary>
        private async void AskTryAgain()
        {
            bool sendAgain = await DisplayAlert("Upload failed", "Please check your Internet connectivity.\n" +
                "Do you want to try again?", "Yes", "No");
            if (sendAgain)
            {
                TryUploadData();
            }
            else
            {
                CloseScreen();
                Completed?.Invoke(this, new DataUploadEventArgs(false, "Data upload cancelled", null, null));
            }
        }

        private void OnFeedback(object sender, FeedbackEventArgs e)
        {
            AddLogLine(e.Message);
        }

        private void TryUploadData()
        {
            ShowProgress("Transmitting data...");
            // The outcome arrives later through SendFinished and the progress messages through
            // Feedback, both handled on this page.
            m_uploadAgent.SendCollectedData(m_data, m_gatewayId, m_codeVersion, m_isDownload, 10);
        }

        #region User interface
        private void BuildUi()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
            _ = Uis.Scale;
            // The top padding is 20 on Android and other platforms and 40 on iOS.
            int topBorder = 20;
            if (Device.RuntimePlatform == Device.iOS)
            {
                topBorder += 20;
            }
            StackLayout panel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4.0, topBorder, 4.0, 0.0)
            };

            m_sensorLabel = new Label
            {
                Text = "{SENSOR}",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
        VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Uis.BiggerFontSize
            };

            m_progressLabel = new Label
            {
                Text = "waiting...",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Uis.BigFontSize
            };

            m_cancelButton = new Button
            {
                Text = "Cancel",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Uis.BigFontSize,
                WidthRequest = 200,
                Margin = new Thickness(0.0, 8.0, 0.0, 8.0)
            };

            panel.Children.Add(m_sensorLabel);
            panel.Children.Add(m_progressLabel);
            panel.Children.Add(m_cancelButton);

            // The log sits in a fixed 200-unit-high scroll view at the bottom, below the status
            // panel.
            ScrollView scrollView = new ScrollView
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
                FontSize = Uis.SmallFontSize * 0.9,
                BackgroundColor = Color.FromHex("ffffcc")
            };

            scrollView.Content = m_logLabel;

            StackLayout container = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            container.Children.Add(panel);
            container.Children.Add(scrollView);

            Content = container;
        }
        #endregion

        #region Service logic

        /// <summary>
        /// Updates the status label and also writes the text to the log, so every progress step
        /// appears in both places.
        /// </summary>
        private void ShowProgress(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                m_progressLabel.Text = text;
                AddLogLine(text);
            });
        }

        private void ShowSensor(long sensorId)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                m_sensorLabel.Text = AddressUtils.LongToHex(sensorId, AddressUtils.HexAddressSyntax.Smart);
            });
        }


        /// <summary>
        /// Each line gets an HH:mm:ss prefix and goes above the existing text, so the newest entry
        /// is on top. For example, "12:00:05 Transmitting data..." is added before older lines, and
        /// the combined text passes through StrUtils.Left with 1000. A null text clears the log
        /// instead.
        /// </summary>
        private void AddLogLine(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (text != null)
                {
                    string now = DateTime.Now.ToString("HH:mm:ss");
                    m_logLabel.Text = StrUtils.Left(now + " " + text + "\n" + m_logLabel.Text, 1000);
                }
                else
                {
                    ClearLog();
                }
            });
        }

        /// <summary>
        /// Formats "prefix: value"; for example ("Bytes", 512) logs "Bytes: 512".
        /// </summary>
        private void AddLogLine<T>(string prefix, T value)
        {
            AddLogLine(string.Format("{0}: {1}", prefix, value));
        }

        private void ClearLog()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                m_logLabel.Text = "";
            });
        }
        #endregion

        #region Smi backend procssing methods
        /// <summary>
        /// Any status other than NotProcessed and InProcessing ends the polling.
        /// </summary>
        private bool IsStatusProcessed(ESourceDataProcStatus procStatus)
        {
            return (procStatus != ESourceDataProcStatus.NotProcessed && procStatus != ESourceDataProcStatus.InProcessing);
        }

        /// <summary>
        /// Waits 5 s, then runs cycles: each waits 3 s, sends one status request, and spins in 100
        /// ms steps until the callback answers. The progress text shows cycle and tick, so "(2 /
        /// 7)" means the second request on its seventh tick. There is no limit on cycles; only a
        /// processed status or the cancel flag ends the loop.
        /// </summary>
        private async void WaitForDataProcessing(GatewayUploadResponse response)
        {
            ShowProgress("Waiting for data processing...");
            await Task.Delay(5000);

            m_cancelled = false;
            m_procStatus = ESourceDataProcStatus.NotProcessed;
            int cycle = 0;
            while (!m_cancelled && !IsStatusProcessed(m_procStatus))
            {
                await Task.Delay(3000);
                cycle++;
                // Cleared before each request so the previous cycle's answer cannot end this
                // cycle's inner loop.
                m_responseReceived = false;
                CheckIfDataProcessed(response);
                int counter = 0;
                while (!m_cancelled && !m_responseReceived)
                {
                    counter++;
                    ShowProgress(string.Format("Waiting for data processing ({0} / {1})...", cycle, counter));
                    await Task.Delay(100);
                }
            }

            // A cancel wins even if the status became processed in the same cycle.
            if (!m_cancelled && IsStatusProcessed(m_procStatus))
            {
                if (m_smi != null)
                {
                    RecalculateSmi();
                }
                else
                {
                    CloseScreen();
                    Completed?.Invoke(this, new DataUploadEventArgs(true, null, null, m_smi));
                }
            }
            else
            {
                CloseScreen();
                Completed?.Invoke(this, new DataUploadEventArgs(false, "Operation cancelled", null, m_smi));
            }
        }

        /// <summary>
        /// Asks for exactly one source record by the upload's RecordID as primary key, without its
        /// upload array; a new provider is created and subscribed on every call.
        /// </summary>
        private void CheckIfDataProcessed(GatewayUploadResponse response)
        {
            SourceDataReadProvider provider = new SourceDataReadProvider();
            provider.RequestComplete += CheckDataProcessedComplete;

            SourceDataRequest request = new SourceDataRequest();
            request.RequestMode = SourceDataRequest.ERequestMode.SinglePKey;
            request.PKey = (long)response.RecordID;
            request.ReturnUploadArray = false;
            provider.RunAsync(request);
        }

        private void CheckDataProcessedComplete(object sender, ResponseDataEventArgs<SourceDataResponse> e)
        {
            // If no record comes back, the status stays as it was and the outer loop polls again,
            // but the flag is still set so the inner loop ends.
            SourceDataDetails rec = e.Response?.Data?.FirstOrDefault();
            if (rec != null)
            {
                m_procStatus = rec.ProcStatus;
            }
            m_responseReceived = true;
        }

        /// <summary>
        /// Ends the trip with an end time three minutes before the current UTC time and asks the
        /// backend to trigger alerts.
        /// </summary>
        private void RecalculateSmi()
        {
            SmiEndRequestData request = new SmiEndRequestData()
            {
                SmiPkey = m_smi.Pkey,
                EndDate = DateTime.UtcNow.AddMinutes(-3),
                TriggerAlerts = true
            };

            SmiEndProvider provider = new SmiEndProvider();
            provider.RequestComplete += SmiEndComplete;
            ShowProgress("Ending and recalculatong trip...");
            provider.RunAsync(request);
        }

        private void SmiEndComplete(object sender, ResponseDataEventArgs<SmiEndResponseData> e)
        {
            // Only HTTP status 200 with a body is treated as an answer; anything else is reported
            // as a connection error.
            if (e.StatusCode == 200 && e.Response != null)
            {
                if (e.Response.Result == ESmiEndResult.Ended)
                {
                    if (e.Response.ESmi != null)
                    {
                        CloseScreen();
                        Completed?.Invoke(this, new DataUploadEventArgs(true, null, null, e.Response.ESmi));
                    }
                    else
                    {
                        CloseScreen();
                        Completed?.Invoke(this, new DataUploadEventArgs(false, "Failed to read the recalculated trip", null, m_smi));
                    }
                }
                else
                {
                    // Result values not listed in the switch keep the generic "Error" text; the
                    // message always includes the numeric result code, e.g. "Err 1: No matching
                    // trip found" if that value were 1.
                    string errMessage = "Error";
                    switch (e.Response.Result)
                    {
                        case ESmiEndResult.FailSmiNotFound:
                            errMessage = "No matching trip found";
                            break;
                        case ESmiEndResult.FailSmiNotStarted:
                            errMessage = "Trip not started";
                            break;
                        case ESmiEndResult.FailUnknownError:
                            errMessage = "Other error: " + e.Response.Result.ToString();
                            break;
                    }
                    CloseScreen();
                    Completed?.Invoke(this, new DataUploadEventArgs(false, string.Format("Err {0}: {1}",
                        (int)e.Response.Result, errMessage), null, m_smi));
                }
            }
            else
            {
                CloseScreen();
                Completed?.Invoke(this, new DataUploadEventArgs(false, "Connection error", null, m_smi));
            }
        }

        #endregion



    }
}
