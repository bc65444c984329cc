/*
 * Records one user request: the activity type, container and organization keys, the user, the
 * controller and action hit, time spent, request JSON, URL, response code and client details.
 * Unlike the create request, it also carries display values (AdminContainersDescription, the
 * user's email and names, and CreateDateTimeDisplay beside CreateDateTime), and its value members
 * are not nullable.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class UserActivity
    {
        public long PKey { get; set; }

        public EUserActivityType UserActivityType { get; set; }

        public long AdminContainersPkey { get; set; }

        public string AdminContainersDescription { get; set; }

        public long AdminOrgMasterPkey { get; set; }

        public long UserPKey { get; set; }

        public string UserEmailAddress { get; set; }

        public string UserFirstName { get; set; }

        public string UserLastName { get; set; }

        public string Domain { get; set; }

        public string Controller { get; set; }

        public string ControllerAction { get; set; }

        public TimeSpan TimeSpent { get; set; }

        public string JsonObjects { get; set; }

        public string Url { get; set; }

        public string ExceptionMessage { get; set; }

        public string ResponseCode { get; set; }

        public string UserIPAddress { get; set; }

        public string Browser { get; set; }

        public string UserAgent { get; set; }

        public bool IsMobile { get; set; }

        public DateTime CreateDateTime { get; set; }

        public string CreateDateTimeDisplay { get; set; }
    }
}
