using System;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>    
    /// Attribute comparer attaches to property.   
    /// </summary>   
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class PSPropertySortIndexAttribute : Attribute
    {

        /// <summary>
        /// Any int is allowed; lower values are listed first.
        /// </summary>
        private int _Index;//Defines the index.

        /// <summary>    
        /// Initial new instance of attribute comparer.  
        /// </summary>
        /// <param name="index">Defines the index.</param>
        public PSPropertySortIndexAttribute(Int32 index)
        {
            this._Index = index;
        }

        /// <summary>    
        /// Get the index    
        /// </summary>  
        public int Index
        {
            get
            {
                return this._Index;
            }
        }
    }
}
