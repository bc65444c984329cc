using System;
using System.Threading;

namespace EldeLio.Utils
{
    /// <summary>
    /// A one-shot watchdog: once started, TimeoutDetected is raised (on a timer thread) when no
    /// StillAlive call comes within the timeout. It then stays disarmed until started again.
    /// </summary>
    public class MWatchdog
    {
        private readonly object m_lock = new object();
        private Timer m_timer;
        private object m_token;
        private int m_timeoutMillis;

        public event EventHandler TimeoutDetected;

        /// <summary>
        /// Arms the watchdog, or restarts it with the new timeout if it is already running.
        /// </summary>
        public void StartWatchdog(int timeoutMillis)
        {
            lock (m_lock)
            {
                m_timeoutMillis = timeoutMillis;
                if (m_timer == null)
                {
                    m_token = new object();
                    m_timer = new Timer(OnTimer, m_token, Timeout.Infinite, Timeout.Infinite);
                }
                m_timer.Change(timeoutMillis, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Restarts the countdown; does nothing when the watchdog is not armed.
        /// </summary>
        public void StillAlive()
        {
            lock (m_lock)
            {
                m_timer?.Change(m_timeoutMillis, Timeout.Infinite);
            }
        }

        public void Disarm()
        {
            lock (m_lock)
            {
                m_timer?.Dispose();
                m_timer = null;
            }
        }

        private void OnTimer(object state)
        {
            lock (m_lock)
            {
                // A tick of a timer that was disarmed meanwhile is dropped.
                if (m_timer == null || !ReferenceEquals(state, m_token))
                {
                    return;
                }
                m_timer.Dispose();
                m_timer = null;
            }
            TimeoutDetected?.Invoke(this, EventArgs.Empty);
        }
    }
}
