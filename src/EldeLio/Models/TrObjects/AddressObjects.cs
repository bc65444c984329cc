/*
 * Plain request and response shapes for reading, deleting and creating or updating locations. They
 * hold no logic, so every field is filled either by the caller or by the service that handles the
 * call. Read and delete requests pair an AdminOrgMasterPKey with a PKey. Read responses carry
 * Location objects plus flags for which parts were loaded.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    /// <summary>
    /// Returned after a create or update. Besides the result code, it carries the stored location
    /// and geolocation keys and a text field for an exception message.
    /// </summary>
    public class LocationCreateUpdateResponseData
    {
        public AdminObjects.CreateUpdateObjectResult Result { get; set; }
        public int UpdatedLocationPKey { get; set; }
        public int UpdatedGeolocationPKey { get; set; }
        public string ExceptionMessage { get; set; }
    }

    /// <summary>
    /// Carries a separate geolocation key next to the location key, so one request names both
    /// records.
    /// </summary>
    public class LocationDeleteRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
        public int PKey { get; set; }
        public int GeolocationPkey { get; set; }
    }

    public class LocationDeleteResponseData
    {
        public AdminObjects.DeleteObjectResult Result { get; set; }
        public string ExceptionMessage { get; set; }
    }

    public class LocationReadRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
        public int PKey { get; set; }
        public bool HasGeolocationInfo { get; set; }
        public bool HasLocationAreas { get; set; }
        public bool HasZoneDataRanges { get; set; }
    }

    public class LocationReadResponseData
    {
        /// <summary>
        /// Both flags start false, so a response reports no geolocation and no areas unless the
        /// reader sets them.
        /// </summary>
        public LocationReadResponseData()
        {
            HasGeolocation = false;
            HasLocationAreas = false;
        }

        public Location Location { get; set; }
        public bool HasGeolocation { get; set; }
        public bool HasLocationAreas { get; set; }
    }

    public class LocationsNearestReadRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool ReturnGeolocationInfo { get; set; }
        public int ReturnLimit { get; set; }
    }

    public class LocationsNearestReadResponseData
    {
        public List<Location> LocationNearestGridItems { get; set; }
    }

    public class LocationsReadRequestData
    {
        /// <summary>
        /// The organization and geolocation filters start null and geolocation info starts off. The
        /// remaining bools default to false, and Description and RowLimit default to null.
        /// </summary>
        public LocationsReadRequestData()
        {
            AdminOrgMasterPKey = null;
            GeolocationPKey = null;
            ReturnGeolocationInfo = false;
        }
        /// <summary>
        /// Nullable so a request can leave these keys unset, unlike the int keys of the
        /// single-location requests.
        /// </summary>
        public int? AdminOrgMasterPKey { get; set; }
        public int? GeolocationPKey { get; set; }
        public string Description { get; set; }
        public bool ReturnGeolocationInfo { get; set; }
        public bool ReturnZoneDataRanges { get; set; }
        public bool ReturnLocationAreas { get; set; }
        public bool ReturnLocationAreasGeoInfo { get; set; }
        public int? RowLimit { get; set; }
    }

    public class LocationsReadResponseData
    {
        public List<Location> Locations { get; set; }
    }

    public class LocationUpdateResponseData
    {
        public AdminObjects.UpdateObjectResult UpdateResult { get; set; }
    }

}
