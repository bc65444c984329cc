/*
 * Returns the UserActivity records read, as a list.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class UserActivityReadResponse
    {
        public List<UserActivity> UserActivities { get; set; }
    }
}
