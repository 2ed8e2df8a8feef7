using System;
using System.Collections;
using System.Collections.Generic;

using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// The collection is its own non-generic enumerator; GetEnumerator hands out a copy with its
    /// own cursor, so two enumerations running at once over the same instance do not interfere.
    /// </summary>
    public class PSFileDiscussionCollection : IEnumerator,IEnumerable<PSFileDiscussion>
    {
        private PSFile _file;
        private List<PSFileDiscussion> _items;
        /// <summary>
        /// The cursor starts at -1, before the first item. MoveNext must be called before Current
        /// is read.
        /// </summary>
        private int pos = -1;

        /// <summary>
        /// Initial file discussion collection
        /// </summary>
        /// <param name="file">PSFile</param>
        public PSFileDiscussionCollection(PSFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(StringInformationRes.ParameterFileCanNotBeEmpty);
            }

            this._file = file;
            // The items are fetched once, when the collection is built. Later server changes are
            // not seen unless a new collection is created.
            this._items = this._file.GetFileDiscussions();
        }

        /// <summary>
        /// Get the file of the collection.
        /// </summary>
        public PSFile File
        {
            get
            {
                return this._file;
            }
        }

        /// <summary>
        /// Get the file discussion's list.
        /// </summary>
        public List<PSFileDiscussion> Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Get the number of file discussions.
        /// </summary>
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Add a file discussion
        /// </summary>
        /// <param name="discussion">The file discussion.</param>
        public void Add(PSFileDiscussion discussion)
        {
            if (discussion == null)
            {
                throw new ArgumentNullException(StringInformationRes.ParametersDiscussionCanNotBeEmpty);
            }
            
            // An empty title is sent as the localized "Untitled" text, and empty content is sent
            // as a single space. The server is never handed an empty string for either.
            string title = string.IsNullOrEmpty(discussion.Title) ? StringInformationRes.Untitled : discussion.Title;
            string content = string.IsNullOrEmpty(discussion.Content) ? " " : discussion.Content;
            WebServiceHelper helper = new WebServiceHelper(this._file.ProjectUrl);

            // This only posts to the server and never adds to _items. Count and the indexer stay
            // unchanged until the collection is rebuilt.
            string result = helper.PSStorageHelper.AddDiscuss(title, content, this._file.Version, this._file.Id, "");
            WebServiceHelper.HandleResult(result);
        }

        /// <summary>
        /// Determines whether the PSFileDiscussionCollection contains a specific value.
        /// </summary>
        /// <param name="value">The <see cref="System.Object"/> to locate in the PSFileDiscussionCollection.</param>
        public bool Contains(object value)
        {
            // A value that is not a PSFileDiscussion throws InvalidCastException. Matching uses
            // PSFileDiscussion.Equals, which compares by UniqueID.
            return _items.Contains((PSFileDiscussion)value);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the PSFileDiscussionCollection.
        /// </summary>
        /// <param name="value">The <see cref="System.Object"/> to remove from the PSFileDiscussionCollection.</param>
        /// <exception cref="System.ArgumentException">The value parameter is null or the value does not exist.</exception>
        public void Remove(object value)
        {
            // A null value or a non-discussion value becomes null here, so IndexOf returns -1 and
            // the branch below throws.
            PSFileDiscussion discussion = value as PSFileDiscussion;
            int index = _items.IndexOf(discussion);

            if (index < 0)
            {
                // This throws IndexOutOfRangeException, not ArgumentException as the summary says.
                throw new IndexOutOfRangeException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                 StringInformationRes.FileVersionNotExist, value));
            }
            // This only removes the item from the local list. Nothing is deleted on the server.
            this._items.Remove(discussion);
        }

        public PSFileDiscussion this[int index]
        {
            get { return _items[index]; }
        }

        #region IEnumerator members definition

        public object Current
        {
            // This throws if read before MoveNext or after MoveNext has returned false.
            get { return _items[pos]; }
        }

        public bool MoveNext()
        {
            // The bound is the live list count, so removing items during enumeration shortens the
            // walk.
            if (pos < Items.Count - 1)
            {
                pos++;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            pos = -1;
        }

        #endregion

        #region IEnumerable members definition

        public IEnumerator GetEnumerator()
        {
            // Every enumeration gets a copy with its own cursor over the same items, so a loop
            // already in progress is not restarted.
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }

        #endregion

        #region IEnumerable<PSFileDiscussion> Members
        IEnumerator<PSFileDiscussion> IEnumerable<PSFileDiscussion>.GetEnumerator()
        {
            // This wraps a copy with its own cursor to give typed access. The wrapper adds no
            // state of its own.
            return new PSFileDiscussionCollectionEnumerator(((IEnumerable)this).GetEnumerator());
        }
        #endregion

        /// <summary>
        ///  PSFileDiscussionCollection enumerator class.
        /// </summary>
        private class PSFileDiscussionCollectionEnumerator : IEnumerator<PSFileDiscussion>
        {

            private IEnumerator _enumerator;

            /// <summary>
            /// Initial the PSFileDiscussionCollectionEnumerator instance.
            /// </summary>
            /// <param name="enumerator">IEnumerator instance.</param>
            public PSFileDiscussionCollectionEnumerator(IEnumerator enumerator)
            {
                this._enumerator = enumerator;
            }

            #region IEnumerator members definition

            /// <summary>
            /// Get the current element to be enumerated.
            /// </summary>
            public PSFileDiscussion Current
            {
                get
                {
                    return (PSFileDiscussion)this._enumerator.Current;
                }
            }

            /// <summary>
            /// Clear all resource.
            /// </summary>
            public void Dispose()
            {
                // There is nothing to release; disposing does not reset the underlying cursor.
                GC.SuppressFinalize(this);
            }

            object IEnumerator.Current
            {
                get
                {
                    return this._enumerator.Current;
                }
            }
            
            /// <summary>
            /// Move to the next element.
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                return this._enumerator.MoveNext();
            }

            /// <summary>
            /// Reset enumeration.
            /// </summary>
            public void Reset()
            {
                this._enumerator.Reset();
            }

            #endregion

        }
    }
}
