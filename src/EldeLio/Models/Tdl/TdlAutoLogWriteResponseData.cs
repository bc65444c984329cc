/*
 * Reports the outcome of an automated log upload as a result code plus the raw text that came
 * back.
 */
namespace EldeLio.Models.Tdl
{
    public class TdlAutoLogWriteResponseData
    {
        public enum TdlAutoLogWriteResult
        {
            Success = 0,
            ConflictDoNotRetry = 1,
            FailUnknownError = 2
        }


        public TdlAutoLogWriteResponseData()
        {
            // Defaults to failure so an upload that never sets Result is not read as a success.
            Result = TdlAutoLogWriteResult.FailUnknownError;
            ResponseText = null;
        }

        /// <summary>
        /// Upload result
        /// </summary>
        public TdlAutoLogWriteResult Result { get; set; }

        /// <summary>
        /// Response text returned from TDL
        /// </summary>
        public string ResponseText { get; set; }
    }
}
