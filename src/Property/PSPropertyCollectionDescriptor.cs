/*
 * Presents one entry of a PSPropertyCollection, chosen by index, as a read-only property named "#"
 * followed by the index. Whether the entry can be designed decides what is exposed: the entry
 * object itself or just its PropertyName string. DisplayName and Description return empty text
 * when the index is at or past Count.
 */
using System;
using System.ComponentModel;
using DormeMex.Common;

namespace DormeMex.ClientLibrary.Property
{
    internal class PSPropertyCollectionDescriptor : PropertyDescriptor 
    {

        PSPropertyCollection collection;
        int index = -1;
        public PSPropertyCollectionDescriptor(PSPropertyCollection coll, int idx)
            : base("#" + idx.ToString(System.Globalization.CultureInfo.CurrentCulture), null)
        {
            this.collection = coll;
            this.index = idx;
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns the entry object when CanDesign is set, otherwise only its name. PropertyType
        /// makes the same choice, so the declared type matches the returned value.
        /// </summary>
        public override object GetValue(object component)
        {
            if (collection[index].CanDesign) 
                return collection[index];
            else
                return collection[index].PropertyName;
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            get 
            {
                if(collection[index].CanDesign) 
                    return collection[index].GetType();
                else
                    return typeof(string);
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
        /// Only the upper bound is checked; a negative index still reaches the collection indexer.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if ( index >= collection.Count)
                    return string.Empty;
                return collection[index].PropertyName;
            }
        }

        /// <summary>
        /// A property that is not inherited uses the base description. An inherited one formats the
        /// InheritedFrom resource with the entry's Baseclass.
        /// </summary>
        public override string Description
        {
            get
            {
                if (index >= collection.Count)
                    return string.Empty;
                if (!collection[index].ISInherit)
                    return base.Description;
                
                return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resources.StringInformationRes.InheritedFrom, collection[index].Baseclass);
            }
        }
    }
}
