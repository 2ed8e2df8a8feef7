/*
 * Turns an "instancelist" XML reply into a list of PSWorkflowInstance objects, one for each child
 * node, and lets callers enumerate and count them. Both filling constructors go through
 * ParseXmlNode, which also creates the WebServiceHelper that Dispose releases. An empty reply
 * yields an empty list. The owner-based constructor also gives each instance the owner's task, so
 * the instance does not look the task up by id.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DormeMex.Common;
using System.Collections;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// The collection is its own enumerator; GetEnumerator returns a copy with its own position, so
    /// nested or concurrent enumerations do not interfere with each other.
    /// </summary>
    public class PSWorkflowInstanceCollection : IEnumerator, IDisposable , IEnumerable<PSWorkflowInstance>
    {

        /// <summary>
        /// Created in ParseXmlNode even when the XML is empty; only the parameterless constructor
        /// leaves it null.
        /// </summary>
        private WebServiceHelper _helper;

        #region constructors

        public PSWorkflowInstanceCollection() { }

        /// <summary>
        /// Every child node is handed to PSWorkflowInstance, which throws ArgumentException for one
        /// not named "instance". Such a node ends the whole construction.
        /// </summary>
        internal PSWorkflowInstanceCollection(string xml, PSSite site)
        {
            XmlNode node = ParseXmlNode(xml, site);
            if (node == null) return;
            PSWorkflowInstance inst;
            foreach (XmlNode n in node.ChildNodes)
            {
                inst = new PSWorkflowInstance(n, site);
                _items.Add(inst);
            }
        }
        /// <summary>
        /// The helper is created before the empty check. A root not named "instancelist" throws a
        /// plain Exception, and malformed text throws in LoadXml.
        /// </summary>
        private XmlNode ParseXmlNode(string xml, PSSite site)
        {
            _helper = new WebServiceHelper(site.Url);
            
            if (string.IsNullOrEmpty(xml))
                return null;
            
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode node = doc.DocumentElement;
            if (node.Name != "instancelist")
                throw new Exception(Resources.StringInformationRes.WorkflowInsListDataIllegal);
            
            return node;
        }

        /// <summary>
        /// Setting Task on each instance skips its own lookup by id. If parent.Task is null, the
        /// instance still looks the task up lazily.
        /// </summary>
        internal PSWorkflowInstanceCollection(string xml, IPSWorkflowInstanceOwner parent)
        {
            XmlNode node = ParseXmlNode(xml, parent.Site);
            if (node == null) return;
            PSWorkflowInstance inst;
            foreach (XmlNode n in node.ChildNodes)
            {
                inst = new PSWorkflowInstance(n, parent.Site);
                inst.Task = parent.Task;
                _items.Add(inst);
            }
        }
        #endregion

        #region enumerator
        /// <summary>
        /// MemberwiseClone copies only this reference, so enumerator clones share this list and the
        /// helper; only _position is separate.
        /// </summary>
        List<PSWorkflowInstance> _items = new List<PSWorkflowInstance>();
        /// <summary>
        /// -1 means before the first item. Reading Current there throws from the List indexer.
        /// </summary>
        int _position = -1;

        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        #region IEnumerator Members

        public object Current
        {
            get { return _items[_position]; }
        }

        /// <summary>
        /// Advances only while a next index exists. Example: with 3 items, the calls return true at
        /// positions 0, 1 and 2, then false, and the position stays at 2.
        /// </summary>
        public bool MoveNext()
        {
            if (_position < _items.Count - 1)
            {
                _position++;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            _position = -1;
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns a copy of this instance with its own position.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Reset acts on the clone only, so the position of this instance is unchanged.
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }

        #endregion


        #region IDisposable Members
        private bool _disposed;
        /// <summary>
        /// Only the helper is released, on the disposing path; the flag is set on every call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_helper != null)
                        _helper.Dispose();
                }
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IEnumerable<PSWorkflowInstance> Members
        /// <summary>
        /// Typed wrapper over a non-generic enumerator copy; Reset and MoveNext act on the copy's
        /// own position.
        /// </summary>
        private class PSWorkflowInstanceCollectionEnumerator :
            IEnumerator<PSWorkflowInstance>
        {
            private IEnumerator _enumerator;
            public PSWorkflowInstanceCollectionEnumerator(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }
            #region IEnumerator<PSWorkflowInstance> Members

            public PSWorkflowInstance Current
            {
                get { return (PSWorkflowInstance)_enumerator.Current; }
            }
            #endregion

            #region IDisposable Members

            /// <summary>
            /// Only suppresses finalization; the wrapped clone is not disposed.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            #endregion
        }

        /// <summary>
        /// Each call wraps a fresh clone, so separate typed enumerations keep independent
        /// positions.
        /// </summary>
        IEnumerator<PSWorkflowInstance> IEnumerable<PSWorkflowInstance>.GetEnumerator()
        {
            return new PSWorkflowInstanceCollectionEnumerator(GetEnumerator());
        }

        #endregion
        #endregion
    }

}
