/*
 * Keeps a list of SyncFolderConfig objects beside the MatchFolder elements of one parent node. Add
 * and Remove change both together and save the shared document after each. Enumeration and
 * indexing read only the list. The nested enumerator adapts the list's non-generic enumerator to
 * IEnumerable<SyncFolderConfig>.
 */
namespace DormeMex.ClientLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Collections;

    public class SyncFolderConfigCollection : IEnumerable<SyncFolderConfig>
    {
        private List<SyncFolderConfig> _list;
        private XmlNode _currentNode;

        public SyncFolderConfigCollection(XmlNode parent)
        {
            _currentNode = parent;
            _list = new List<SyncFolderConfig>();
            // The ".//" path matches MatchFolder elements at any depth below the parent, not only
            // its direct children.
            XmlNodeList folderList = _currentNode.SelectNodes(".//MatchFolder");
            foreach (XmlNode node in folderList)
            {
                _list.Add(new SyncFolderConfig(node));
            }
        }

        public void Add(SyncFolderConfig config)
        {
            _list.Add(config);
            _currentNode.AppendChild(config._node);
            config.Update();

            _currentNode.OwnerDocument.Save(UserSetting.ConfigPath);
        }

        public void Remove(SyncFolderConfig config)
        {
            _list.Remove(config);
            // The list entry is matched by reference, and XmlNode.RemoveChild requires the element
            // to be a direct child of the parent node.
            _currentNode.RemoveChild(config._node);
            _currentNode.OwnerDocument.Save(UserSetting.ConfigPath);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public SyncFolderConfig this[int index]
        {
            get { return _list[index]; }
        }

        #region IEnumerable Members

        /// <summary>
        /// The generic enumerator wraps the list's non-generic one and casts each Current to
        /// SyncFolderConfig.
        /// </summary>
        IEnumerator<SyncFolderConfig> IEnumerable<SyncFolderConfig>.GetEnumerator()
        {
            return new SyncFolderConfigCollectionEnumerator(this.GetEnumerator());
        }

        /// <summary>
        /// Returns the list's enumerator as IEnumerator. A foreach over a variable of this class
        /// type binds to this public method, so its items arrive as object and are cast by the loop
        /// variable.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        private class SyncFolderConfigCollectionEnumerator : IEnumerator<SyncFolderConfig>
        {
            private IEnumerator _enumerator;

            public SyncFolderConfigCollectionEnumerator(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }

            #region IEnumerator<SyncFolderConfig> Members

            public SyncFolderConfig Current
            {
                get { return (SyncFolderConfig)_enumerator.Current; }
            }

            #endregion

            #region IDisposable Members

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

            /// <summary>
            /// MoveNext and Reset forward to the list enumerator, which throws
            /// InvalidOperationException if the list changed during enumeration.
            /// </summary>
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
    }
}
