/*
 * Wraps a property definition read from XML together with the caller's permission level and a
 * value slot. It derives the read-only and visibility flags by comparing that permission against
 * the definition's write and read levels.
 */
using System.Xml;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{    
    /// <summary>
    /// 附加属性定义类
    /// </summary>
    public class PSProperty : Property.PSPropertyBase
    {
        internal PSProperty(XmlNode node, Common.PSPermissionType currentPermission):base(node)
        {
            this.SetPermission(currentPermission);
        }

        private PSPermissionType CurrentPermission;

        /// <summary>
        /// 设置属性访问权限
        /// </summary>
        /// <param name="currentPermission"></param>
        public void SetPermission(Common.PSPermissionType currentPermission)
        {
            CurrentPermission = currentPermission;
        }

        /// <summary>
        /// 本属性只读
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // The comparison uses the underlying numeric order of PSPermissionType, so any
                // permission ranked below WriteLevel makes the property read-only.
                return CurrentPermission < this.WriteLevel;
            }
        }
        /// <summary>
        /// 属性可见
        /// </summary>
        public bool Visible
        {
            get
            {
                // The test is inclusive, so a permission exactly equal to ReadLevel can still see
                // the property.
                return CurrentPermission >= this.ReadLevel;
            }
        }

        private object _PropertyValue;

        /// <summary>
        /// 属性值
        /// </summary>
        public object PropertyValue
        {
            get { return _PropertyValue; }
            set { _PropertyValue = value; }
        }
    }
    
    
}
