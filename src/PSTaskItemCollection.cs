using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// The PSTaskItemCollection class represents a collection of PSTaskItem objects.
    /// </summary>
    public class PSTaskItemCollection: IEnumerator,IEnumerable<PSTaskItem>
    {
        #region Private Fields

        /// <summary>
        /// Binds with the Parent Property, which is the parent of the collection.
        /// </summary>
        private PSTaskObject _parent;
        /// <summary>
        /// A list of PSTaskItem objects in current collection object
        /// </summary>
        private List<IPSNode> _items = new List<IPSNode>();
        /// <summary>
        /// Used temporarily when using the reflection to fill the list of objects.
        /// </summary>
        private int _position = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// The collection shares the parent's Children list, so changes show up in both directions.
        /// </summary>
        public PSTaskItemCollection(PSTaskObject parent)
        {
            _parent = parent;
            _items = parent.Children;
        }

        /// <summary>
        /// Items built here have no _parent, so the Add overloads cannot be used on this
        /// collection.
        /// </summary>
        public PSTaskItemCollection(string xml, PSSite site)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            XmlNodeList nodes = document.SelectNodes("//PSTaskItems/PSTaskItem");
            foreach (XmlNode node in nodes)
            {
                PSTaskItem item = new PSTaskItem(node, site);               
                _items.Add(item);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add a task item into the task folder
        /// </summary>
        /// <param name="name">Name of the task items to add</param>
        /// <param name="type">Type of the task items to add</param>
        /// <param name="state">State of the task items to add</param>
        /// <param name="percent">Percent Acompished of the task items to add</param>
        /// <param name="priority">Priority if the task items to add</param>
        /// <param name="startTime">Start time of the task items to add</param>
        /// <param name="endTime">End time of the task items to add</param>
        /// <param name="description">Description of the task items to add</param>
        /// <returns>Return the object of task item that added</returns>
        public PSTaskItem Add(string name, int type, int state, float percent, int priority, DateTime startTime, DateTime endTime, string description, List<IPSMember> assignedUsers, PSWorkflowTemplate template)
        {
            // Added fires only from this overload; the overload that takes no template fires no
            // event.
            PSTaskItem taskItem = this.Add(name, type, state, percent, priority, startTime, endTime, description, assignedUsers);
            if (template != null)
            {
                taskItem.AddWorkflowInstanceTemplate(template);
            }
            this._parent.Events.FireAdded(taskItem);
            return taskItem;
        }

        public PSTaskItem Add(string name, int type, int state, float percent, int priority, DateTime startTime, DateTime endTime, string description, List<IPSMember> assignedUsers, string templateGuid)
        {
            // Looks the template up by GUID on the site; a miss is passed on as null and no
            // workflow is linked.
            PSWorkflowTemplate template;
            this._parent.Site.WorkflowTemplates.TryGetValue(templateGuid, out template);
            return this.Add(name, type, state, percent, priority, startTime, endTime, description, assignedUsers, template);
        }

        public PSTaskItem Add(string name, int type, int state, float percent, int priority, DateTime startTime, DateTime endTime, string description, List<IPSMember> assignedUsers)
        {
            // The name check ignores case, matching GetTaskItemByName.
            if (this[name] != null)
            {
                //args[0] is the parent url  of the existed task item
                PSTaskItem i = this[name];
                string msg = string.Format(CultureInfo.CurrentCulture, StringInformationRes.TaskNameAlreadyExists, i.RelatedUrl);
                throw new PSException(PSExceptionType.SameNameItemAlreadyExist, msg);
            }

            WebServiceHelper helper = new WebServiceHelper(_parent.ProjectUrl);
        
            string memsStr = PSTaskItem.GetMembersString(assignedUsers);
            // The member list is sent as the same PSObjectMembers XML that Update sends.
            string xml = helper.PSStorageHelper.AddTaskItem(_parent.RelatedUrl, name, type.ToString(CultureInfo.CurrentCulture), 
                                                            state.ToString(CultureInfo.CurrentCulture), percent.ToString(CultureInfo.CurrentCulture), 
                                                            priority.ToString(CultureInfo.CurrentCulture),
                                                            startTime.ToString(CultureInfo.CurrentCulture), 
                                                            endTime.ToString(CultureInfo.CurrentCulture), 
                                                            description, memsStr);
            WebServiceHelper.HandleResult(xml);
            PSTaskItem item=new PSTaskItem(xml, this._parent);
            this._items.Add(item);
            return item;
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Returns the Item at the specified collection index
        /// </summary>
        public PSTaskItem this[int index]
        {
            get
            {
                // The index counts only task items, skipping other children; e.g. in [folder,
                // item, item], index 1 is the second item.
                int count = -1;
    
                if (index < 0) throw new ArgumentOutOfRangeException(DormeMex.ClientLibrary.Resources.StringInformationRes.IndexCrossborder);
                foreach (PSTaskObject t in this._items)
                {
                    if (t is PSTaskItem)
                        count++;
                    if (count == index)
                        return (PSTaskItem)t;
                }
                throw new ArgumentOutOfRangeException(DormeMex.ClientLibrary.Resources.StringInformationRes.IndexCrossborder);
            }
        }

        /// <summary>
        /// Returns the task item with the specified name
        /// </summary>
        public PSTaskItem this[string name]
        {
            get
            {
                return this.GetTaskItemByName(name);
            }
        }

        /// <summary>
        /// Returt the task item with specified name
        /// </summary>
        private PSTaskItem GetTaskItemByName(string name)
        {
            PSTaskItem item = null;
            foreach (PSTaskObject t in this._items)
            {
                // The first case-insensitive name match wins.
                if (t is PSTaskItem && t.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    item = t as PSTaskItem;
                    break;
                }
            }

            return item;
        }
        #endregion

        #region IEnumerable Methods

        /// <summary>
        /// Mismatched positions surface as InvalidCastException, not as the exception the
        /// enumerator contract expects.
        /// </summary>
        public object Current
        {
            get
            {
                try
                {
                    return this._items[this._position] as PSTaskItem;
                }
                catch
                {
                    throw new InvalidCastException();
                }
            }
        }

        public bool MoveNext()
        {
            // Skips children that are not task items, stopping on the next one.
            while (this._position < this._items.Count - 1)
            {
                this._position++;
                if (this._items[this._position] is PSTaskItem)
                {
                    return true;
                }
            }

            return false;
        }

        public void Reset()
        {
            this._position = -1;
        }

        /// <summary>
        /// Returns a shallow copy of the collection with its own position, so nested or concurrent
        /// enumerations do not disturb each other.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }

        #region Implementation of System.Collections.Generic.IEnumerable<PSTaskItem>

        /// <summary>
        /// Wraps a new enumerator, so typed enumeration has its own position.
        /// </summary>
        IEnumerator<PSTaskItem> IEnumerable<PSTaskItem>.GetEnumerator()
        {
            return new PSTaskItemCollectionEnumerator(this.GetEnumerator());
        }
        #endregion

        private class PSTaskItemCollectionEnumerator : IEnumerator<PSTaskItem>
        {
            private IEnumerator _enumerator;

            public PSTaskItemCollectionEnumerator(IEnumerator enumerator)
            {
                this._enumerator = enumerator;
            }

            #region Implementation of IEnumerator<PSTaskItem>

            public PSTaskItem Current
            {
                get { return (PSTaskItem)this._enumerator.Current; }
            }

            #endregion

            #region Implementation of IDisposable

            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            #endregion

            #region Implementation of IEnumerator

            object IEnumerator.Current
            {
                get { return this._enumerator.Current; }
            }

            public bool MoveNext()
            {
                return this._enumerator.MoveNext();
            }

            public void Reset()
            {
                this._enumerator.Reset();
            }
            #endregion
        }

        #endregion
    }
}
