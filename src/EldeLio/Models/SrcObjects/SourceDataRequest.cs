namespace EldeLio.Models.SrcObjects
{
    /// <summary>
    /// Source data request
    /// </summary>
    public class SourceDataRequest
    {
        /// <summary>
        /// Request processing mode (determines which fields are used in the request)
        /// </summary>
        public ERequestMode RequestMode { get; set; }

        /// <summary>
        /// Single pkey retrieval mode - primary key of the loaded data (or zero)
        /// </summary>
        public long PKey { get; set; }

        /// <summary>
        /// Return upload array with request response
        /// </summary>
        public bool ReturnUploadArray { get; set; }

        /// <summary>
        /// Only one mode exists, so every request is looked up by PKey.
        /// </summary>
        public enum ERequestMode
        {
            SinglePKey
        }

        public SourceDataRequest()
        {
            RequestMode = ERequestMode.SinglePKey;
            PKey = 0;
            ReturnUploadArray = false;
        }

    }
}
