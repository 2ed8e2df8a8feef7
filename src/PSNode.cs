/*
 * Defines the tree-node contract and a base class that holds a node's id, name, links and parent.
 * Site, Events and ParentProject are resolved by walking up Parent links, so a child only needs
 * its parent set to reach the site and project above it. The Children list is created once per
 * node and never replaced, which lets other objects keep a reference to it while subclasses refill
 * it. Expand, Refresh and ExecuteCommand are hooks for subclasses to override.
 */
using System;
using System.Collections.Generic;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    public delegate void PSNodeEventHandler(IPSNode node);

    public delegate void PSNodesEventHandler(IPSNode from, IPSNode to);

    /// <summary>
    /// 树上的一个节点：站点、项目、文件夹、文件、桌面项、任务等。
    /// </summary>
    public interface IPSNode
    {
        string Id { get; }
        string Name { get; set; }
        PSNodeType NodeType { get; }
        IPSNode Parent { get; set; }
        List<IPSNode> Children { get; }
        PSSite Site { get; set; }
        EventBroker Events { get; }
        string ProjectUrl { get; }
        string RelatedUrl { get; }
        PSProject ParentProject { get; }
        PSPermissionType CurrentUserPermission { get; }
        void Expand();
        void Refresh();
        void ExecuteCommand(string cmd, object[] args);
        IPSNode GetChildByName(string name);
    }

    public abstract class PSNode : IPSNode
    {
        protected string _id;
        protected string _name;
        protected string _projectUrl;
        protected internal string _relatedUrl;
        protected IPSNode _parent;
        protected PSSite _site;
        protected bool _expanded;
        protected PSPermissionType _currentUserPermission;
        private List<IPSNode> _children = new List<IPSNode>();

        public virtual string Id
        {
            get { return _id; }
        }

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public abstract PSNodeType NodeType { get; }

        public IPSNode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// 子节点。集合类直接持有这个列表，所以展开时只清空、重填，不替换。
        /// </summary>
        public List<IPSNode> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// 未设置时取父节点的站点。
        /// </summary>
        public virtual PSSite Site
        {
            get
            {
                // Returns null only when neither this node nor any ancestor has a site set.
                if (_site == null && _parent != null)
                    return _parent.Site;
                return _site;
            }
            set { _site = value; }
        }

        public virtual EventBroker Events
        {
            // Needs a site somewhere up the chain; with none, Site is null and reading Events
            // fails.
            get { return Site.Events; }
        }

        public string ProjectUrl
        {
            get { return _projectUrl; }
        }

        public string RelatedUrl
        {
            get { return _relatedUrl; }
        }

        /// <summary>
        /// 所在的项目：项目本身，或向上找到的第一个项目。
        /// </summary>
        public virtual PSProject ParentProject
        {
            get
            {
                PSProject project = this as PSProject;
                if (project != null)
                    return project;
                // A node with no project at or above it returns null.
                return _parent == null ? null : _parent.ParentProject;
            }
        }

        public PSPermissionType CurrentUserPermission
        {
            get { return _currentUserPermission; }
        }

        public virtual void Expand()
        {
            // The base only records the flag; subclasses that load children override this.
            _expanded = true;
        }

        public virtual void Refresh()
        {
        }

        public virtual void ExecuteCommand(string cmd, object[] args)
        {
        }

        public IPSNode GetChildByName(string name)
        {
            foreach (IPSNode child in Children)
            {
                // Matching ignores case and looks only at children already loaded, returning the
                // first match or null; it does not call Expand.
                if (string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
                    return child;
            }
            return null;
        }

        public IPSNode GetChildByGuid(string guid)
        {
            foreach (IPSNode child in Children)
            {
                // Compares Id the same case-insensitive way, so a GUID matches in upper or lower
                // case.
                if (string.Equals(child.Id, guid, StringComparison.OrdinalIgnoreCase))
                    return child;
            }
            return null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
