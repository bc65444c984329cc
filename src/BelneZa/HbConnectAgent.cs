/*
 * Connects to a BLE device through IBTCentralInterface and reports the outcome through Completed.
 * Connect drops any current connection, subscribes to DeviceConnected, arms a watchdog and then
 * starts the connection. Whichever comes first, the device event or the watchdog timeout, goes
 * through SignalProcessFinished. That method unsubscribes, disarms the watchdog and raises
 * Completed. Feedback carries debug text.
 */
using System;
using System.Threading;
using EldeLio.Events;
using EldeLio.Utils;

namespace BelneZa
{
    #region --------------------------- ConnectAgent ------------------------------------------

    /// <summary>
    /// Agent that connects to device. Should be run in separate thread.
    /// </summary>
    public class HbConnectAgent
    {
        public event EventHandler<FeedbackEventArgs> Feedback = delegate { };
        public event EventHandler<ConnectEventArgs> Completed = delegate { };

        private readonly IBTCentralInterface m_ble;
        private readonly MWatchdog m_watchdog;

        public HbConnectAgent(IBTCentralInterface ble)
        {
            m_ble = ble;
            m_watchdog = new MWatchdog();
            // On timeout, the result is reported as a failure with no device.
            m_watchdog.TimeoutDetected += (a, b) =>
            {
                ShowFeedback("ConnectAgent watchdog timeout!");
                SignalProcessFinished(false, null);
            };
        }

        ~HbConnectAgent()
        {
            // Detaches the handler if the agent is collected while still subscribed.
            if (m_ble != null) m_ble.DeviceConnected -= HandleDeviceConnected;
        }

        /// <summary>
        /// Initiates connnection to the device
        /// </summary>
        /// <param name="device"></param>
        /// <param name="timeoutSecs"> Watchdog timeout in seconds </param>
        /// <param name="needPairing"></param>
        public void Connect(BNDevice device, int timeoutSecs = 10, bool needPairing = false)
        {
            if ((device == null) || (m_ble == null))
            {
                // Bad input completes at once with a failure, without calling the BLE layer.
                ShowFeedback("Invalid parameters, aborting");
                SignalProcessFinished(false, null);
                return;
            }

            m_ble.Disconnect();
            // Blocks the calling thread for 50 ms after disconnecting, before the new attempt.
            Thread.Sleep(50);
            // Subscribing before ConnectToDevice ensures that a quick connection event is not
            // missed.
            m_ble.DeviceConnected += HandleDeviceConnected;

            // The watchdog takes milliseconds: the default 10 seconds becomes 10000.
            m_watchdog?.StartWatchdog(timeoutSecs * 1000);
            m_ble.ConnectToDevice(device, needPairing);
        }

        private void HandleDeviceConnected(object sender, DeviceConnectedEventArgs e)
        {
            SignalProcessFinished(e.Success, e.ConnectedDevice);
        }

        private void ShowFeedback(string text)
        {
            Feedback.Invoke(this, new FeedbackEventArgs(FeedbackEventType.Dbg, text));
        }

        private void SignalProcessFinished(bool success, BNDevice device)
        {
            // Unsubscribing first means a later DeviceConnected event no longer reaches this
            // agent.
            if (m_ble != null) m_ble.DeviceConnected -= HandleDeviceConnected;
            m_watchdog?.Disarm();
            Completed.Invoke(this, new ConnectEventArgs(success, device));
        }

        public class ConnectEventArgs : EventArgs
        {
            public bool Success;
            public BNDevice Device;

            public ConnectEventArgs(bool success, BNDevice device)
            {
                Success = success;
                Device = device;
            }
        }
    }

    #endregion
}
