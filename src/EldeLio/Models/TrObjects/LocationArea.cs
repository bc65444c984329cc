/*
 * One area inside a location, linked by LocationPKey and GeolocationPKey, with a function type and
 * optional dock settings.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class LocationArea
    {
        public int PKey { get; set; }
        public int AdminOrgMasterPKey { get; set; }
        public int LocationPKey { get; set; }
        public int GeolocationPKey { get; set; }
        public Geolocation Geolocation { get; set; }
        public string Description { get; set; }
        public EGeolocationFunction LocationFunction { get; set; }
        // for dock
        public bool IsDock { get; set; }
        /// <summary>
        /// The door count and the first and last door numbers are stored independently; nothing
        /// here keeps them consistent.
        /// </summary>
        public short NumberOfDockDoors { get; set; }
        public short StartDockDoorNumber { get; set; }
        public short EndDockDoorNumber { get; set; }
        public float PreferredDockTemp { get; set; }
        /// <summary>
        /// Loading and unloading windows are held as TimeSpan offsets, not as dates.
        /// </summary>
        public TimeSpan LoadingStartLocaltime { get; set; }
        public TimeSpan LoadingEndLocaltime { get; set; }
        public TimeSpan UnloadingStartLocaltime { get; set; }
        public TimeSpan UnloadingEndLocaltime { get; set; }
    }
}
