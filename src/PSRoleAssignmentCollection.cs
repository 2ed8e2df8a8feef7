/*
 * A list of role assignments whose GetByID returns the first entry whose string ID equals the
 * number formatted with the current culture, or null when none matches.
 */
using System.Collections.Generic;
using DormeMex.Common;
using System.Globalization;
namespace DormeMex.ClientLibrary
{
    public class PSRoleAssignmentCollection:List<PSRoleAssignment>,IPSRoleAssignmentCollection
    {
        internal PSRoleAssignmentCollection()
        { 
        }

        public PSRoleAssignment GetByID(int id)
        {
            PSRoleAssignment role = null;
            foreach (PSRoleAssignment ra in this)
            {
                if (ra.ID == id.ToString(CultureInfo.CurrentCulture))
                {
                    role = ra;
                    break;
                }
            }
            return role;
        }
    }
}
