/*
 * Supplies the fields for logging a user activity. Every member except the strings and
 * CreateDateTime is nullable, so a caller can leave the keys, type, time spent and IsMobile unset,
 * while an unset CreateDateTime is DateTime.MinValue. It carries only keys, not the descriptions
 * and names found on UserActivity.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class UserActivityCreateRequest
    {
        public long? PKey { get; set; }

        public EUserActivityType? UserActivityType { get; set; }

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

        public DateTime CreateDateTime { get; set; }
    }
}
