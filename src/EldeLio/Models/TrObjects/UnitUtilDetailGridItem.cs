/*
 * Holds one row of a unit detail grid for one admin container: duration, distance from the
 * previous location, arrival and departure times, odometer readings, location category and
 * coordinates. Several numeric and date values sit beside string Display versions of the same
 * figures.
 */
using System;
using EldeLio.Models.AdminObjects;


namespace EldeLio.Models.TrObjects
{
    public class UnitUtilDetailGridItem
    {

        public UnitUtilDetailGridItem()
        {
            // IsLocation starts false; the constructor sets it explicitly, matching the bool
            // default.
            IsLocation = false;
        }

        public long AdminContainerPKey { get; set; }

        public string UnitDescriptionID { get; set; }

        public string UnitDescription { get; set; }

        public string LocationDescription { get; set; }

        public double Duration { get; set; }

        public string DurationDisplay { get; set; }

        public double DistFromPrevLocation { get; set; }

        public string DistFromPrevLocationDisplay { get; set; }

        public DateTime ActualArrival { get; set; }

        public string ActualArrivalDisplay { get; set; }

        public DateTime ActualDeparture { get; set; }

        public DateTime? PreviousActualDeparture { get; set; }

        public double PreviousActualDepartureOdometer { get; set; }

        public double ActualArrivalOdometer { get; set; }

        public ELocationCategory LocationCategory { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool IsLocation { get; set; }
    }
}
