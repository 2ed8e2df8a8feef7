/*
 * Holds the shared enums and member interfaces of the client library, plus three small classes
 * that turn values into XML text and back. PSAttachement and TaskFilter build their elements with
 * string.Format and pass every attribute through SecurityElement.Escape. PSAttachement also reads
 * a list of its elements back, while PSObjectMemberParse parses one element through XmlDocument.
 * Formatting and parsing use InvariantCulture, so the XML does not depend on the user's culture.
 * Several enums give two names to one value, and those names are interchangeable in comparisons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Xml;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    public enum PSNodeType
    {
        Site,
        Project,
        Folder,
        File,
        Template,
        Container,
        Workspace,
        ProjectManagement,
        Message,
        Task,
        TaskFolder,
        TaskItem,
        Workflow,
        WorkflowInstance,
        Search,
        Report,
        RecycleBin
    }

    /// <summary>
    /// 剪贴板操作。StorageHelper 以字节保存：2 表示复制，1 表示剪切。
    /// </summary>
    public enum ClipBoardOpType : byte
    {
        /// <summary>
        /// Each pair of names shares one byte: None and Null are 0, Moving and Cut are 1, and
        /// Copying and Copy are 2.
        /// </summary>
        None = 0,
        Null = None,
        Moving = 1,
        Cut = Moving,
        Copying = 2,
        Copy = Copying
    }

    public enum PSFileType
    {
        Other,
        DWG,
        DWF,
        DWT,
        Master,
        CS,
        TXT,
        DOC,
        Excel
    }

    public enum PSFileAttachementType
    {
        CommonFile,
        MarkupFile,
        RefXMLFile
    }

    public enum UpdateAction
    {
        CheckIn,
        Update
    }

    public enum PSGroupType
    {
        Security,
        SPGroup,
        AADGrop
    }

    public enum PSReportType
    {
        Directory,
        Xslt,
        Local
    }

    /// <summary>
    /// 报表所属的对象种类（报表定义的 object 属性）。
    /// </summary>
    public enum PSReportObjectType
    {
        Site,
        Project,
        Folder,
        File,
        Task,
        Workflow,
        User
    }

    public enum PSMessageMemberType
    {
        /// <summary>
        /// Explicit numbers fix EMail, User and Group at 0, 1 and 2 even if the members are
        /// reordered.
        /// </summary>
        EMail = 0,
        User = 1,
        Group = 2
    }

    public enum PSPermissionActionType
    {
        None,
        SpecialPermission,
        BreakInheritance,
        BreakInheritanceAndCopyRoleAssignment
    }

    public enum PSRoleAssignmentActionType
    {
        /// <summary>
        /// Only None is pinned. The rest count on from it: Add 1, Edit 2, Remove 3, DoNothing 4,
        /// DelSpecialRoleAssignment 5.
        /// </summary>
        None = 0,
        Add,
        Edit,
        Remove,
        DoNothing,
        DelSpecialRoleAssignment
    }

    public enum PSProjectManagementType
    {
        None
    }

    /// <summary>
    /// 属性类型：1 字符串，2 数值，3 日期，4 枚举。Number/Date/Category 是同一值的另一名称。
    /// </summary>
    public enum PSPropertyType
    {
        /// <summary>
        /// No member is 0, so default(PSPropertyType) matches no name and must be handled as an
        /// unset type.
        /// </summary>
        String = 1,
        Numeric = 2,
        Number = Numeric,
        DateTime = 3,
        Date = DateTime,
        Enum = 4,
        Category = Enum,
        /// <summary>
        /// FloatNum is pinned at 5, the next number after the aliased Enum and Category.
        /// </summary>
        FloatNum = 5
    }

    /// <summary>
    /// False is 0 and True is 1, so casting the integer 1 gives True.
    /// </summary>
    public enum BooleanType
    {
        False,
        True
    }

    public interface IPSMember
    {
        int Id { get; }
        string Name { get; set; }
        string LogOnName { get; set; }
    }

    /// <summary>
    /// Declares no members, like the other empty collection, version, attachment and discussion
    /// interfaces below, so implementing it adds no obligation.
    /// </summary>
    public interface IPSFileCollection
    {
    }

    public interface IPSFolderCollection
    {
    }

    public interface IPSProjectCollection
    {
    }

    public interface IPSFileVersion
    {
    }

    public interface IPSFileAttachment
    {
    }

    public interface IPSFileDiscussion
    {
    }

    public interface IPSRoleAssignment
    {
        string ID { get; set; }
        string Name { get; set; }
        PSPermissionType Role { get; set; }
        string Mask { get; set; }
    }

    public interface IPSRoleAssignmentCollection
    {
    }

    /// <summary>
    /// 取得文件内容的方式。
    /// </summary>
    internal interface IPSGetFileContent
    {
        byte[] OpenBinary();
        void Cancel();
    }

    /// <summary>
    /// 消息、流程步骤中的文件附件：&lt;Attachment ID Path Version Name Author/&gt;，Version 为 0 表示当前版本。
    /// </summary>
    public class PSAttachement
    {
        /// <summary>
        /// Assigned only by the constructor, and the properties are read-only, so an attachment
        /// does not change after it is built.
        /// </summary>
        private string _fileId;
        private string _path;
        private string _version;
        private string _name;
        private string _author;

        public PSAttachement(string id, string path, string version, string name, string author)
        {
            _fileId = id;
            _path = path;
            _version = version;
            _name = name;
            _author = author;
        }

        public string FileId
        {
            get { return _fileId; }
        }

        public string Path
        {
            get { return _path; }
        }

        public string Version
        {
            get { return _version; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Author
        {
            get { return _author; }
        }

        public bool ISCurrentVersion
        {
            // A null, empty or "0" version counts as current. "3" and " 0" do not, because the
            // text is compared exactly.
            get { return string.IsNullOrEmpty(_version) || _version == "0"; }
        }

        public string Serialize()
        {
            // Escaping turns quotes, ampersands and angle brackets into entities, so a Name such
            // as a"b is written as a&quot;b and cannot end the attribute early.
            return string.Format(CultureInfo.InvariantCulture, "<Attachment ID=\"{0}\" Path=\"{1}\" Version=\"{2}\" Name=\"{3}\" Author=\"{4}\"/>",
                SecurityElement.Escape(_fileId), SecurityElement.Escape(_path), SecurityElement.Escape(_version),
                SecurityElement.Escape(_name), SecurityElement.Escape(_author));
        }

        /// <summary>
        /// The list is built in full before it is returned. ID is read directly, so a node without
        /// it throws NullReferenceException, while a missing Path, Version, Name or Author becomes
        /// an empty string.
        /// </summary>
        public static IEnumerable<PSAttachement> DeSerialize(XmlNodeList nodes)
        {
            List<PSAttachement> list = new List<PSAttachement>();
            foreach (XmlNode node in nodes)
            {
                list.Add(new PSAttachement(node.Attributes["ID"].Value, Attribute(node, "Path"), Attribute(node, "Version"),
                    Attribute(node, "Name"), Attribute(node, "Author")));
            }
            return list;
        }

        private static string Attribute(XmlNode node, string name)
        {
            return node.Attributes[name] == null ? string.Empty : node.Attributes[name].Value;
        }
    }

    /// <summary>
    /// 任务的指派成员：&lt;PSObjectMember MemberID=".." MemberType="0 用户，1 组"/&gt;。
    /// </summary>
    public class PSObjectMemberParse
    {
        private string _memberId;
        private int _memberType;

        public string MemberID
        {
            get { return _memberId; }
            set { _memberId = value; }
        }

        public int MemberType
        {
            get { return _memberType; }
            set { _memberType = value; }
        }

        public string Serialize()
        {
            // MemberType is written with InvariantCulture, which matches the InvariantCulture
            // parse in DeSerialize, so a value round-trips.
            return string.Format(CultureInfo.InvariantCulture, "<PSObjectMember MemberID=\"{0}\" MemberType=\"{1}\"/>", _memberId, _memberType);
        }

        /// <summary>
        /// outerXml must be one well-formed element, or LoadXml throws XmlException. Both
        /// attributes are required: a missing one throws NullReferenceException, and a non-integer
        /// MemberType throws FormatException.
        /// </summary>
        public static PSObjectMemberParse DeSerialize(string outerXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(outerXml);
            PSObjectMemberParse parse = new PSObjectMemberParse();
            parse.MemberID = doc.DocumentElement.Attributes["MemberID"].Value;
            parse.MemberType = int.Parse(doc.DocumentElement.Attributes["MemberType"].Value, CultureInfo.InvariantCulture);
            return parse;
        }
    }

    /// <summary>
    /// 我的任务的过滤条件：&lt;TaskFilter Name=".." State=".."/&gt;，空值表示不过滤。
    /// </summary>
    public class TaskFilter
    {
        private string _name;
        private string _state;

        /// <summary>任务名称中包含的文字</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>任务状态（PSTaskState 名称）</summary>
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string Serialize()
        {
            // Null properties are written as empty attributes, so both Name and State are always
            // present in the element.
            return string.Format(CultureInfo.InvariantCulture, "<TaskFilter Name=\"{0}\" State=\"{1}\"/>",
                SecurityElement.Escape(_name ?? string.Empty), SecurityElement.Escape(_state ?? string.Empty));
        }
    }
}
