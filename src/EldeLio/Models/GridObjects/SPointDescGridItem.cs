/*
 * Description of one SPoint with its services flags and optional latest state, used to check
 * whether a service is offered and whether the SPoint has stopped reporting.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.GridObjects
{
    public class SPointDescGridItem
    {
        public Int64 PKey { get; set; }

        public Int64? DeviceID { get; set; }

        public Int64 ContainerPKey { get; set; }

        public string DescriptionID { get; set; }

        public string Description { get; set; }

        public string SecondaryDescription { get; set; }

        public ESPointServices Services { get; set; }

        /// <summary>
        /// ANDs Services with the requested flags and returns true when the shared bits compare
        /// above Empty. A null argument makes the lifted result null, and comparing null gives
        /// false.
        /// </summary>
        public bool IsSupported(ESPointServices? services)
        {
            ESPointServices? results = (this.Services & services);
            return results > ESPointServices.Empty;
        }

        public SPStateDescGridItem SPStateDesc { get; set; }

        /// <summary>
        /// Compares the minutes since LastTempDate with the duration, using strictly greater: a
        /// last reading 90 minutes ago against a 60-minute duration gives true, and exactly 60
        /// gives false. No state or no date gives false. Once a date exists the duration must not
        /// be null, or Value throws.
        /// </summary>
        public bool NotReporting(TimeSpan? notReportingDuration)
        {
            bool notReporting = false;

            if (this.SPStateDesc == null || !this.SPStateDesc.LastTempDate.HasValue)
            {
                return notReporting;
            }

            DateTime utcNow = DateTime.UtcNow;
            if (utcNow.Subtract(this.SPStateDesc.LastTempDate.Value).TotalMinutes > notReportingDuration.Value.TotalMinutes)
            {
                notReporting = true;
            }

            return notReporting;
        }

    }
}
