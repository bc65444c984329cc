/*
 * Describes a read of user activity records using the fields of UserActivity in nullable or string
 * form, any of which a caller may leave unset. It adds Host, which UserActivity lacks, and
 * replaces the single creation time with a start and end pair of optional DateTime values.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class UserActivityReadRequest
    {
        public long? PKey { get; set; }

        public EUserActivityType? UserActivityType { get; set; }

        public string Host { get; set; }

        public long? AdminContainersPkey { get; set; }

        public long? AdminOrgMasterPkey { get; set; }

        public long? UserPKey { get; set; }

        public string Domain { get; set; }

        public string Controller { get; set; }

        public string ControllerAction { get; set; }

        public TimeSpan? TimeSpent { get; set; }

        public string JsonObjects { get; set; }

        public string Url { get; set; }

        public string ExceptionMessage { get; set; }

        public string ResponseCode { get; set; }

        public string UserIPAddress { get; set; }

        public string Browser { get; set; }

        public string UserAgent { get; set; }

        public bool? IsMobile { get; set; }

        public DateTime? StartCreateDateTime { get; set; }

        public DateTime? EndCreateDateTime { get; set; }
    }
}
