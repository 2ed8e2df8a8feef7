/*
 * Returns a user's message item list by passing the user id straight to PSMessage.GetItems.
 */
using System.Collections.Generic;


namespace DormeMex.ClientLibrary
{
    public sealed class PSMessageHelper
    {
        /// <summary>
        /// The private constructor stops instances from being created, so callers use the static
        /// method only.
        /// </summary>
        private PSMessageHelper() { }

        public static List<PSMessageItem> GetMessage(string userId)
        {
            return PSMessage.GetItems(string.Empty, userId);
        }
    }
}
