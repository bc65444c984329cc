/*
 * Reports a disable outcome; Result starts as FailUnknownError, so an unset response reads as a
 * failure, with ExceptionMessage alongside.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.IntObjects
{
    public class IntTrailerCidDisableResponse
    {
        public IntTrailerCidDisableResponse()
        {
            Result = UpdateObjectResult.FailUnknownError;
        }

        public UpdateObjectResult Result { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
