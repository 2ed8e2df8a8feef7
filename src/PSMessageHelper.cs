using System.Collections.Generic;


namespace DormeMex.ClientLibrary
{
    public sealed class PSMessageHelper
    {
        private PSMessageHelper() { }

        public static List<PSMessage> GetMessage(string userId)
        {
            WebServiceHelper.DefaultHelper.PSStorageHelper.GetMessage(userId);
            // The server result is discarded, so callers always get null, never a list, even when
            // messages exist.
            return null;
        }
    }
}
