/*
 * Requests a password reset by email address. The response reports the result, valid hours and a
 * message.
 */
namespace EldeLio.Models.AdminObjects
{
    public class PasswordResetRequestData
    {      
        public string EmailAddress { get; set; }
    }

    public class PasswordResetResponseData
    {
        public CreateObjectResult Result { get; set; }
        public int ValidHours { get; set; }
        public string DisplayMessage { get; set; }
    }
}
