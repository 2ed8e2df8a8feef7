/*
 * Represents one user account and moves it between the permission web service's XML and objects.
 * Users read from the server are filled by initMember from a PSUser element's attributes, whether
 * the element is handed in, fetched by id, or taken from the full list built by GetUserCollection.
 * The Xml property writes the element back out for collection requests. PasswordUpdate and Update
 * send changes keyed by the logon name, and equality between two PSUser objects is decided by the
 * logon name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using  System.Text;
using System.Xml;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// User类
    /// </summary>
    public class PSUser : PSMember,IEquatable<PSUser>
    {
        private bool _isSiteOwner = false;
        /// <summary>
        /// 设置该user 对象是否拥有系统管理员的权限，若无，不计载，非owner权限
        /// </summary>
        public bool IsSiteOwner
        {
            get { return _isSiteOwner; }
            set { _isSiteOwner = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        private Int32 _idField;
        /// <summary>
        /// 获得用户的ID
        /// </summary>
        public override Int32 Id
        {
            get
            {
                return _idField;
            }
        }
        /// <summary>
        /// 用户域SID
        /// </summary>
        private string _sidField;
        /// <summary>
        /// 获得或设置用户的域SID
        /// </summary>
        public String Sid
        {
            get
            {
                return _sidField;
            }
            set
            {

                _sidField = value;
            }
        }
        /// <summary>
        /// 用户姓名
        /// </summary>
        private string _nameField;
        /// <summary>
        /// 获取或设置用户的姓名
        /// </summary>
        [PSDefaultValue("New User")]
        public override String Name
        {
            get
            {
                return _nameField;
            }
            set
            {
                // An empty name and one longer than 255 characters raise the same exception type,
                // so the type alone does not tell the two cases apart. The constructors assign the
                // field directly and skip this check.
                if (string.IsNullOrEmpty(value))
                {
                    throw new PSException(PSExceptionType.UserNameEmptyErrorR);
                }
                if (value.Length > 255)
                {
                    throw new PSException(PSExceptionType.UserNameEmptyErrorR);
                }
                _nameField = value;
            }
        }
        /// <summary>
        /// 用户登录名
        /// </summary>
        private string _loginNameField;
        /// <summary>
        /// 获取或设置用户的登录名
        /// </summary>
        public override String LogOnName
        {
            get
            {
                return _loginNameField;
            }
            set
            {
                _loginNameField = value;
            }
        }
        /// <summary>
        /// 用户Email
        /// </summary>
        private string _emailField;
        /// <summary>
        /// 获取或设置用户的Email
        /// </summary>
        public String Email
        {
            get
            {
                return _emailField;
            }
            set
            {
                _emailField = value;
            }
        }
        private string _passwordField;

        internal String Password
        {
            get
            {
                return _passwordField;
            }
            set
            {
                _passwordField = value;
            }
        }
        /// <summary>
        /// 用户备注信息
        /// </summary>
        private string _notesField;
        /// <summary>
        /// 获取或设置用户的备注信息
        /// </summary>
        public String Notes
        {
            get
            {
                return _notesField;
            }
            set
            {
                _notesField = value;
            }
        }

       /// <summary>
       /// 用户所属组
       /// </summary>
        private string _groupsField;
        private string _ownedGroupsField;
        private string _isSiteAdminField;
        /// <summary>
        /// 获取或设置用户是否为系统管理员
        /// </summary>
        public String IsSystemAdmin
        {
            get
            {
                return _isSiteAdminField;
            }
            set
            {
                _isSiteAdminField = value;
            }
        }
        private string _departmentField;
        /// <summary>
        /// 获取或设置用户是属的组织架构
        /// </summary>
        public String Department
        {
            get { return _departmentField; }
            set { _departmentField = value; }
        }

        private string _titleField;
        /// <summary>
        /// 获取或设置用户的职位
        /// </summary>
        public String JobTitle
        {
            get { return _titleField; }
            set { _titleField = value; }
        }

        /// <summary>
        /// 最近登录日期
        /// </summary>
        private string _lastlogOnField;

        /// <summary>
        /// 用户创建日期
        /// </summary>
        private string _whencreatedField;

        /// <summary>
        /// 获取或设置上次登录时间
        /// </summary>
        public String LastLogOnDate
        {
            get
            {
                return _lastlogOnField;
            }
            set
            {
                _lastlogOnField = value;
            }
        }

        /// <summary>
        /// 获取或设置用户创建日期
        /// </summary>
        public String CreateDate
        {
            get
            {
                return _whencreatedField;
            }
            set
            {
                _whencreatedField = value;
            }
        }

        /// <summary>
        /// 获取用户所属组，文本
        /// </summary>
        public string StrGroups
        {
            get
            {
                return _groupsField;
            }
        }
        /// <summary>
        /// 获取用户所擁有的組，文本
        /// </summary>
        public string OwnedGroups
        {
            get
            {
                return _ownedGroupsField;
            }
        }
        /// <summary>
        /// 输出xml表示
        /// </summary>
        public string Xml
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Writes one PSUser element into the StringBuilder carrying every attribute that
                // initMember reads, so the output can be parsed back by the XML constructor; the
                // ID is formatted in the current culture.
                XmlTextWriter w = new XmlTextWriter(new System.IO.StringWriter(sb,CultureInfo.CurrentCulture));
                w.WriteStartElement("PSUser");
                w.WriteAttributeString("ID",this.Id.ToString(CultureInfo.CurrentCulture));
                w.WriteAttributeString("Sid",this.Sid);
                w.WriteAttributeString("LoginName",this.LogOnName);
                w.WriteAttributeString("Email",this.Email);
                w.WriteAttributeString("Name", this.Name);
                w.WriteAttributeString("Password", this.Password);
                w.WriteAttributeString("Groups", string.IsNullOrEmpty(this.StrGroups) ? "" : this.StrGroups);
                w.WriteAttributeString("OwnedGroups", string.IsNullOrEmpty(this.OwnedGroups) ? "" : this.OwnedGroups);
                // Empty or null groups, admin flag, department and title are written as empty
                // attributes.
                w.WriteAttributeString("IsSiteAdmin", string.IsNullOrEmpty(this.IsSystemAdmin) ? "" : this.IsSystemAdmin.ToString());
                w.WriteAttributeString("Notes", this.Notes);
                w.WriteAttributeString("Department", string.IsNullOrEmpty(this.Department) ? "" : this.Department);
                w.WriteAttributeString("JobTitle", string.IsNullOrEmpty(this.JobTitle) ? "" : this.JobTitle);
                // Both dates are always written empty, whatever the date fields hold, so a user
                // rebuilt from this XML has empty dates.
                w.WriteAttributeString("CreateDate", "");
                w.WriteAttributeString("LastLoginDate", "");
                w.WriteEndElement();
                return sb.ToString();
            }
        }

        

        /// <summary>
        /// User类的构造函数
        /// </summary>
        public PSUser()
            : base()
        {
            
        }
        /// <summary>
        /// User类的构造函数，用于创建新User时，方便性初始化属性值
        /// </summary>
        /// <param name="strLogOn">登录名</param>
        /// <param name="strPwd"></param>
        /// <param name="fullName"></param>
        /// <param name="description"></param>
        public PSUser(string strLogOn, string strPwd, string fullName, string description)
        {
            
            // Fields are set directly, so fullName is not checked by the Name setter, and Id stays
            // 0 until the user is read back from the server; this matters because the collection
            // removes users by Id.
            this._loginNameField = strLogOn;
            this._nameField = fullName;
            this._passwordField = strPwd;
            this._notesField = description;
        }

        /// <summary>
        /// 从Xml创建一个用户
        /// </summary>
        /// <param name="xml"></param>
        internal PSUser(XmlNode xml)
        {
            this.initMember(xml);
        }

        private void initMember(XmlNode xml)
        {
            // An empty ID attribute gives Id 0; any other value must parse as an integer in the
            // current culture, or Int32.Parse throws. Each attribute read below except ISSiteOwner
            // must be present, since a missing one makes the indexer return null and the Value
            // access fail.
            if (string.IsNullOrEmpty(xml.Attributes["ID"].Value))
            {
                this._idField = 0;
            }
            else
            {
                this._idField = Int32.Parse(xml.Attributes["ID"].Value, CultureInfo.CurrentCulture);
            }
            this._nameField = xml.Attributes["Name"].Value;
            this._emailField = xml.Attributes["Email"].Value;
            this._sidField = xml.Attributes["Sid"].Value;
            this._loginNameField = xml.Attributes["LoginName"].Value;
            this._notesField = xml.Attributes["Notes"].Value;
            this._isSiteAdminField = xml.Attributes["IsSiteAdmin"].Value;
            this._lastlogOnField = xml.Attributes["LastLoginDate"].Value;
            this._whencreatedField = xml.Attributes["CreateDate"].Value;
            this._titleField = xml.Attributes["JobTitle"].Value;
            this._departmentField = xml.Attributes["Department"].Value;
            this._groupsField = xml.Attributes["Groups"].Value;
            this._ownedGroupsField = xml.Attributes["OwnedGroups"].Value;
            // ISSiteOwner is optional and compared case-sensitively, so only the exact value
            // "true" sets the flag; otherwise it stays false.
            this._isSiteOwner = xml.Attributes["ISSiteOwner"] == null ? false : xml.Attributes["ISSiteOwner"].Value.Equals("true");
        }
        /// <summary>
        /// 根据ID获取User
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        internal PSUser(Int32 ID)
        {
            // The service answer is checked by HandleResult before parsing, and the first element
            // in document order, the root, is taken as the user element.
            string strRlt=WebServiceHelper.DefaultHelper.PSPermissionHelper.GetUserByID(ID);
            WebServiceHelper.HandleResult(strRlt);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strRlt);
             //从xml创建user对象
            this.initMember(doc.SelectSingleNode("//*"));           
        }

        /// <summary>
        /// 获取服务器上的用户列表
        /// </summary>
        public static List<IPSMember> Users
        {
            // Calls the service on every read and returns a new list each time.
            get { return PSUser.GetUserCollection(); }
        }
        private static List<IPSMember> GetUserCollection()
        {
            List<IPSMember> users = new List<IPSMember>();
            // This answer is parsed without HandleResult; every child of the document's first node
            // becomes one PSUser.
            string strRlt = WebServiceHelper.DefaultHelper.PSPermissionHelper.GetUserCollection();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strRlt);
            foreach (XmlNode x in doc.ChildNodes[0].ChildNodes)
            {
                users.Add(new PSUser(x));
            }
            return users;
        }
      
        /// <summary>
        /// 更新指定用户的密码
        /// </summary>
        /// <param name="newPwd">新密码</param>
        public void PasswordUpdate(String newPwd)
        {
            // The account is addressed by LogOnName, so that must match the user on the server.
            string strRlt=WebServiceHelper.DefaultHelper.PSPermissionHelper.UpdateUserPwd(this.LogOnName,newPwd);
            WebServiceHelper.HandleResult(strRlt);
        }

        /// <summary>
        /// 把user的信息更新到数据库
        /// </summary>
        public void Update()
        {
            // Only logon name, name, email, notes, department and job title are sent; the Sid,
            // admin flag and groups are not part of the update.
            string strRlt=WebServiceHelper.DefaultHelper.PSPermissionHelper.UpdateUserInfo(this.LogOnName,this.Name,this.Email,this.Notes,this.Department,this.JobTitle);
            WebServiceHelper.HandleResult(strRlt);
        }

        /// <summary>
        /// Replaces the Id comparison of PSMember: a PSUser equals another PSUser with the same
        /// logon name, ignoring case, and never equals an object of another type.
        /// </summary>
        public override bool  Equals(object obj)
        {
 	         PSUser user= obj as PSUser;
            if (user!= null)
            {
                if (user.LogOnName.Equals(this.LogOnName,StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashes the logon name ignoring case, as Equals(PSUser) compares it.
            return this.LogOnName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.LogOnName);
        }

        #region IEquatable<PSUser> 成员

        /// <summary>
        /// List&lt;PSUser&gt;.Contains and IndexOf use this comparison through
        /// EqualityComparer&lt;PSUser&gt;.Default, so PSUserCollection's duplicate check matches by
        /// logon name, not by Id.
        /// </summary>
        public bool Equals(PSUser other)
        {
            if (other == null) return false;
            return other.LogOnName.Equals(this.LogOnName, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
