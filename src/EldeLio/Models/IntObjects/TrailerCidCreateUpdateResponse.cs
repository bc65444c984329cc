/*
 * Has no constructor, so Result starts at the enum's zero value.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.IntObjects
{
    public class TrailerCidCreateUpdateResponse
    {
        public CreateUpdateObjectResult Result { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
