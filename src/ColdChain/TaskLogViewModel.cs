/*
 * Adapts a task log entry for list display. The subtitle shows the completion time shifted by the
 * supplied UTC offset, and the image is a fixed file.
 */
using EldeLio.AppUtils;
using System;
using XForms = Xamarin.Forms;

namespace ColdChain
{
    public class TaskLogViewModel 
    {
        private readonly FsmTaskLog m_log;
        private readonly TimeSpan m_utcOffset;

        public TaskLogViewModel(FsmTaskLog log, TimeSpan utcOffset)
        {
            m_log = log;
            m_utcOffset = utcOffset;
        }

        public string DispTitle => m_log.Description;

        /// <summary>
        /// The completion time plus the offset is formatted with the default DateTime string; the
        /// "Completed:" prefix is not localized.
        /// </summary>
        public string DispSubtitle => $"Completed: {m_log.CompletedTime + m_utcOffset}";

        public string UserInitials => m_log.UserInitials;

        public FsmTaskLog Log => m_log;

        public XForms.ImageSource ItemImageStream => XForms.ImageSource.FromFile("temp_128.png");
    }
}
