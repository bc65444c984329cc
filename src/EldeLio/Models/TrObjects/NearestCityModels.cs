/*
 * Request and response shapes for finding the city nearest to points. Each UnitGeoPointLocation
 * carries a GeoPoint with the container key and optional GPS, trip and boundary stay keys. Each
 * NearestCity repeats those keys next to the City found, a DistanceTo and an Angle, which lets a
 * result be matched to its input point.
 */
using System.Collections.Generic;

using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
	public class NearestCitiesReadRequestData
	{
        public NearestCitiesReadRequestData()
        {
            // Starts with an empty list, so callers can add points without a null check.
            UnitGeoPointLocations = new List<UnitGeoPointLocation>();
        }

        public List<UnitGeoPointLocation> UnitGeoPointLocations { get; set; }
    }

    public class NearestCitiesReadResponseData
	{
		public List<NearestCity> NearestCities { get; set; }
	}

	public class NearestCity
	{
        public long AdminContainerPKey { get; set; }
        public long? GpsDataPKey { get; set; }
        public long? UnitTripsPKey { get; set; }
        public long? BoundaryStayPKey { get; set; }
        public City City { get; set; }
		public double DistanceTo { get; set; }
		public double Angle { get; set; }
	}

	public class UnitGeoPointLocation
	{
        public UnitGeoPointLocation()
        {
            // Creates the GeoPoint up front, so its coordinates can be set directly on a new
            // instance.
            GeoPoint = new GeoPoint();
        }

        public long AdminContainerPKey { get; set; }
        public long? GpsDataPKey { get; set; }
        public long? UnitTripsPKey { get; set; }
        public long? BoundaryStayPKey { get; set; }
        public GeoPoint GeoPoint { get; set; }
	}

}
