/*
 * Serializable row for a user management grid: names and email, disabled and deactivated flags, a
 * language code, last activity and the user's container description. GetToken encrypts the text of
 * Pkey, and the Token property is filled separately by the caller.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class ManageUsersGridItem
    {
        public string Token { get; set; }

        public Int64 Pkey { get; set; }

        public string EmailAddress { get; set; }

        public string UserName { get; set; }

        public string FirstName { get; set; }

        public string MiddleInitial { get; set; }

        public string LastName { get; set; }

        public Boolean UserDisabled { get; set; }

        public Byte Language { get; set; }

        public Boolean DeActivated { get; set; }
       
        public DateTime LastActivity { get; set; }

        public string UserContainerDesc { get; set; }

        /// <summary>
        /// Encrypts the decimal text of Pkey, so 1234 yields the encryption of "1234"; the result
        /// is returned and not stored in Token.
        /// </summary>
        public string GetToken()
        {
            return CryptUtils.EncryptString(Pkey.ToString());
        }
    }
}
