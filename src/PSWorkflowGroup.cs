/*
 * Pairs a workflow member id with the PSGroup it names, so a group can appear among a workflow's
 * members. The group is either passed in directly or looked up by id through the owning instance,
 * in the task's parent project when there is a task and in the site's root project otherwise.
 */
using System.Xml;
using DormeMex.Common;
using System.Globalization;
using System.ComponentModel;
using System.Drawing.Design;

namespace DormeMex.ClientLibrary
{
    public class PSWorkflowGroup : PSWorkflowMember
    {
        private PSGroup _group;

        internal PSWorkflowGroup(XmlNode node, PSWorkflowInstance instance, PSSite site)
            : base(node, instance, site)
        {
            // Resolving here needs Instance set by the base constructor; a null result leaves
            // Group null and makes ToString return an empty string.
            _group = GetGroup();
        }
        /// <summary>
        /// Instance is assigned before GetGroup runs, because the lookup reads Instance.Task and
        /// Instance.Site.
        /// </summary>
        internal PSWorkflowGroup(string id, PSWorkflowInstance instance, PSSite site)
        {
            _id = id;
            Instance = instance;
            Site = site;
            _group = GetGroup();
        }
        public PSWorkflowGroup() { }
        /// <summary>
        /// This constructor does not assign Instance. The member id is the group's Id formatted
        /// with the current culture.
        /// </summary>
        public PSWorkflowGroup(PSGroup group, PSSite site)
        {
            _group = group;
            Site = site;
            _id = group.Id.ToString(CultureInfo.CurrentCulture);
        }

		[Browsable(false)]
        public PSGroup Group 
        {
            get { return _group; }
        }

        /// <summary>
        /// Instance must be set before this is called. The result is whatever GetById returns for
        /// Id, and it is stored without further checks.
        /// </summary>
        private PSGroup GetGroup()
        {
            PSGroup g = null;
            if (Instance.Task != null)
            {
                g = Instance.Task.ParentProject.Groups.GetById(Id);
            }
            else
            {
                g = Instance.Site.RootProject.Groups.GetById(Id);
            }
            return g;
        }

        public override PSWorkflowMemberType MemberType
        {
            get { return PSWorkflowMemberType.Group; }
        }

        /// <summary>
        /// An unresolved group gives an empty string rather than throwing.
        /// </summary>
        public override string ToString()
        {
            return Group != null ? Group.Name : string.Empty;
        }
    }
}
