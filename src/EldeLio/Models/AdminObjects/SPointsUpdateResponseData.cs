
/*
 * Carries one result code; an unset Result reads as Success, because Success is EResult's first,
 * zero-valued member.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointsUpdateResponseData
    {
        public enum EResult
        {
            Success,
            FailNotFound,
            FailUnknownError,
            FailInvalidRequestType,
            FailProfileOveridesExist         
        }

        public EResult Result { get; set; }
    }
}
