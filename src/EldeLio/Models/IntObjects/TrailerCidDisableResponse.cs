/*
 * Without a constructor, Result begins at the enum's zero value until set.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.IntObjects
{
    public class TrailerCidDisableResponse
    {
        public UpdateObjectResult Result { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
