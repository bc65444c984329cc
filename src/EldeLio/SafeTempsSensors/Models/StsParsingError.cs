/*
 * One parse problem recorded on an upload. When created through StsUpload.AddError, SensorId takes
 * that call's argument in place of the 0 default, and is null when the argument is omitted.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    public class StsParsingError
    {
        public enum EErrorType{
            Exception,
            FileTooShort,
            BadSensorTable,
            UnknownDataType
        }

        public EErrorType ErrorType { get; set; }
        public string ErrorMessage { get; set; }
        public long? SensorId { get; set; } = 0;

     }
}
