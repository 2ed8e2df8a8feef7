/*
 * Holds the versions of one PSFile, loaded once when the collection is built from that file's
 * version list, and offers indexed access, lookup and removal over that in-memory list.
 * Enumeration comes in two forms: the non-generic cursor lives on the collection itself, and each
 * GetEnumerator call hands out a shallow clone so every loop gets its own position over the shared
 * list; the generic form wraps one of those clones. Add, Clear and Remove change only this list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;
namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// folder file version collection
    /// </summary>
    public class PSFileVersionCollection :IEnumerator, IEnumerable<PSFileVersion>
    {
        #region field
        private PSFile _file;
        private List<PSFileVersion> _items;
        #endregion

        public PSFile File
        {
            get
            {
                return _file;
            }
        }
        /// <summary>
        /// Returns the live backing list, not a copy, so changes made through it are seen by the
        /// indexer, Count and any loop started afterwards.
        /// </summary>
        public List<PSFileVersion> Items
        {
            get
            {
                return _items;
            }
        }
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        #region constructor
        
        internal PSFileVersionCollection(PSFile file)
        {
            if (file == null)
            {
                throw new System.ArgumentNullException(DormeMex.ClientLibrary.Resources.StringInformationRes.ParameterFileCanNotBeEmpty);
            }
            _file = file;
            // The list is filled only here; nothing in this class reloads it, so later changes on
            // the server show up only in a newly built collection.
            _items = _file.GetFileVersions();
           
        }


        #endregion
        
        #region public method

        /// <summary>
        /// Gets one the PSF file version through index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public PSFileVersion this[int index]
        {
            get
            {
                return _items[index];
            }
        }

        internal void Add(PSFileVersion value)
        {
            _items.Add(value);
        }
        internal void Clear()
        {
            _items.Clear();
        }
        public bool Contains(PSFileVersion value)
        {
            // Matching uses PSFileVersion.Equals, which compares only ID, so a separately built
            // version object with the same ID counts as contained.
            return _items.Contains(value);
        }
        public void Remove(PSFileVersion value)
        {
            int index = _items.IndexOf(value);
            // IndexOf uses the same ID-only equality; a miss raises IndexOutOfRangeException whose
            // message names the version by its Label, which is what ToString returns.
            if (index<0)
            {
                CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                string fileNotExist = DormeMex.ClientLibrary.Resources.StringInformationRes.FileVersionNotExist;
                throw new IndexOutOfRangeException(string.Format(culture, fileNotExist, value.ToString()));
            }
            _items.Remove(value);
        }
        

        #endregion


        #region Implement "IEnumerator"

        /// <summary>
        /// The cursor starts before the first item; -1 means MoveNext has not been called yet.
        /// </summary>
        private int pos = -1;
        /// <summary>
        /// Each call gives a copy with its own cursor over the same items, so two loops over the
        /// same collection, nested or interleaved, do not disturb each other.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            // The clone copies whatever position this instance's own cursor holds, so it must be
            // reset before it is handed out.
            enumerator.Reset();
            return enumerator;
        }

        public object Current
        {
            get
            {
                // Before the first MoveNext, or after MoveNext has returned false, pos lies
                // outside the list and the List indexer throws ArgumentOutOfRangeException.
                return _items[pos];
            }
        }

        public bool MoveNext()
        {
            // Count is read on every call, so adding or removing items mid-loop changes what is
            // visited instead of throwing. Example: with 3 items pos goes -1, 0, 1, 2 and the
            // fourth call returns false; with 0 items the test -1 < -1 fails at once.
            if (pos < _items.Count - 1)
            {
                pos++;
                return true;
            }
            else
            {
                return false;
            }

        }

        public void Reset()
        {
            pos = -1;
        }

        #endregion

        #region "note:for intellisence"
        /// <summary>
        /// Wraps the non-generic enumerator, so the generic form also has a cursor of its own.
        /// </summary>
        System.Collections.Generic.IEnumerator<PSFileVersion> IEnumerable<PSFileVersion>.GetEnumerator()
        {
            return new PSFileVersionCollectionEnumerator(GetEnumerator());
        }

        class PSFileVersionCollectionEnumerator : IEnumerator<PSFileVersion>
        {
            IEnumerator _enumerator;
            public PSFileVersionCollectionEnumerator(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }
            public PSFileVersion Current
            {
                get
                {
                    return (PSFileVersion)_enumerator.Current;
                }
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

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
        }
        #endregion

    }

}
