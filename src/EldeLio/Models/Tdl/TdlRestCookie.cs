namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// REST CookieContainer data model
    /// </summary>
    public class TdlRestCookie
    {
        /// <summary>
        /// Key/value pair used to store and restore REST cookies.
        /// </summary>
        public TdlRestCookie() : base()
        {
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}
