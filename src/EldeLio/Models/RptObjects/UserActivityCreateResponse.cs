/*
 * Reports only the UpdateObjectResult of logging a user activity.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class UserActivityCreateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
