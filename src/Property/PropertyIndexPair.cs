using System;

namespace DormeMex.ClientLibrary.Property
{

    /// <summary>    
    /// Attribute index pair.  
    /// </summary>
    internal class PropertyIndexPair : IComparable
    {

        // Defines the index.
        private int _index;

        // Defines the name
        private string _name;

        /// <summary>    
        /// Get the name.  
        /// </summary>  
        public string Name
        {
            get
            {
                return this._name;
            }
        }

        /// <summary>    
        /// Initailizes the pair. 
        /// </summary>
        /// name:The name of the attribute.
        /// index:Defines the index.
        public PropertyIndexPair(string name, int index)
        {
            this._index = index;
            this._name = name;
        }

        /// <summary>    
        /// Compare to others. 
        /// </summary>
        /// obj:Other property.
        /// <returns>Equal return 0.</returns>
        public int CompareTo(object obj)
        {
            // Comparing to a non-PropertyIndexPair throws InvalidCastException, and comparing to
            // null throws NullReferenceException.
            int compareToIndex = ((PropertyIndexPair)obj)._index;
            if (compareToIndex == this._index)
            {
                string compareToName =  ((PropertyIndexPair)obj)._name;
                // Equal indexes fall back to a case-insensitive name order, so the sort is
                // deterministic; "alpha" comes before "Beta".
                return String.Compare(this._name, compareToName, StringComparison.OrdinalIgnoreCase);
            }
            else if (compareToIndex > this._index)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
