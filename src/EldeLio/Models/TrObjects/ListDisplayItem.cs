/*
 * One text row of a list display with identifiers, keys and a state, plus a data age held both as
 * a number and as display text.
 */
namespace EldeLio.Models.TrObjects
{
    public class ListDisplayItem
    {
        public string AssetID { get; set; }
        public string Unit { get; set; }
        public string SPoint { get; set; }
        public string Honeybee { get; set; }
        public int DataAge { get; set; }
        public string DataAgeDisplay { get; set; }
        public string AccessPoint { get; set; }
        public string Wasp { get; set; }
        public long PKey { get; set; }
        public long SPointProfilePkey { get; set; }
        public string State { get; set; }
    }
}
