/*
 * Carries login credentials. The constructor leaves both strings null and ExpirationMins at -1.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class LoginUserRequestData
    {
        public LoginUserRequestData()
        {
            UserName = null;
            Password = null;
            ExpirationMins = -1;
        }
        public string UserName { get; set; }

        public string Password { get; set; }

        public Int32 ExpirationMins { get; set; }
    }
}
