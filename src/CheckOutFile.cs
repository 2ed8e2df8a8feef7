/*
 * Immutable value that pairs a server URL with the local path of a checked-out copy. Equality and
 * hashing use only the URL, so two values with different local paths compare equal.
 */
namespace DormeMex.ClientLibrary
{
    using System;

    public struct CheckOutFile
    {
        private string _url;
        private string _localPath;

        public CheckOutFile(string url, string localPath) 
        {
            _url = url;
            _localPath = localPath;
        }

        public string Url
        {
            get { return _url; }
        }

        public string LocalPath
        {
            get { return _localPath; }
        }

        /// <summary>
        /// Compares Url with ordinal, case-sensitive string equality. The catch turns a
        /// NullReferenceException into false, for example when Url is null as in a
        /// default-constructed value.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return false;
                }
                
                if (obj.GetType() != this.GetType())
                {
                    return false;
                }

                CheckOutFile coFile = (CheckOutFile)obj;
                return (coFile.Url.Equals(this.Url));
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return Url.GetHashCode();
        }

        /// <summary>
        /// Both operators go through Equals, so they share its URL-only rule.
        /// </summary>
        public static bool operator ==(CheckOutFile cf1,CheckOutFile cf2)
        {
            return cf1.Equals(cf2);
        }

        public static bool operator !=(CheckOutFile cf1, CheckOutFile cf2)
        {
            return !cf1.Equals(cf2);
        }
    }
}
