/*
 * Describes a login outcome: response code, user, optional session token, account details and an
 * announcement.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class LoginUserResponseData
    {
        public enum ResponseCodes
        {
            UnknownFailure = 0,
            Success = 1,
            UserNotFound = 2,
            InvalidPassword = 3,
            AlreadyLoggedIn = 4,
            NoRespFromServer = 5
        }

        public HBUser HBUser { get; set; }
        public ResponseCodes ResponseCode { get; set; }
        public bool AccountEnabled { get; set; }
        public Guid? SessionToken { get; set; }
        public string UserAccountName { get; set; }
        public HBContainerType UserContainerType { get; set; }
        public string AnnouncementTitle { get; set; }
        public string Announcement { get; set; }

        public LoginUserResponseData()
        {
            this.HBUser = new HBUser();
            // UnknownFailure is 0, the enum default, so an unfilled response reads as a failure.
            // HBUser is never null from this constructor.
            this.ResponseCode = ResponseCodes.UnknownFailure;
            this.AccountEnabled = true;
            this.SessionToken = null;
            this.UserAccountName = null;
            this.AnnouncementTitle = null;
            this.Announcement = null;         
        }
    }
}
