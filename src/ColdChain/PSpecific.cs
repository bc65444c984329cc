namespace ColdChain
{
    /// <summary>
    /// Platform-specific values of the app.
    /// </summary>
    public static class PSpecific
    {
        /// <summary>
        /// The version of the app assembly, e.g. "1.0.0.0".
        /// </summary>
        public static string AppVersion()
        {
            return typeof(PSpecific).Assembly.GetName().Version.ToString();
        }
    }
}
