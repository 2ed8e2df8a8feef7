using System;
using System.Collections;
using System.ComponentModel;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>    
    /// A class in which can reorder the properties.
    /// </summary>   
    internal class PropertySortedTypeConverter : ExpandableObjectConverter
    {
        /// <summary>    
        /// Override the function.
        /// </summary>  
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>    
        /// Override the function.
        /// </summary>  
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {

            // Get the properties
            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(value, attributes);

            // Create the array
            ArrayList properties = new ArrayList();

            // Properties without the sort attribute get index 0, so they sort together with any
            // property explicitly given index 0.
            foreach (PropertyDescriptor descriptor in descriptors)
            {
                // Get the "PSPropertySortIndex" attribute
                Attribute attribute = descriptor.Attributes[typeof(PSPropertySortIndexAttribute)];
                if (attribute != null)
                {
                    // Record the name and index
                    PSPropertySortIndexAttribute sortIndexAttribute = (PSPropertySortIndexAttribute)attribute;
                    properties.Add(new PropertyIndexPair(descriptor.Name, sortIndexAttribute.Index));
                }
                else
                {
                    // If no "PSPropertySortIndex" attribute, use 0 instead.
                    properties.Add(new PropertyIndexPair(descriptor.Name, 0));
                }
            }

            // Do sorting
            properties.Sort();
            
            // Build a string list of the sorted names.
            ArrayList orderedNames = new ArrayList();
            foreach (PropertyIndexPair property in properties)
            {
                orderedNames.Add(property.Name);
            }

            // Pass in the ordered list for the PropertyDescriptorCollection to sort by.
            return descriptors.Sort((string[])orderedNames.ToArray(typeof(string)));
        }
    }
}
