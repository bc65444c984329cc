using System;

namespace EldeLio.Events
{
    public class FeedbackEventArgs : EventArgs
    {
        public FeedbackEventType FType { get; private set; }    // For some purposes, different event types can be (visually) handled differently
        public string Message { get; private set; }             // Text given to user

        /// <summary>
        /// Both values are fixed here; the setters are private, so handlers cannot change them.
        /// </summary>
        public FeedbackEventArgs(FeedbackEventType type, string text)
        {
            FType = type;
            Message = text;
        }
    }
}
