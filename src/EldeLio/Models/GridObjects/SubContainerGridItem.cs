/*
 * One sub-container in a container tree, with its parent and top-level keys, type, gateway device,
 * descriptions, account properties, SPoint descriptions and gateway states.
 * GetAdminGatewayDeviceID folds zero into null, and NotReporting judges the gateway by its last
 * heartbeat.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.GridObjects
{
    public class SubContainerGridItem
    {
        public SubContainerGridItem()
        {
            SPointDescs = new List<SPointDescGridItem>();
        }

        public Int64 ContainerPKey { get; set; }

        public Int64 ParentContainerPKey { get; set; }

        public Int64 TopLevelContainerPKey { get; set; }

        public Int32 Type { get; set; }

        public Nullable<Int64> AdminGatewayDeviceID { get; set; }

        public string DescriptionID { get; set; }

        public string Description { get; set; }

        public string PCDescription { get; set; }

        public string TLCDescription { get; set; }

        public HBContainerAccountProperties AccountProperties { get; set; }

        public List<SPointDescGridItem> SPointDescs { get; set; }

        public RptObjects.GatewayState GWStateDesc { get; set; }

        public List<RptObjects.GatewayState> AccountGWStateDescs { get; set; }

        public List<GPoint> AccountGPointDescs { get; set; }

        /// <summary>
        /// Treats zero the same as missing, so callers need only a null check: 0 and null both give
        /// null, and 17 gives 17.
        /// </summary>
        public Nullable<Int64> GetAdminGatewayDeviceID()
        {
            if (this.AdminGatewayDeviceID == null || this.AdminGatewayDeviceID == 0)
            {
                return null;
            }

            return this.AdminGatewayDeviceID;
        }

        /// <summary>
        /// Compares the minutes since LastHeartbeatDate with the duration, using strictly greater:
        /// a heartbeat 30 minutes ago against a 15-minute duration gives true. A missing state or
        /// heartbeat gives false. Once a heartbeat exists the duration must be non-null.
        /// </summary>
        public bool NotReporting(TimeSpan? notReportingDuration)
        {
            bool notReporting = false;

            if (this.GWStateDesc == null || !this.GWStateDesc.LastHeartbeatDate.HasValue)
            {
                return notReporting;
            }

            // The heartbeat is compared with UtcNow, so LastHeartbeatDate is taken as UTC; a local
            // time would shift the age by the zone offset.
            DateTime utcNow = DateTime.UtcNow;
            if (utcNow.Subtract(this.GWStateDesc.LastHeartbeatDate.Value).TotalMinutes > notReportingDuration.Value.TotalMinutes)
            {
                notReporting = true;
            }

            return notReporting;
        }
    }
}
