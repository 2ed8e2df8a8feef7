/*
 * Defines one extended property, built either from reflection defaults or from a Property XML
 * element, edited through a property grid, then validated and written back as the same kind of
 * element. The XML constructor parses name, type, permission levels, default and flags, and builds
 * the alias collection and constraint; the category-aware constructor adds category and
 * inheritance state on top. ToXml runs CheckError unless told to ignore failures, then emits
 * attributes followed by alias and constraint XML. The ICustomTypeDescriptor members serve
 * designers, and GetProperties narrows the editable set when CanDesign is false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Xml;
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;
using System.Reflection;
using System.Globalization;
using System.Security;

namespace DormeMex.ClientLibrary.Property
{
    [System.Runtime.InteropServices.ComVisible(false)]
    [TypeConverter(typeof(PropertyConverter))]
    public class PSPropertyBase : ICustomTypeDescriptor
    {


        /// <summary>
        /// Applies the DefaultValueAttribute of every public property through reflection, including
        /// those declared on a derived type. Here that sets PropertyType, which also creates an
        /// empty constraint, plus CanSearch to True, WriteToLog to False, ReadLevel, WriteLevel,
        /// DesignLevel and CanDesign. The XML constructors do not chain to this one, so they
        /// receive none of these defaults.
        /// </summary>
        public PSPropertyBase()
        {
            foreach (PropertyInfo property in this.GetType().GetProperties())
            {
                if (property.GetCustomAttributes(typeof(DefaultValueAttribute), true).Length > 0)
                {
                    object value = ((DefaultValueAttribute)property.GetCustomAttributes(typeof(DefaultValueAttribute), true).GetValue(0)).Value;
                    property.SetValue(this, value, null);
                }
            }
        }

        /// <summary>
        /// Requires a Name attribute; without one the first line throws. The alias collection built
        /// here replaces the empty one from the field initializer.
        /// </summary>
        public PSPropertyBase(XmlNode node)
        {
            _PropertyName = node.Attributes["Name"].Value;
            _Aliases = new PSPropertyAliasCollection(node.SelectNodes("Aliases/Alias"));
            try
            {
                // Chinese labels for the four types are accepted alongside the enum member names,
                // so both "数值" and "Numeric" give PSPropertyType.Numeric; other text goes through
                // case-sensitive Enum.Parse.
                switch (node.Attributes["PropertyType"].Value)
                {
                    case "字符串":
                        _PropertyType = PSPropertyType.String;
                        break;
                    case "枚举":
                        _PropertyType = PSPropertyType.Enum;
                        break;
                    case "日期":
                        _PropertyType = PSPropertyType.DateTime;
                        break;
                    case "数值":
                        _PropertyType = PSPropertyType.Numeric;
                        break;
                    default:
                        _PropertyType = (PSPropertyType)Enum.Parse(typeof(PSPropertyType), node.Attributes["PropertyType"].Value);
                        break;
                }
                // A missing WriteLevel defaults to Contributor and a missing ReadLevel to Read,
                // matching the DefaultValue attributes declared on those properties.
                _WriteLevel = node.Attributes["WriteLevel"] != null ? (PSPermissionType)Enum.Parse(typeof(PSPermissionType), node.Attributes["WriteLevel"].Value) : PSPermissionType.Contributor;
                _ReadLevel = node.Attributes["ReadLevel"] != null ? (PSPermissionType)Enum.Parse(typeof(PSPermissionType), node.Attributes["ReadLevel"].Value) : PSPermissionType.Read;
            }
            catch
            {

                // Reached when the PropertyType attribute is absent or unparsable, or when a level
                // fails to parse. The type falls back to String, and any level not yet assigned
                // when the exception occurred keeps its field default.
                _PropertyType = PSPropertyType.String;
            }
            // Built only after PropertyType is settled and given this instance; a missing
            // Constrain child is passed in as null.
            _Constrain = new PSPropertyConstrain(this, node.SelectSingleNode("Constrain"));
            // An absent DefaultValue becomes the empty string, which later makes CheckError skip
            // the constraint check and, for enum types, validate the item list instead.
            if (node.Attributes["DefaultValue"] != null)
            {
                _DefaultValue = node.Attributes["DefaultValue"].Value;
            }
            else
            {
                _DefaultValue = string.Empty;
            }

            // The value "是", after trimming, means True. Any other value goes through Enum.Parse
            // on the untrimmed text, and because this lies outside the try block, unknown text
            // throws out of the constructor. An absent attribute gives False.
            if (node.Attributes["WriteToLog"] != null)
            {
                if (node.Attributes["WriteToLog"].Value.Trim() == "是")
                {
                    _WriteToLog = BooleanType.True;
                }
                else
                {
                    _WriteToLog = (BooleanType)Enum.Parse(typeof(BooleanType), node.Attributes["WriteToLog"].Value);
                }
            }
            else
            {
                _WriteToLog = BooleanType.False;
            }
            // Follows the same rules as WriteToLog, including throwing on unknown text and
            // defaulting to False when absent.
            if (node.Attributes["CanSearch"] != null)
            {
                if (node.Attributes["CanSearch"].Value.Trim() == "是")
                {
                    _CanSearch = BooleanType.True;

                }
                else
                {

                    _CanSearch = (BooleanType)Enum.Parse(typeof(BooleanType), node.Attributes["CanSearch"].Value);
                }
            }
            else
            {
                _CanSearch = BooleanType.False;
            }
        }

        /// <summary>
        /// A non-empty base class marks the property as inherited and not designable, and any
        /// CanDesign attribute is ignored. Otherwise CanDesign comes from bool.Parse, which accepts
        /// "True" or "False" in any case and throws on other text; an absent attribute means true.
        /// </summary>
        public PSPropertyBase(PSPropertyCategory category, XmlNode node, string baseclass)
            : this(node)
        {
            this._Category = category;
            if (!string.IsNullOrEmpty(baseclass))
            {
                this._Baseclass = baseclass;
                this.CanDesign = false;
                this.ISInherit = true;
            }
            else if (node.Attributes["CanDesign"] != null)
            {
                _CanDesign = bool.Parse(node.Attributes["CanDesign"].Value);
            }
            else
            {
                _CanDesign = true;
            }
        }

        /// <summary>
        /// 属性分类
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public PSPropertyCategory Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        private PSPropertyCategory _Category;

        [Browsable(false)]
        public string Baseclass
        {
            get { return _Baseclass; }
            set { _Baseclass = value; }
        }


        [System.ComponentModel.Browsable(false)]
        public bool HasError
        {
            get { return _HasError; }
            set { _HasError = value; }
        }

        private bool _CanDesign;

        private bool _ISInherit;
        /// <summary>
        /// 错误检查
        /// </summary>
        private bool _HasError;
        /// <summary>
        /// 属性显示名
        /// </summary>
        private string _PropertyName;
        /// <summary>
        /// 基类
        /// </summary>
        private string _Baseclass;

        /// <summary>
        /// 属性显示名
        /// </summary>
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        [PSDescription("Propery_Defination")]
        [PSDisplayName("Property_Name")]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(0)]
        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                
                // Empty or null names are rejected before the duplicate scan.
                if (string.IsNullOrEmpty(value))
                {
                    throw new Exception("Property Name Is Null Or Empty");
                }
                // Needs Category and its Package to be set. The name is compared
                // case-insensitively under the current culture against every property in the
                // package, this one included, so renaming "Size" to "size" is rejected as a
                // duplicate of itself.
                List<PSPropertyBase> properties = Category.Package.GetProperties();
                foreach (PSPropertyBase property in properties)
                {
                    if (property.PropertyName.ToLower(CultureInfo.CurrentCulture) == value.ToLower(CultureInfo.CurrentCulture))
                    {
                        throw new Exception("same name as another");
                    }
                }
                _PropertyName = value;
            }
        }

        /// <summary>
        /// 本地化显示名称
        /// </summary>
        [Browsable(false)]
        public string DisplayName
        {
            get
            {
                // Looks up the alias keyed by the UI culture name, for example "zh-CN". When no
                // alias exists for that culture, the raw PropertyName is shown instead.
                if (Aliases[PSLocalizedHelper.UICultureInfo.Name] != null)
                {
                    return Aliases[PSLocalizedHelper.UICultureInfo.Name].DisPlayName;
                }
                else
                {
                    return PropertyName;
                }

            }
        }
        /// <summary>
        /// 属性类型（1．字符串类型  2．数值类型 3．日期类型 4．枚举类型）
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(PSEmnuTypeConvert<PSPropertyType>))]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        [PSDescription("Property_Type")]
        [PSCategory("Propery_Defination")]
        [PSDisplayName("Property_Type")]
        [System.ComponentModel.DefaultValue(PSPropertyType.String)]
        [PSPropertySortIndex(1)]
        public PSPropertyType PropertyType
        {
            get { return _PropertyType; }
            set
            {
                // Changing the type keeps any existing constraint. A new one is created only when
                // none exists yet, which happens when the parameterless constructor applies the
                // PropertyType default.
                _PropertyType = value;
                if (_Constrain == null)
                {
                    _Constrain = new PSPropertyConstrain(this);
                }

            }
        }

        private PSPropertyType _PropertyType;

        /// <summary>
        /// 属性数据是否可以被搜索
        /// </summary>
        [System.ComponentModel.DisplayName("可被检索")]
        [System.ComponentModel.Description("属性数据是否可以被搜索")]
        [System.ComponentModel.TypeConverter(typeof(PSEmnuTypeConvert<BooleanType>))]
        [DefaultValue(typeof(BooleanType), "True")]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(2)]
        public BooleanType CanSearch
        {
            get { return _CanSearch; }
            set { _CanSearch = value; }
        }

        private BooleanType _CanSearch;

        /// <summary>
        /// 是否记录在本日志属性值变更
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(PSEmnuTypeConvert<BooleanType>))]
        [DefaultValue(typeof(BooleanType), "False")]
        [PSDescription("Property_Changed_WriteLog")]
        [PSDisplayName("Property_Changed_WriteLog")]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(3)]
        public BooleanType WriteToLog
        {
            get { return _WriteToLog; }
            set { _WriteToLog = value; }
        }

        private BooleanType _WriteToLog;
        /// <summary>
        /// 属性约束
        /// </summary>
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        [PSDescription("Property_Constrain")]
        [PSDisplayName("Property_Constrain")]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(7)]
        public PSPropertyConstrain Constrain
        {
            get { return _Constrain; }
            set { _Constrain = value; }
        }

        private PSPropertyConstrain _Constrain;

        /// <summary>
        /// 属性阅读等级
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(PSEmnuTypeConvert<PSPermissionType>))]
        [DefaultValue(typeof(PSPermissionType), "Read")]
        [PSDescription("Propery_Defination")]
        [PSDisplayName("Property_Readable_Permissions")]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(4)]
        public PSPermissionType ReadLevel
        {
            get { return _ReadLevel; }
            set { _ReadLevel = value; }
        }

        private PSPermissionType _ReadLevel;

        /// <summary>
        /// 属性书写等级
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(PSEmnuTypeConvert<PSPermissionType>))]
        [DefaultValue(typeof(PSPermissionType), "Contributor")]
        [PSDescription("Propery_Defination")]
        [PSDisplayName("Property_Writable_Permissions")]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(5)]
        public PSPermissionType WriteLevel
        {
            get { return _WriteLevel; }
            set { _WriteLevel = value; }
        }

        /// <summary>
        /// 属性设计权限
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverter(typeof(PSEmnuTypeConvert<PSPermissionType>))]
        [DefaultValue(typeof(PSPermissionType), "Contributor")]
        [PSDescription("Propery_Defination")]
        [PSDisplayName("Property_Writable_Permissions")]
        [PSCategory("Propery_Defination")]
        public PSPermissionType DesignLevel
        {
            get { return _DesignLevel; }
            set { _DesignLevel = value; }
        }

        private PSPermissionType _WriteLevel;


        private PSPermissionType _DesignLevel;

        /// <summary>
        /// 属性是否可以扩展
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(CanDesignConverter))]
        [DefaultValue(true)]
        [PSDescription("Propery_Defination")]
        [PSCategory("Propery_Defination")]
        [System.ComponentModel.Browsable(false)]
        public bool CanDesign
        {
            get { return _CanDesign; }
            set { _CanDesign = value; }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        [PSDescription("Property_Default_Value")]
        [PSDisplayName("Property_Default_Value")]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(6)]
        public string DefaultValue
        {
            // The backing field only ever receives strings in this class. Null reads as empty, so
            // ToXml and CheckError never see a null default.
            get { return _DefaultValue == null ? string.Empty : _DefaultValue.ToString(); }
            set { _DefaultValue = value; }
        }


        private object _DefaultValue;



        [Browsable(false)]
        public bool ISInherit
        {
            get
            {
                return _ISInherit;
            }
            set { _ISInherit = value; }
        }

        #region serilizer
        private bool ShouldSerializeConstrain()
        {
            // Follows the ShouldSerialize naming convention of System.ComponentModel. The
            // constraint counts as changed only when its XML differs from the exact string
            // "<Constrain/>".
            return !(this.Constrain.ToXml().Equals("<Constrain/>"));
        }

        private PSPropertyAliasCollection _Aliases = new PSPropertyAliasCollection();

        [PSDescription("Property_Constrain")]
        [DisplayName("属性别名")]
        [RefreshProperties(RefreshProperties.All)]
        [PSCategory("Propery_Defination")]
        [PSPropertySortIndex(8)]
        public PSPropertyAliasCollection Aliases
        {
            get { return _Aliases; }
        }

        /// <summary>
        /// Aliases count as non-default once at least one alias exists.
        /// </summary>
        private bool ShouldSerializeAliases()
        {
            return this.Aliases.Count != 0;
        }
        #endregion

        /// <summary>
        /// 转到xml 定义属性
        /// </summary>
        /// <remarks>Name,PropertyType,DefaultValue,CanSearch,WriteToLog,ReadLevel,WriteLevel,CanDesign 为必须属性
        /// Aliases外键中属性别名  必须多语言
        /// Constrain 约束细节
        /// </remarks>     
        /// <param name="ignoreError">true:忽略错误,不检验属性默认值合法性 false:作出属性默认值合法性检查 默认 false</param>
        /// <returns>xml形式定义属性</returns>
        public string ToXml(params bool[] ignoreError)
        {

            // Inherited properties produce an empty string and skip validation entirely.
            if (this.ISInherit)
            {
                return string.Empty;
            }
            else
            {

                try
                {
                    this.CheckError();
                }
                catch (Exception ex)
                {
                    // Only the first flag is read. ToXml() or ToXml(false) rethrows the CheckError
                    // failure wrapped with the property name, while ToXml(true) discards it and
                    // still writes the element.
                    if (ignoreError.Length == 0 || (ignoreError.Length > 0 && !ignoreError[0]))
                    {
                        throw new Exception(string.Format(CultureInfo.CurrentCulture, StringInformationRes.WrongPropertyDefaultValues, _PropertyName, ex.Message));
                    }
                }
                StringBuilder sb = new StringBuilder();
                // The name and default are XML-escaped; the XML constructor reads them back
                // unchanged.
                sb.AppendFormat(CultureInfo.CurrentCulture, @"<Property Name=""{0}"" PropertyType=""{1}"" DefaultValue=""{2}"" CanSearch=""{3}"" WriteToLog=""{4}"" ReadLevel=""{5}"" WriteLevel=""{6}"" CanDesign=""{7}"">", SecurityElement.Escape(PropertyName), PropertyType, SecurityElement.Escape(DefaultValue), CanSearch, WriteToLog, ReadLevel, WriteLevel, CanDesign);
                // Alias XML and then constraint XML are nested inside the element, in that order.
                sb.Append(this.Aliases.ToXml());
                sb.Append(this.Constrain.ToXml());
                sb.Append("</Property>");
                return sb.ToString();
            }
        }



        /// <summary>
        /// When a default value exists, it is checked only against the constraint. The enum rules
        /// below apply only when the default is empty.
        /// </summary>
        private void CheckError()
        {
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                this.Constrain.CheckConstrain(this.DefaultValue);
            }
            else if (this._PropertyType == PSPropertyType.Enum)
            {
                // An enum that references another property must name that target property.
                if (this.Constrain.EnumIsRef == BooleanType.True)
                {
                    if (string.IsNullOrEmpty(this.Constrain.EnumRef.PropertyName))
                    {
                        throw new Exception(StringInformationRes.IllegalEnumReference);
                    }
                }
                else
                {
                    // An inline enum needs at least two items, none of which may parse as a long.
                    // For example, {"A"} fails the count check, and {"1","B"} fails because "1"
                    // parses as a number.
                    if ((this.Constrain.EnumItems == null) || (this.Constrain.EnumItems.Count < 2))
                    {
                        throw new Exception(StringInformationRes.EnumerationSetIllegal);
                    }
                    else
                    {
                        long parse = 0;
                        foreach (string item in this.Constrain.EnumItems)
                        {
                            if (long.TryParse(item, out parse))
                            {
                                throw new Exception(StringInformationRes.EnumCannotBeIntegerType);
                            }
                        }
                    }
                }
            }
        }

        public string GetClassName()
        {
            // Passing true to these TypeDescriptor calls bypasses this class's own
            // ICustomTypeDescriptor implementation, so they do not call back into these methods.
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
            // Every descriptor targets this instance, whatever descriptor is passed in.
            return this;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, so designers get the same set as from the
            // parameterless overload.
            return this.GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // With design turned off, only PropertyName stays visible, plus CanDesign unless the
            // property is inherited. Each is wrapped in a PropertyItemDescriptor bound to this
            // instance, so an inherited property shows only its name.
            if (!this.CanDesign)
            {
                // Querying by Type reads the class metadata rather than this instance's
                // descriptor, which keeps the call from recursing into this method.
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this.GetType());
                PropertyDescriptorCollection pdcollection = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (pd.Name == "PropertyName")
                    {
                        PropertyItemDescriptor descriptor = new PropertyItemDescriptor(pd, this);
                        pdcollection.Add(descriptor);
                    }
                    if (pd.Name == "CanDesign" && this.ISInherit == false)
                    {
                        PropertyItemDescriptor descriptor = new PropertyItemDescriptor(pd, this);
                        pdcollection.Add(descriptor);
                    }
                }
                return pdcollection;
            }
            // When design is allowed, every public property is exposed, filtered by the designer
            // through its Browsable attributes.
            return TypeDescriptor.GetProperties(this.GetType());
        }
    }
}
