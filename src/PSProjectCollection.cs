/*
 * Presents only the PSProject entries of a parent object's Children list. The constructor expands
 * the parent and keeps a reference to that same list, so projects added or removed here change the
 * parent's children too. Counting, positional indexing and enumeration all walk the full list and
 * skip other node types. Name lookup ignores case. EmptyPSProjectCollection forbids creating
 * projects under its owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DormeMex.ClientLibrary.Resources;
using DormeMex.Common;
namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// A project-only view over the parent's children, which may also hold other node types. It is
    /// its own enumerator; GetEnumerator returns a copy with its own position, so two enumerations
    /// at once do not disturb each other.
    /// </summary>
    public class PSProjectCollection : IPSProjectCollection, IEnumerator, IEnumerable<PSProject>, IEnumerable
    {
        private int position = -1;
        private PSObject _parent;
        /// <summary>
        /// Same list object as the parent's Children, not a copy.
        /// </summary>
        private List<IPSNode> _items;

        internal PSProjectCollection(PSObject parent)
        {
            this._parent = parent;
            _parent.Expand();
            this._items = this._parent.Children;
        }
        /// <summary>
        /// Creates the project on the server, builds the local PSProject from the XML the server
        /// returns, and appends it to the shared list.
        /// </summary>
        internal virtual PSProject Add(string name)
        {
            WebServiceHelper helper = new WebServiceHelper(Parent.ProjectUrl);
            string xmlStr = helper.PSStorageHelper.CreateProject(name);
            WebServiceHelper.HandleResult(xmlStr);
            PSProject newProject = new PSProject(xmlStr, Parent);
            this._items.Add(newProject);
            return newProject;
        }
        //<summary>
        //The amount of projects.
        //</summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (IPSNode node in _items)
                {
                    if (node.NodeType == PSNodeType.Project)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        //<summary>
        //Add a project to the project list.
        //</summary>
        public PSProject Add(PSProject value)
        {
            // The passed instance is only a template. The project is created by name, its extend
            // properties are copied and updated on the server, and the newly created instance is
            // returned instead of value.
            value.Site = this.Parent.Site;
            PSProject tempProject = this.Add(value.Name);
            if (value.ExtendProperties != null)
            {
                tempProject.ExtendProperties = value.ExtendProperties;
                tempProject.ExtendProperties.Update();
            }
            value = tempProject;
            return value;
        }

        //<summary>
        //If the project contains already.
        //</summary>
        public bool Contains(string name)
        {
            if (this.GetProjectByName(name) != null)
                return true;
            else
                return false;
        }

        //<summary>
        //Parent element of PSProject.
        //</summary>
        public PSObject Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        //<summary>
        //Remove a PSProject instance.
        //</summary>
        public void Remove(PSProject value)
        {
            // Throws IndexOutOfRangeException with a message if the project is not in this list.
            // The local entry is removed only when the server-side Delete reports success.
            int index = _items.IndexOf(value);
            if (index < 0)
                throw new IndexOutOfRangeException(string.Format(CultureInfo.CurrentCulture,
                    StringInformationRes.ProjectDoesNotExist, value.ToString()));
            if (value.Delete())
            {
                this._items.Remove(value);
            }
        }
        //<summary>
        //Use index of an array to get project instance.
        //</summary>
        public PSProject this[int index]
        {
            get
            {
                // tempIndex counts the projects seen so far. Example: with items [folder,
                // ProjectA, file, ProjectB] and index 1, tempIndex reaches 0 at ProjectA and 1 at
                // ProjectB, so ProjectB is returned; index 2 runs off the end and throws.
                int tempIndex = -1;
                if (index < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                for (int i = 0; i < this._items.Count; i++)
                {
                    if (this._items[i].NodeType == PSNodeType.Project)
                    {
                        tempIndex++;
                    }
                    if (tempIndex == index)
                    {
                        return this._items[i] as PSProject;
                    }
                }
                throw new IndexOutOfRangeException();
            }
        }

        //<summary>
        //Use the project name to get project instance.
        //</summary>
        public PSProject this[string name]
        {
            get
            {
                return GetProjectByName(name);
            }
        }

        /// <summary>
        /// Reads Parent.Children, which is the same list as _items unless Parent has been
        /// reassigned. Returns the first project whose name matches, ignoring case, or null.
        /// </summary>
        private PSProject GetProjectByName(string name)
        {
            foreach (IPSNode node in this.Parent.Children)
            {
                PSProject project = node as PSProject;
                if (project != null && node.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return project;
                }
            }
            return null;
        }

        /// <summary>
        /// MemberwiseClone copies the position field but shares the _items list.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Every GetEnumerator call returns a copy with its own position.
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }

        public object Current
        {
            get
            {
                try
                {
                    return this._items[position] as PSProject;
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        public bool MoveNext()
        {
            // Skips nodes that are not projects. With [folder, ProjectA], the first call moves
            // position to 1 and returns true, and the next call returns false.
            while (position < _items.Count - 1)
            {
                position++;
                if (this._items[position] is PSProject) return true;
            }
            return false;
        }

        public void Reset()
        {
            this.position = -1;
        }

        /// <summary>
        /// This iterator walks _items on its own and never touches the position field.
        /// </summary>
        IEnumerator<PSProject> System.Collections.Generic.IEnumerable<PSProject>.GetEnumerator()
        {
            foreach (IPSNode node in this._items)
            {
                PSProject project = node as PSProject;
                if (project != null) yield return project;
            }
        }

    }

    /// <summary>
    /// Its base constructor still expands the owner. The public Add(PSProject) goes through
    /// Add(string), so both throw here.
    /// </summary>
    public class EmptyPSProjectCollection: PSProjectCollection
    {
        public EmptyPSProjectCollection(PSObject owner):base(owner)
        {
        }
        internal override PSProject Add(string name)
        {
            throw new InvalidOperationException(StringInformationRes.NonProjectContainCanNotAddSub);
        }
    }
}
