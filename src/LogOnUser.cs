/*
 * Value holding a site URL, user name, password and SaveInfo flag for one logon. Identity is the
 * user name alone, compared ordinally without case, so SiteUrl, Password and SaveInfo play no part
 * in Equals, the operators or the hash code.
 */
namespace DormeMex.ClientLibrary
{
    using System;
    using DormeMex.ClientLibrary.Resources;

    public struct LogOnUser
    {
        private string _siteUrl;

        public string SiteUrl
        {
            get { return _siteUrl; }
            set { _siteUrl = value; }
        }
        private string _userName;

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        private string _password;

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        /// <summary>
        /// UserSetting.SetLogonUser reads this: 0 clears the stored password, 1 stores it
        /// encrypted, and any other value leaves the stored attribute as it is.
        /// </summary>
        private int _saveInfo;

        public int SaveInfo
        {
            get { return _saveInfo; }
            set { _saveInfo = value; }
        }

        public LogOnUser(string url, string name, string password, int save)
        {
            _siteUrl = url;
            _userName = name;
            _password = password;
            _saveInfo = save;
        }

        public override string ToString()
        {
            return this.UserName;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            // A null UserName on the other value throws inside the try and yields false.
            try
            {
                LogOnUser user = (LogOnUser)obj;

                return (user.UserName.Equals(this._userName, StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Hashes with the same case-insensitive comparer as Equals, so "Bob" and "BOB" land in
            // one bucket; a null name hashes to 0.
            return this._userName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this._userName);
        }

        public static bool operator ==(LogOnUser user1, LogOnUser user2)
        {
            return (user1.UserName.Equals(user2.UserName, StringComparison.OrdinalIgnoreCase));
        }

        public static bool operator !=(LogOnUser user1, LogOnUser user2)
        {
            return (!user1.UserName.Equals(user2.UserName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
