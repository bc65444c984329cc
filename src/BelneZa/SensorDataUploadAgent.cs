/*
 * Uploads a collected byte buffer to a gateway and reports the outcome through events.
 * SendCollectedData awaits GatewayUploadUtils, turns its response or any exception into a success
 * flag, and raises SendFinished. Feedback carries progress text for display.
 */
using System;
using EldeLio.Events;
using EldeLio.Gateways;

namespace BelneZa
{
    public class SensorDataUploadAgent
    {
        public event EventHandler<FeedbackEventArgs> Feedback = delegate {};
        public event EventHandler<SendFinishedEventArgs> SendFinished = delegate { };


        /// <summary>
        /// Declared async void, so callers cannot await it and learn the result only through
        /// SendFinished. Null or empty data skips the upload and reports failure without any
        /// feedback message.
        /// </summary>
        public async void SendCollectedData(byte[] data, long gatewayId, string codeVersion, bool isDownload, int timeoutSec = 10)
        {
            if (data != null && data.Length > 0)
            {
                ShowFeedback("Sending data...");

                try
                {
                    var resp = await GatewayUploadUtils.SendCollectedData(data, gatewayId, codeVersion, isDownload, null);
                    ShowFeedback(string.Format("Sending complete. Status: {0}", resp.IsSuccess()));
                    OnSendFinished(resp.IsSuccess(), resp);
                }
                catch (Exception e)
                {
                    ShowFeedback(e.Message);
                    OnSendFinished(false, null);
                }
            }
            else
            {
                OnSendFinished(false, null);
            }
        }

        private void OnSendFinished(bool success, GatewayUploadResponse gur)
        {
            SendFinished(this, new SendFinishedEventArgs(success, gur));
        }

        private void ShowFeedback(string text)
        {
            Feedback(this, new FeedbackEventArgs(FeedbackEventType.Dbg, text));
        }

        public class SendFinishedEventArgs : EventArgs
        {
            public bool Success { get; set; }
            public GatewayUploadResponse Response { get; set; }

            public SendFinishedEventArgs(bool success, GatewayUploadResponse response)
            {
                Success = success;
                Response = response;
            }
        }
    }
}
