/*
 * Holds an SSID and password, both starting empty, plus the constant MaxCombinedLen of 24.
 */
namespace EldeLio.GarveTo
{
    public class WaspPassiveSettings
    {
        public const int MaxCombinedLen = 24;

        public string Ssid { get; set; }
        public string Pass { get; set; }

        public WaspPassiveSettings()
        {
            Ssid = string.Empty;
            Pass = string.Empty;
        }
    }
}
