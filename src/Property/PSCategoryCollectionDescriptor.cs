/*
 * Presents one entry of a PSCategoryCollection, chosen by index, as a read-only property named "#"
 * followed by the index, for use where PropertyDescriptors list values. The shown name is the
 * entry's CategoryName, and the value is the entry itself.
 */
using System;
using System.ComponentModel;
using DormeMex.Common;

namespace DormeMex.ClientLibrary.Property
{
    internal class PSCategoryCollectionDescriptor : PropertyDescriptor
    {
        PSCategoryCollection collection;
        int index = -1;
        /// <summary>
        /// Example: idx 2 gives the property name "#2".
        /// </summary>
        public PSCategoryCollectionDescriptor(PSCategoryCollection coll, int idx)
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
            get { return typeof(string); }
        }

        /// <summary>
        /// The component argument is ignored; the value always comes from the stored collection and
        /// index.
        /// </summary>
        public override object GetValue(object component)
        {
            return collection[index];
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Reads the entry on every call, so the index must still be valid in the collection.
        /// </summary>
        public override Type PropertyType
        {
            get { return collection[index].GetType(); }
        }

        public override void ResetValue(object component)
        {
            throw new NotImplementedException();
        }

        public override void SetValue(object component, object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports that the value never needs to be serialized.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override string DisplayName
        {
            get
            {
                return collection[index].CategoryName;
            }
        }
    }
}
