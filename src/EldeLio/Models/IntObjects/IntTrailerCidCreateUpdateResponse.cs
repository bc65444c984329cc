/*
 * Result starts at FailUnknownError, so a response that is never filled in reports failure;
 * ExceptionMessage holds the error text.
 */
namespace EldeLio.Models.IntObjects
{
    public class IntTrailerCidCreateUpdateResponse
    {
        public IntTrailerCidCreateUpdateResponse()
        {
            Result = AdminObjects.CreateUpdateObjectResult.FailUnknownError;
        }

        public AdminObjects.CreateUpdateObjectResult Result { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
