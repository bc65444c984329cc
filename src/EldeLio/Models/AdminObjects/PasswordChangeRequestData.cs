/*
 * Carries a password change for a user, identified by token, container, key and email. Both
 * passwords pass through StrUtils.Left(value, 30), the same length HBUser uses.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class PasswordChangeRequestData
    {
        private string _newpassword;
        private string _oldpassword;

        public string Token { get; set; }
        public long AdminContainerPKey { get; set; }
        public Int32 UserPKey { get; set; }
        public string UserEmail { get; set; }

        public string NewPassword
        {
            get => _newpassword;
            set => _newpassword = StrUtils.Left(value, 30);
        }

        public string OldPassword
        {
            get => _oldpassword;
            set => _oldpassword = StrUtils.Left(value, 30);
        }

        public bool PasswordNeverExpires { get; set; }
        public PasswordChangeRequestData()
        {
            // Defaults to true, matching the HBUser constructor.
            PasswordNeverExpires = true;
        }
    }

    public class PasswordChangeResponseData
    {
        public UpdateObjectResult Result { get; set; }
        public string DisplayMessage { get; set; }
    }
}
