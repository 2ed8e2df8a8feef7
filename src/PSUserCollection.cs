/*
 * Holds the users of a project or a group and keeps them in step with the permission web service.
 * The owner given to the constructor decides every later operation. For a project, Refresh reloads
 * from the project's web address and Add and Remove call the service, using site-level methods
 * when the project is the root. For a group, the list is filled from the group's XML, changes stay
 * local and the group is marked modified. getUsersXml wraps each user's own XML in a Users element
 * for service requests and for the Xml property. The file also defines PSMember, the abstract base
 * of PSUser.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using DormeMex.Common;
namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 描述工程成员的集合类,从属与PSProject
    /// </summary>
    public class PSUserCollection
    {
        private object _owner = null;
        private List<PSUser> _users = new List<PSUser>();

        /// <summary>
        /// 不允许这样使用对象,保留是为了XMLSERIASE
        /// </summary>
        [Obsolete]
        internal PSUserCollection()
        {
        }
        /// <summary>
        /// 允许传入PSProject或者PSGroup的值,做为Owner
        /// </summary>
        /// <param name="owner"></param>
        internal PSUserCollection(object owner)
        {
            // Only PSProject and PSGroup owners are accepted, and the list is loaded at once, so
            // building a project collection makes a service call.
            if (owner == null) throw new ArgumentException("wrong owner");
            if (owner is PSProject)
            {
                _owner = owner;
                Refresh();   
            }
            else if (owner is PSGroup)
            {
                _owner = owner;
                Refresh();
            }
            else
            {
                throw new ArgumentException("wrong owner");
            }
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        public void Refresh()
        {
            string strUsersXml = string.Empty;
            XmlDocument doc = new XmlDocument();
            // Dispatch is by the exact runtime type name, so an owner whose runtime type has
            // another name matches no case and the list is left unchanged.
            switch (this._owner.GetType().Name)
            {
                case "PSProject":
                    strUsersXml = new WebServiceHelper(((PSProject)_owner).ProjectUrl).PSPermissionHelper.GetUserCollectionFromWeb();
                    WebServiceHelper.HandleResult(strUsersXml);
                    doc.LoadXml(strUsersXml);
                    // The list is cleared only after the answer has been parsed, so a parse
                    // failure keeps the previous users.
                    this._users.Clear();
                    foreach (XmlNode node in doc.SelectNodes(".//PSUser"))
                    {
                        this._users.Add(new PSUser(node));
                    }
                    break;
                case "PSGroup":
                    strUsersXml = ((PSGroup)_owner)._xml;
                    // A group with no XML leaves the current list as it is rather than clearing
                    // it.
                    if (!string.IsNullOrEmpty(strUsersXml))
                    {
                        doc.LoadXml(strUsersXml);
                        this._users.Clear();
                        foreach (XmlNode node in doc.SelectNodes(".//PSUser"))
                        {
                            this._users.Add(new PSUser(node));
                        }
                    }
                    break;
            }

        }
        /// <summary>
        /// 用集合中的数据构造一个同等的List列表
        /// </summary>
        /// <returns></returns>
        public List<IPSMember> ToBase()
        {
            List<IPSMember> members = new List<IPSMember>();
            foreach (PSUser user in this)
            {
                members.Add(user);
            }
            return members;
        }
        public List<PSUser> ToList()
        {
            List<PSUser> users = new List<PSUser>();
            foreach (PSUser user in this)
            {
                users.Add(user);
            }
            return users;
        }
        /// <summary>
        /// 通过UserID查到指定User
        /// </summary>
        /// <param name="id">User的ID</param>
        /// <returns>不存在则返回null</returns>
        public PSUser GetById(string id)
        {
            PSUser user = null;
            foreach (PSUser item in this)
            {
                // Compares the given string with each Id formatted in the current culture; the
                // first match wins, and null is returned when none matches.
                if (id == item.Id.ToString(System.Globalization.CultureInfo.CurrentCulture))
                {
                    user = item;
                    break;
                }
            }
            return user;
        }
        /// <summary>
        /// 通过用户名查到指定User
        /// </summary>
        /// <param name="name">user的logonname</param>
        /// <returns>不存在则返回null</returns>
        public PSUser GetByName(string name)
        {
            foreach (PSUser user in this)
            {
                // Both names are lower-cased in the current culture, so the match ignores case; a
                // null name throws.
                if (name.ToLower(System.Globalization.CultureInfo.CurrentCulture).Equals(user.LogOnName.ToLower(CultureInfo.CurrentCulture)))
                {
                    return user;
                }
            }
            return null;
        }
        /// <summary>
        /// 当LIST总数大于64时，目前的webservice设计为每64参与者在webservice端开新线程
        /// timeout时常为1min return时停止
        /// 则当list.count大于64时每一组64人timeout时间自动增加1min
        /// </summary>
        /// <param name="users"></param>
        public void Add(List<PSUser> users)
        {
            string strRlt = string.Empty;
            int timeout = WebServiceHelper.DefaultHelper.PSPermissionHelper.Timeout;

            int savedTimeout = timeout;
            if (users.Count > 64)
            {
                // Example: with a base timeout of 100000 ms and 130 users, the extra time is 130 *
                // 60000 / 64 = 121875 ms in integer arithmetic, giving 221875 ms; 64 users or
                // fewer keep the base timeout.
                timeout = timeout + users.Count * 60000 / 64;
            }
            switch (this._owner.GetType().Name)
            {
                case "PSProject":
                    if (((PSProject)_owner).IsRoot())
                    {
                        // The shared default helper's timeout is put back after the site call so
                        // later calls don't inherit the raised value; the non-root branch uses its
                        // own helper and leaves the default untouched.
                        WebServiceHelper.DefaultHelper.PSPermissionHelper.Timeout = timeout;
                        strRlt = WebServiceHelper.DefaultHelper.PSPermissionHelper.AddUsersToSite(getUsersXml(users));
                        WebServiceHelper.DefaultHelper.PSPermissionHelper.Timeout = savedTimeout;
                    }
                    else
                    {
                        WebServiceHelper ws = new WebServiceHelper(((PSProject)_owner).ProjectUrl);
                        ws.PSPermissionHelper.Timeout = timeout;
                        strRlt = ws.PSPermissionHelper.AddUsersToProject(getUsersXml(users));
                    }
                    WebServiceHelper.HandleResult(strRlt);
                    // After a project add, the whole list is reloaded from the server instead of
                    // adding the passed objects.
                    this.Refresh();
                    break;
                case "PSGroup":
                    ((PSGroup)_owner).IsModified = true; 
                    // For a group nothing is sent; users are added locally, skipping any whose
                    // logon name is already present.
                    foreach (PSUser user in users)
                    {
                            if (!this.Contains(user))
                        {
                            this._users.Add(user);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 添加一个用户到集合
        /// </summary>
        /// <param name="user"></param>
        public void Add(PSUser user)
        {
            // A one-item list sends the user through the same timeout and owner logic as the list
            // overload.
            List<PSUser> users = new List<PSUser>();
            users.Add(user);
            this.Add(users);
        }

        /// <summary>
        /// 从集合中删除一个用户
        /// </summary>
        /// <param name="user"></param>
        public void Remove(PSUser user)
        {
            List<PSUser> users = new List<PSUser>();
            users.Add(user);
            this.Remove(users);
        }

        /// <summary>
        /// 从集合中删除一组用户
        /// </summary>
        /// <param name="users"></param>
        public void Remove(List<PSUser> users)
        {
            string strRlt = string.Empty;
            switch (this._owner.GetType().Name)
            {
                case "PSProject":
                    // Every project removal uses a helper for the project's own address and
                    // chooses the site-wide call for the root project.
                    WebServiceHelper ws = new WebServiceHelper(((PSObject)_owner).ProjectUrl);
                    if (((PSProject)_owner).IsRoot())
                    {
                        strRlt = ws.PSPermissionHelper.RemoveUserFromSite(getUsersXml(users));
                    }
                    else
                    {
                        strRlt = ws.PSPermissionHelper.RemoveUserFromProject(getUsersXml(users));
                    }
                    break;
                case "PSGroup":
                    ((PSGroup)_owner).IsModified = true;
                    break;
            }
            WebServiceHelper.HandleResult(strRlt);
            // The local list is then trimmed by Id, without the reload that Add does for projects;
            // users created locally with Id 0 are matched by that 0.
            foreach (PSUser user in users)
            {
                this.internalRemoveById(user.Id);
            }
        }

        /// <summary>
        /// 对内提供的metohd，不对外提供
        /// </summary>
        /// <param name="id"></param>
        internal void internalRemoveById(int id)
        {
            PSUser match = null;
            
            foreach (PSUser user in this._users)
            {
                // There is no break, so when several users share the id, only the last one found
                // is removed.
                if (user.Id == id)
                {
                    match = user;
                }
            }
            if (match != null)
            {
                this._users.Remove(match);
            }
        }
        /// <summary>
        /// 输出成员列表的XML格式 public
        /// </summary>
        public string Xml
        {
            get
            {
                return getUsersXml(this._users);
            }
        }
        /// <summary>
        /// Each user's XML is inserted raw inside one Users element, giving
        /// "&lt;Users&gt;&lt;PSUser .../&gt;...&lt;/Users&gt;"; an empty list gives an empty Users
        /// element.
        /// </summary>
        private string getUsersXml(List<PSUser> users)
        {
            StringBuilder sb = new StringBuilder();
            XmlTextWriter w = new XmlTextWriter(new System.IO.StringWriter(sb, CultureInfo.CurrentCulture));
            w.WriteStartElement("Users");
            foreach (PSUser user in users)
            {
                w.WriteRaw(user.Xml); 
            }
            w.WriteEndElement();
            return sb.ToString();
        }
        /// <summary>
        /// 返回是否包含指定对象
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool Contains(int userid)
        {
            foreach (PSUser user in this._users)
            {
                if (user.Id == userid) return true;
            }
            return false;
        }

        /// <summary>
        /// 清除集合
        /// </summary>
        public void Clear()
        {
            this._users.Clear();
        }
        /// <summary>
        /// Goes through List.Contains and so matches by logon name ignoring case, while
        /// Contains(int) matches by Id.
        /// </summary>
        public bool Contains(PSUser value)
        {
            return _users.Contains(value);
        }
        public bool ContainsLogOnName(string logOnName)
        {
            // Both sides are trimmed and lower-cased in the current culture, so " Admin " matches
            // "admin"; a null argument throws.
            string trimmedName = logOnName.Trim().ToLower(CultureInfo.CurrentCulture);
            foreach (PSUser user in this._users)
            {
                if (user.LogOnName.Trim().ToLower(CultureInfo.CurrentCulture) == trimmedName) return true;
            }
            return false;
        }
        public int IndexOf(PSUser value)
        {
            return _users.IndexOf(value);
        }
        /// <summary>
        /// Inserts without the duplicate check that the group path of Add performs.
        /// </summary>
        public void Insert(int index, PSUser value)
        {
            _users.Insert(index, value);
        }
        public PSUser this[string logOnName]
        {
            get
            {
                return this.GetByName(logOnName);
            }
        }
        public PSUser this[int index]
        {
            get
            {
                // The getter throws IndexOutOfRangeException for a bad index, while the setter
                // leaves the check to the list, which throws ArgumentOutOfRangeException.
                if (index < 0 || index >= Count)
                {
                    throw new IndexOutOfRangeException();
                }
                return _users[index];
            }
            set
            {
                _users[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return _users.Count;
            }
        }
        /// <summary>
        /// The foreach loops in this class use this non-generic enumerator and cast each item to
        /// PSUser.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this._users.GetEnumerator();
        }
    }

    /// <summary>
    /// 定义跟Project有关的对象成员抽象类
    /// </summary>
    public abstract class PSMember:IPSMember
    {
        /// <summary>
        /// 类成员的ID
        /// </summary>
        public abstract int Id
        {
            get;
        }
        /// <summary>
        /// 类成员的姓名
        /// </summary>
        public abstract string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 类成员的登录ID
        /// </summary>
        public abstract string LogOnName
        {
            get;
            set;
        }

        /// <summary>
        /// Read by ExtendProperties only when it first creates the property set; changing it later
        /// does not affect a set that already exists.
        /// </summary>
        private PSPermissionType currentUserPermission;
        public PSPermissionType CurrentUserPermission
        {
            get { return currentUserPermission; }
            set { currentUserPermission = value; }
        }

        private PSObjectProperty _ExtendProperties;
        public PSObjectProperty ExtendProperties
        {
            get
            {
                // Created lazily on first read and bound to this member.
                if (_ExtendProperties == null)
                {
                    _ExtendProperties = new PSObjectProperty(this,currentUserPermission);
                }
                return _ExtendProperties;
            }
            set
            {
                _ExtendProperties = value;
                // An assigned property set gets this member as its owner, replacing whatever owner
                // it had.
                _ExtendProperties.Owner = new PropertyOwner(this);
            }
        }

        /// <summary>
        /// Base equality compares Id with any IPSMember, and GetHashCode returns the Id to match;
        /// PSUser overrides both with logon-name rules.
        /// </summary>
        public override bool Equals(object obj)
        {
            IPSMember p = obj as IPSMember;
            if (p != null)
            {
                if (this.Id == p.Id)
                    return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return this.Id;
        }
    }
}
