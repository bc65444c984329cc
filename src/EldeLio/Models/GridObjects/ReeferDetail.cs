/*
 * One reefer on-time amount in minutes, tied to an optional location and location area.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class ReeferDetail
    {
        public string Description { get; set; }

        public Nullable<Int32> LocationPKey { get; set; }

        public Nullable<Int32> LocationAreaPKey { get; set; }

        public double TotalOnTimeMinutes { get; set; }
    }
}
