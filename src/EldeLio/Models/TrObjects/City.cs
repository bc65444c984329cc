/*
 * One city with its country and state or province abbreviations and its coordinates.
 */
namespace EldeLio.Models.TrObjects
{
    public class City
    {
        public string CountryAbbr { get; set; }
        public string CityName { get; set; }
        public string StateProvAbbr { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
