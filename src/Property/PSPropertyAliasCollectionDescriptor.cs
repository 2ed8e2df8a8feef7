/*
 * Presents one entry of a PSPropertyAliasCollection, chosen by index, as a read-only property
 * named "#" followed by the index. The entry object itself is the value, and its shown name
 * combines the alias text with its culture code. The component passed to the getters is ignored;
 * every lookup goes to the stored collection and index.
 */
using System;
using System.ComponentModel;
using DormeMex.Common;

namespace DormeMex.ClientLibrary.Property
{
    internal class PSPropertyAliasCollectionDescriptor : PropertyDescriptor
    {

        PSPropertyAliasCollection collection;
        int index = -1;
        /// <summary>
        /// Example: idx 0 gives the property name "#0", with no attributes passed to the base.
        /// </summary>
        public PSPropertyAliasCollectionDescriptor(PSPropertyAliasCollection coll, int idx)
            : base("#" + idx.ToString(System.Globalization.CultureInfo.CurrentCulture), null)
        {
            this.collection = coll;
            this.index = idx;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { throw new NotImplementedException(); }
        }

        public override object GetValue(object component)
        {
            return collection[index];
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Reads the entry on each call, so an index past the end throws from the collection
        /// indexer.
        /// </summary>
        public override Type PropertyType
        {
            get 
            {
                return collection[index].GetType() ;
            }
        }

        public override void ResetValue(object component)
        {
            throw new NotImplementedException();
        }

        public override void SetValue(object component, object value)
        {
            throw new NotImplementedException();
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Example: DisPlayName "Title" and CultureCode "en-US" give "Title[en-US]".
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return string.Format(System.Globalization.CultureInfo.CurrentCulture,"{0}[{1}]", collection[index].DisPlayName, collection[index].CultureCode);
            }
        }

        public override string Description
        {
            get
            {
                return base.Description;
            }
        }
    }
}
