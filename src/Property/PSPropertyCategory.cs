/*
 * A named group of properties inside a PSPropertyTempLate, set up for editing in a property grid
 * through its attributes. The XML constructor loads the Name attribute, the direct Property
 * children and the Aliases/Alias entries. DisplayName picks the alias for the current UI culture,
 * and ToXml writes the category back. Renaming is checked against every category in the owning
 * package.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DormeMex.ClientLibrary.Resources;
using DormeMex.ClientLibrary.Property;
using System.Globalization;
using System.Security;
using System.Text;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 属性类
    /// </summary>
    [TypeConverter(typeof(DormeMex.ClientLibrary.Property.CategoryConverter)), RefreshProperties(RefreshProperties.All)]
    [ComVisible( false )]
    public class PSPropertyCategory
    {
        private PSPropertyCollection _propertys;
        private string _CategoryName;
        private PSPropertyTempLate _Package;
        /// <summary>
        /// Starts empty for the parameterless constructor. The XML constructor replaces it with the
        /// parsed aliases.
        /// </summary>
        private PSPropertyAliasCollection _aliases = new PSPropertyAliasCollection();

        /// <summary>
        /// 获取一个值确定此节点是否是只读。
        /// </summary>
        [Browsable(false)]
        public bool ISReadOnly
        {
            // One property with CanDesign false makes the whole category read-only. A category
            // with no properties is not read-only.
            get
            {
                foreach( PSPropertyBase pro in Propertys )
                {
                    if ( pro.CanDesign == false ) { return true; }
                }
                return false;
            }
        }

        /// <summary>
        /// 属性类别所属的PSPropertyTempLate
        /// </summary>
        [Browsable(false)]
        public PSPropertyTempLate Package
        {
            get { return _Package; }
            set { _Package = value; }
        }
        /// <summary>
        /// 初始化PSPropertyCategory类的新实例
        /// </summary>
        public PSPropertyCategory()
        {
            // Leaves Package and CategoryName null. The CategoryName setter needs Package, or it
            // throws NullReferenceException.
            _propertys = new PSPropertyCollection( this );
        }
    
        public PSPropertyCategory( PSPropertyTempLate package, XmlNode node )
        {
            _Package = package;
            _CategoryName = node.Attributes["Name"].Value;
            _propertys = new PSPropertyCollection( this, node.SelectNodes( "Property" ) );
            _aliases = new PSPropertyAliasCollection(node.SelectNodes("Aliases/Alias"));
         
        }

        /// <summary>
        /// 属性集
        /// </summary>
        [PSPropertySortIndex( 2 ), Description( "定义属性集合" ), Category( "属性类别定义" ), RefreshProperties( RefreshProperties.All ), DisplayName( "属性集合" )]
        public PSPropertyCollection Propertys
        {
            get
            {
                return _propertys;
            }
        }

        /// <summary>
        /// 属性类别名称的语言别名集合
        /// </summary>
        [PSPropertySortIndex(1)]
        [Description("定义属性类别别名")]
        [Category("属性类别定义")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("类别别名")]
        public PSPropertyAliasCollection Aliases
        {
            get
            {
                return _aliases;
            }
        }


        /// <summary>
        /// 属性类别名称
        /// </summary>
        [Category( "属性类别定义" ), RefreshProperties( RefreshProperties.All ), Description( "定义属性类别名称" ), PSPropertySortIndex( 0 ), DisplayName( "属性类别名称" )]
        public string CategoryName
        {
            get
            {
                return _CategoryName;
            }
            set
            {
                //检查名称是否重复
                foreach( PSPropertyCategory cate in this.Package.Categorys )
                {
                    // The comparison is lower-case in the current culture and covers every
                    // category, including this one. Setting the same name again, or changing only
                    // its case, therefore throws.
                    if( cate.CategoryName.ToLower( CultureInfo.CurrentCulture ) == value.ToLower( CultureInfo.CurrentCulture ) )
                    {
                        throw new Exception( StringInformationRes.ExistSameNameClassification);
                    }
                }
                _CategoryName = value;

            }
        }

        [Browsable(false)]
        public string DisplayName
        {
            get
            {
                // Aliases are keyed by UI culture name, such as "zh-CN". When no alias exists for
                // that culture, the plain CategoryName is returned.
                if(Aliases[PSLocalizedHelper.UICultureInfo.Name]!=null)
                {
                    return Aliases[PSLocalizedHelper.UICultureInfo.Name].DisPlayName;
                }
                return CategoryName;
            }
        }
       
        /// <summary>
        /// Returns an empty string when no property writes any XML, so an empty category is dropped
        /// entirely, aliases included. The name is XML-escaped.
        /// </summary>
        public string ToXml(params bool[] ignoreError)
        {
            StringBuilder builder = new StringBuilder();
            // The opening tag is built before the properties are checked, and it is discarded
            // along with the aliases if they produce nothing.
            builder.AppendFormat("\t<PropertyCategory Name=\"{0}\">\n", SecurityElement.Escape(_CategoryName));

            string propertyXml = string.Empty;
            builder.Append(Aliases.ToXml());
            foreach (PSPropertyBase pro in _propertys)
            {
                // Each property gets the same ignoreError array, and their fragments are joined in
                // collection order.
                propertyXml += pro.ToXml(ignoreError);
            }

            //if the propertyXml is null or empty then return a null or empty string;
            if (string.IsNullOrEmpty(propertyXml))
            {
                return string.Empty;
            }

            builder.Append(propertyXml);
            builder.Append("\t</PropertyCategory>\n");

            return builder.ToString();
        }

        public override string ToString()
        {
            return CategoryName;
        }
    }
}
