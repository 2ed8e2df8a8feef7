/*
 * Holds the permission groups of one project, loaded from the server when the collection is built.
 * Add, Remove and Update send the affected groups to the server as a Groups XML document and check
 * the reply with WebServiceHelper.HandleResult before the local list changes. Lookups by id or
 * name, indexing, Clear and Insert work only on the local list and never call the server. The
 * generic enumerator wraps the list's own enumerator and casts each element to PSGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using DormeMex.Common;
using System.Globalization;

namespace DormeMex.ClientLibrary
{
    /// <summary> 
    /// 表示组的集合
    /// </summary>
    public class PSGroupCollection : IEnumerable<PSGroup>
    {
        /// <summary>
        /// Adapts the untyped list enumerator to IEnumerator&lt;PSGroup&gt;. Each Current value is
        /// cast, so a non-PSGroup element would throw InvalidCastException.
        /// </summary>
        private class PSGroupCollectionEnumerator : IEnumerator<PSGroup>
        {
            IEnumerator _enumerator;
            public PSGroupCollectionEnumerator(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }

            public PSGroup Current
            {
                get { return (PSGroup)_enumerator.Current; }
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            object IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }
        }

        PSProject _owner;
        List<PSGroup> _groups = new List<PSGroup>();
        /// <summary>
        /// The owner must be a non-null PSProject. Any other value throws ArgumentException before
        /// any server call, and a PSProject owner triggers one server request for the group list.
        /// </summary>
        internal PSGroupCollection(object owner)
        {
            if (owner == null)
                throw new ArgumentException("wrong owner");


            this._owner = owner as PSProject;
            if (this._owner != null)
            {
                string result = string.Empty;
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                using (WebServiceHelper webservice = new WebServiceHelper(this._owner.ProjectUrl))
                {
                    result = webservice.PSPermissionHelper.GetGroupCollectionFromWeb();
                }

                // The reply is checked before it is parsed, so an error reply is reported by
                // HandleResult rather than by the XML parser.
                WebServiceHelper.HandleResult(result);
                xmlDoc.LoadXml(result);

                PSGroup group;
                // Every PSGroup element at any depth becomes one group, in document order.
                foreach (System.Xml.XmlNode node in xmlDoc.SelectNodes(".//PSGroup"))
                {
                    group = new PSGroup(node);
                    this._groups.Add(group);
                }
            }
            else
            {
                throw new ArgumentException("wrong owner");
            }
        }

        /// <summary>
        /// 获取组的Xml
        /// </summary>
        public string Xml
        {
            get
            {
                return this.getGroupsXml(_groups);
            }
        }

        /// <summary>
        /// Writes each group's own Xml unchanged inside one Groups element. For example, two groups
        /// give &lt;Groups&gt; followed by the two group fragments and then &lt;/Groups&gt;. Add,
        /// Remove and the Xml property all use this format.
        /// </summary>
        string getGroupsXml(List<PSGroup> groups)
        {
            StringBuilder builder = new StringBuilder();
            XmlTextWriter xmlWriter = new XmlTextWriter(new System.IO.StringWriter(builder, CultureInfo.CurrentCulture));
            xmlWriter.WriteStartElement("Groups");
            foreach (PSGroup group in groups)
            {
                xmlWriter.WriteRaw(group.Xml);
            }
            xmlWriter.WriteEndElement();

            return builder.ToString();
        }
        /// <summary>
        /// 把组转换为基类的列表
        /// </summary>
        /// <returns>成员列表</returns>
        public List<IPSMember> ToBase()
        {
            List<IPSMember> baseGroups = new List<IPSMember>();
            // foreach over this binds to the public non-generic GetEnumerator, so each element is
            // cast to PSGroup as it is read.
            foreach (PSGroup group in this)
            {
                baseGroups.Add(group);
            }
            return baseGroups;
        }

        /// <summary>
        /// 通过Id查找组
        /// </summary>
        /// <param name="id">组Id</param>
        /// <returns>找到的组，否则为null</returns>
        public PSGroup GetById(string id)
        {
            PSGroup group = null;
            foreach (PSGroup item in this)
            {
                // Ids are compared as text, so the id argument must match the culture-formatted
                // integer exactly, for example "12" and not "012". The first match is returned.
                if (id == item.Id.ToString(CultureInfo.CurrentCulture))
                {
                    group = item;
                    break;
                }
            }
            return group;
        }

        /// <summary>
        /// 通过name查找组
        /// </summary>
        /// <param name="name">组名</param>
        /// <returns>找到的组，否则为null</returns>
        public PSGroup GetByName(string name)
        {
            PSGroup group = null;
            foreach (PSGroup item in this)
            {
                // SharePoint and AAD groups are matched on the name that GetAbsoluteProperty
                // builds from the group name and project id, never on the bare name.
                if (item.GroupType == PSGroupType.SPGroup)
                {
                    if (name == FormatHelper.GetAbsoluteProperty(item.Name, item.ProjectId))
                    {
                        group = item; break;
                    }
                }
                else if (item.GroupType == PSGroupType.AADGrop)
                {
                    if (name == FormatHelper.GetAbsoluteProperty(item.Name, item.ProjectId))
                    {
                        group = item; break;
                    }
                }
                else
                {
                    // This branch is taken when the owner's runtime type is exactly PSSite or the
                    // owner is the root. In that case any group with the same plain name matches,
                    // site groups included.
                    if (_owner.GetType() == typeof(PSSite) || _owner.IsRoot())
                    {
                        if (name == item.Name)
                        {
                            group = item;
                            break;
                        }
                    }
                    else
                    {
                        //如果从计划集合查找，需要区分系统组和计划组
                        if (name == item.Name && !item.IsSiteGroup)
                        {
                            group = item;
                            break;
                        }
                    }
                }
            }
            return group;
        }

        #region 改变集合及影响web端方法

        /// <summary>
        /// 添加接口，添加一个组
        /// </summary>
        /// <param name="group">组</param>
        public void Add(PSGroup group)
        {
            List<PSGroup> list = new List<PSGroup>();
            list.Add(group);

            this.Add(list);
        }

        /// <summary>
        /// 添加方法，把Group添加到列表里并把改变更新到server端
        /// </summary>
        /// <param name="groups">组列表</param>
        public void Add(List<PSGroup> groups)
        {
            // An empty list makes no server call and changes nothing.
            if (groups.Count > 0)
            {
                if (this._owner != null)
                {
                    using (WebServiceHelper webservice = new WebServiceHelper(this._owner.ProjectUrl))
                    {
                        string result = string.Empty;

                        result = webservice.PSPermissionHelper.AddGroupsByID(this.getGroupsXml(groups));

                        WebServiceHelper.HandleResult(result);

                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(result);

                        foreach (PSGroup item in groups)
                        {
                            // Only groups with Id 0 take their ID, ProjectID and IsSiteGroup from
                            // the reply. The reply element is found by the first Name attribute
                            // equal to the group's name, so groups that share a name get the same
                            // values.
                            if (item.Id == 0)
                            {
                                XmlNode xmlNode = null;
                                foreach (XmlNode candidate in xmldoc.SelectNodes("//PSGroup"))
                                {
                                    if (candidate.Attributes["Name"] != null && candidate.Attributes["Name"].Value == item.Name)
                                    {
                                        xmlNode = candidate;
                                        break;
                                    }
                                }
                                item.setID(int.Parse(xmlNode.Attributes["ID"].Value, CultureInfo.CurrentCulture),
                                    xmlNode.Attributes["ProjectID"].Value, 
                                    bool.Parse(xmlNode.Attributes["IsSiteGroup"].Value));
                            }
                        }

                        // Groups join the local list only after the server accepted them and their
                        // ids were set.
                        foreach (PSGroup item in groups)
                        {
                            this._groups.Add(item);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 从集合里移除一个组并对应移除server端对应的组
        /// </summary>
        /// <param name="group">组</param>
        public void Remove(PSGroup group)
        {
            List<PSGroup> list = new List<PSGroup>();
            list.Add(group);

            this.Remove(list);
        }

        /// <summary>
        /// 从集合里移除一组组并对应移除server端对应的组
        /// </summary>
        /// <param name="groups">组列表</param>
        public void Remove(List<PSGroup> groups)
        {
            string result = string.Empty;
            WebServiceHelper webservice = new WebServiceHelper(this._owner.ProjectUrl);
            // The server removal and its result check come first. If HandleResult throws, the
            // local list keeps the groups.
            result = webservice.PSPermissionHelper.RemoveGroups(this.getGroupsXml(groups));
            WebServiceHelper.HandleResult(result);
            
            foreach (PSGroup group in groups)
            {
                // List.Remove ignores groups that are not in the local list.
                this._groups.Remove(group);
            }
        }

        /// <summary>
        /// 更新组属性及对应更新server端的组
        /// </summary>
        public void Update()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<Groups>");
            //找到有改变的组（Modify标志==true）
            foreach (PSGroup group in this._groups)
            {
                // Only groups whose IsModified flag is set are sent. If none are set, the server
                // still receives an empty <Groups></Groups> document.
                if (group.IsModified) { builder.Append(group.Xml); }
            }
            builder.Append("</Groups>");

            string result = string.Empty;
            WebServiceHelper webservice = new WebServiceHelper(this._owner.ProjectUrl);
            result = webservice.PSPermissionHelper.UpdateGroup(builder.ToString());
            WebServiceHelper.HandleResult(result);
        }
        #endregion

        /// <summary>
        /// 清除集合里的组
        /// </summary>
        public void Clear()
        {
            // This empties only the local list. Groups on the server stay.
            this._groups.Clear();
        }

        /// <summary>
        /// 判断是否包含组
        /// </summary>
        /// <param name="value">组对象</param>
        /// <returns>存在则返回true否则false</returns>
        public bool Contains(PSGroup value)
        {
            return this._groups.Contains(value);
        }

        /// <summary>
        /// 获得Group对应的索引下标
        /// </summary>
        /// <param name="value">Group对象</param>
        /// <returns>成功时返回大于或等于0的整数；否则为 -1。</returns>
        public int IndexOf(PSGroup value)
        {
            return this._groups.IndexOf(value);
        }

        /// <summary>
        /// 把组插入集合的指定的下标处
        /// </summary>
        /// <param name="index">整数型下标（指定下标）</param>
        /// <param name="value">组对象</param>
        public void Insert(int index, PSGroup value)
        {
            // Insert and the index setter below change only the local list and send nothing to the
            // server.
            this._groups.Insert(index, value);
        }
        /// <summary>
        /// 按名获取组
        /// </summary>
        /// <param name="name">组名</param>
        /// <returns>名字相同的组，否则为null</returns>
        /// <undone>已经被Obsolute（过时的方法不推荐使用）</undone>
        [Obsolete]
        public PSGroup this[string name]
        {
            // This uses the same owner-dependent matching rules as GetByName.
            get { return this.GetByName(name); }
        }

        /// <summary>
        /// 按下标设置和获取组
        /// </summary>
        /// <param name="index">整数下标（指定设置的下标）</param>
        /// <returns>PSGroup中相应下标的PSGroup</returns>
        public PSGroup this[int index]
        {
            get
            {
                return this._groups[index];
            }
            set
            {
                this._groups[index] = value;
            }
        }

        /// <summary>
        /// 组的计数
        /// </summary>
        public int Count
        {
            get { return _groups.Count; }
        }

        #region IEnumerable 成员
        /// <summary>
        /// 获得迭代
        /// </summary>
        /// <returns>迭代器</returns>
        public IEnumerator GetEnumerator()
        {
            return this._groups.GetEnumerator();
        }
        #endregion

        #region IEnumerable<PSGroup> 成员
        /// <summary>
        /// 获得一个迭代对象（组）
        /// </summary>
        /// <returns>迭代器</returns>
        IEnumerator<PSGroup> IEnumerable<PSGroup>.GetEnumerator()
        {
            // This wraps the public non-generic enumerator so that typed foreach loops and LINQ
            // see PSGroup elements.
            return new PSGroupCollectionEnumerator(this.GetEnumerator());
        }
        #endregion

        /// <summary>
        /// 判断是否包含指定Id的组
        /// </summary>
        /// <param name="id">组Id</param>
        /// <returns>如果包含组则返回true，否则返回false</returns>
        internal bool Contains(int id)
        {
            // This matches the integer id directly, unlike GetById, which compares formatted text.
            foreach (PSGroup group in this._groups)
            {
                if (group.Id == id)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
