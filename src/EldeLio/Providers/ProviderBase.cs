/*
 * Base class for the portal providers, giving each one a RequestComplete event typed to its
 * response and a Feedback event for error messages. Subclasses call the protected
 * OnRequestComplete and OnFeedback helpers, which raise the events synchronously on whatever
 * thread the subclass is running on.
 */
using System;
using EldeLio.Events;

namespace EldeLio.Providers
{
    public abstract class ProviderBase<T>
    {
        public event EventHandler<ResponseDataEventArgs<T>> RequestComplete;

        private void OnRequestComplete(ResponseDataEventArgs<T> e)
        {
            if (RequestComplete != null)
            {
                RequestComplete(this, e);
            }
        }

        /// <summary>
        /// When nothing is subscribed, no event-args object is built and the call does nothing.
        /// </summary>
        protected void OnRequestComplete(int statusCode, T response)
        {
            if (RequestComplete != null)
            { 
                OnRequestComplete(new ResponseDataEventArgs<T>(statusCode, response));
            }
        }

        public event EventHandler<FeedbackEventArgs> Feedback;

        private void OnFeedback(FeedbackEventArgs e)
        {
            if (Feedback != null)
            {
                Feedback(this, e);
            }
        }

        protected void OnFeedback(FeedbackEventType type, string text)
        {
            OnFeedback(new FeedbackEventArgs(type, text));
        }
    }
}
