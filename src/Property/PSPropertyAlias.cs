/*
 * Describes one localized alias of a property: a display name, a culture code and a description,
 * read from and written to an Alias XML element. The class implements ICustomTypeDescriptor so
 * that a property grid sees its properties through PSPropertyAliasDescriptor wrappers. These
 * forward reads, writes and display text to the standard descriptors while reporting every
 * property as writable and never needing serialization. Culture codes set through the property are
 * checked against the cultures .NET knows.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace DormeMex.ClientLibrary.Property
{
    [ComVisible(false)]
    [TypeConverter(typeof(PropertyAliasConverter))]
    public class PSPropertyAlias : ICustomTypeDescriptor
    {
        private string _DisPlayName;
        private string _CultureCode;
        private string _Description;

        [PSDisplayName("DisPlay_Name")]
        public string DisPlayName
        {
            get
            {
                return _DisPlayName;
            }
            set
            {
                _DisPlayName = value;
            }
        }

        [DefaultValue("zh-cn")]
        [PSDisplayName("Culture_Code")]
        public string CultureCode
        {
            get
            {
                return _CultureCode;
            }
            set
            {
                // Null, empty and unknown culture names are all rejected with the same localized
                // ArgumentException, and the stored code stays unchanged.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                        PSLocalizedHelper.GetLocalizedString("Format_Not_Supported"),
                        value),
                        PSLocalizedHelper.GetLocalizedString("Culture_Code"));
                }
                else
                {
                    try
                    {
                        // GetCultureInfo is called only to validate: it throws for a name .NET
                        // doesn't recognise, so the field is set only when it returns.
                        CultureInfo.GetCultureInfo(value);
                        _CultureCode = value;
                    }
                    catch
                    {
                        throw new ArgumentException(
                            string.Format(CultureInfo.CurrentCulture,
                            PSLocalizedHelper.GetLocalizedString("Format_Not_Supported"),
                            value),
                            PSLocalizedHelper.GetLocalizedString("Culture_Code"));
                    }
                }
            }
        }

        [PSDisplayName("Description")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }


        public PSPropertyAlias()
        {
            // Starts from the current UI culture name; the DefaultValue attribute only informs
            // designers and does not assign the field.
            _CultureCode = PSLocalizedHelper.UICultureInfo.Name;
        }

        public PSPropertyAlias(System.Xml.XmlNode node)
        {
            // Values go straight into the fields, so a Language value is not validated here; each
            // of the three attributes must exist or the Value access fails.
            this._DisPlayName = node.Attributes["Name"].Value;
            this._CultureCode = node.Attributes["Language"].Value;
            this._Description = node.Attributes["Description"].Value;
        }

        public string ToXml()
        {
            // Format items {0}, {1}, {2} are name, culture and description, laid out as Language,
            // Name, Description. A null value escapes to null and is written as an empty
            // attribute, so it reads back as an empty string.
            var sb = new StringBuilder();
            // Values are XML-escaped; the XML constructor reads them back unchanged.
            sb.AppendFormat("<Alias Language=\"{1}\" Name=\"{0}\" Description=\"{2}\" />\n",
                SecurityElement.Escape(this.DisPlayName), SecurityElement.Escape(this.CultureCode), SecurityElement.Escape(this.Description));
            return sb.ToString();
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Returns this so the wrapped descriptors get and set values on the alias itself.
            return this;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored and every property is returned.
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // The standard descriptors are taken by type rather than instance, so this method is
            // not re-entered; each one is wrapped and bound to this alias.
            PropertyDescriptorCollection orgProps = TypeDescriptor.GetProperties(this.GetType());
            PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor p in orgProps)
            {
                PSPropertyAliasDescriptor newProp = new PSPropertyAliasDescriptor(p, this);
                newProps.Add(newProp);
            }
            return newProps;
        }
    }

    internal class PSPropertyAliasDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private System.ComponentModel.PropertyDescriptor innerDescriptor;

        private PSPropertyAlias Property;

        public PSPropertyAliasDescriptor(System.ComponentModel.PropertyDescriptor descriptor, PSPropertyAlias property)
            : base(descriptor.Name, null)
        {
            // Every member except IsReadOnly and ShouldSerializeValue forwards to the wrapped
            // descriptor.
            this.innerDescriptor = descriptor;
            this.Property = property;
        }

        public override bool CanResetValue(object component)
        {
            return this.innerDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get
            {
                return this.innerDescriptor.ComponentType;
            }
        }

        public override object GetValue(object component)
        {
            return this.innerDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            // Always reported writable, so the grid lets the user edit each property.
            get { return false; }
        }

        public override Type PropertyType
        {
            get
            {
                return this.innerDescriptor.PropertyType;
            }
        }

        public override void ResetValue(object component)
        {
            this.innerDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            // Exceptions from the wrapped setter, such as CultureCode's ArgumentException, reach
            // the caller unchanged.
            try
            {
                this.innerDescriptor.SetValue(component, value);
            }
            catch
            {
                throw;
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always false, so designers never treat a value as needing to be serialized.
            return false;
        }

        public override string DisplayName
        {
            get
            {
                return this.innerDescriptor.DisplayName;
            }
        }

        public override string Category
        {
            get
            {
                return this.innerDescriptor.Category;
            }
        }

        public override string Description
        {
            get
            {
                return this.innerDescriptor.Description;
            }
        }
    }
}
