namespace EldeLio.Models.RptObjects
{
    // ReSharper disable once ClassNeverInstantiated.Global ..used by JSON deserializer
    public class AlertUpdateResponseData
    {
        public enum EResult
        {
            /// <summary>
            /// Success is 0, so a response that leaves Result out still deserializes as Success.
            /// </summary>
            Success,
            FailUnknownError,
            FailInvalidRequestType,
            FailAlertNotFound,
            FailInvalidUserSession,
            /// <summary>
            /// Returned when an acknowledgement targets an alert that is already acknowledged.
            /// </summary>
            FailAlertAlreadyAcknowledged
        }
        // ReSharper disable once UnusedAutoPropertyAccessor.Global ..required by JSON deserializer
        public EResult Result { get; set; }
    }
}
