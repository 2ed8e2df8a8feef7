/*
 * Holds one message as loaded from, or sent to, the storage service, and converts it to and from
 * the service's PSMessage XML. DeSerialize reads the message attributes, the Content element and
 * the Address elements, routing each address by its Type into From, To, CC or Bcc, and collects
 * Attachment elements. Serialize writes the same attributes and lists back as one string. The user
 * id given to the constructor is used only by Delete, which asks the service to set the message
 * state to -1 for that user.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 消息对象
    /// </summary>
    public class PSMessageItem
    {
        #region 变量声明
        private string CurrentUserID;
        private Guid _id;
        private string _Title;
        private string _Content;
        private DateTime _CreateTime;
        private int _Mothod;
        private XmlDocument _Result;
        private PSMessageAddress _From;
        private int _State;
        /// <summary>
        /// Written and read as the Type attribute of the PSMessage element; GetItems selects 1 as
        /// sent and values above 1 as received.
        /// </summary>
        private int _CurrentUserType;//当前用户类型

        /// <summary>
        /// These lists are created with the item and have no setters, so callers fill them in
        /// place.
        /// </summary>
        private List<PSMessageAddress> _To = new List<PSMessageAddress>();
        private List<PSMessageAddress> _CC = new List<PSMessageAddress>();
        private List<PSMessageAddress> _bcc = new List<PSMessageAddress>();

        private List<PSAttachement> _Attachments = new List<PSAttachement>();
        #endregion

        /// <summary>
        /// 设定消息的ID
        /// </summary>
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 设定消息的标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        /// <summary>
        /// 设定消息的内容
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        /// <summary>
        /// 设定消息的创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }

        /// <summary>
        /// 设定消息的标示
        /// </summary>
        public int Mothod
        {
            get { return _Mothod; }
            set { _Mothod = value; }
        }

        /// <summary>
        /// 设定消息的回传结果
        /// </summary>
        public XmlDocument Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        public PSMessageItem(string currentUserId)
        {
            CurrentUserID = currentUserId;
        }

        /// <summary>
        /// 消息的发件人
        /// </summary>
        public PSMessageAddress From
        {
            get { return _From; }
            set { _From = value; }
        }

        /// <summary>
        /// 消息的收件人
        /// </summary>
        public List<PSMessageAddress> To
        {
            get { return _To; }
        }

        public List<PSMessageAddress> CC
        {
            get { return _CC; }
        }

        public List<PSMessageAddress> Bcc
        {
            get { return _bcc; }
        }

        public List<PSAttachement> Attachments
        {
            get { return _Attachments; }
        }

        public int State
        {
            get { return _State; }
            set { _State = value; }
        }

        public int CurrentUserType
        {
            get { return _CurrentUserType; }
            set { _CurrentUserType = value; }
        }

        public void Delete()
        {
            // Sends state -1 for this message, keyed by Id, the constructor's user id and
            // CurrentUserType; the service's boolean reply is discarded.
            WebServiceHelper.DefaultHelper.PSStorageHelper.SetMessageState(
                Id, CurrentUserID, CurrentUserType, -1);

        }

        public void Send()
        {
            
        }

        #region 序列化与反序列化
        /// <summary>
        /// 序列化PSMessage
        /// </summary>
        public string Serialize()
        {
            StringBuilder xml = new StringBuilder();
            // State is always written as 0, whatever the State property holds. CreateTime is
            // written in the current culture's default format and DeSerialize parses it with the
            // current culture, so both ends need the same culture for it to round-trip. Only Title
            // is escaped among the attributes.
            xml.AppendFormat(CultureInfo.CurrentCulture, "<PSMessage ID=\"{0}\" Title=\"{1}\" CreateTime=\"{2}\" Method=\"{3}\" Type=\"{4}\" State=\"0\">",
                Id, SecurityElement.Escape(Title), CreateTime, Mothod, CurrentUserType);
            // Content is written raw if it already parses as an XML fragment, otherwise escaped,
            // so DeSerialize reads markup back through InnerXml and escaped text through InnerText.
            xml.AppendFormat(CultureInfo.CurrentCulture, "<Content>{0}</Content>",
                ContentXml(Content));

            xml.AppendFormat(CultureInfo.CurrentCulture, "<MessageAddress>");

            // From must be non-null here, since it is dereferenced.
            xml.Append(From.Serialize());

            xml.Append(PSMessageAddress.Serialize(To));

            xml.Append(PSMessageAddress.Serialize(CC));

            xml.Append(PSMessageAddress.Serialize(Bcc));

            xml.AppendFormat(CultureInfo.CurrentCulture, "</MessageAddress>");

            // Attachments cannot be null, because the field is initialised and has no setter, so
            // only an empty list skips this block. DeSerialize finds attachments with
            // .//Attachment[@ID] at any depth, and its address query takes only Address children,
            // so the wrapping element does not change how they are read back.
            if (Attachments != null && Attachments.Count > 0)
            {
                xml.AppendFormat(CultureInfo.CurrentCulture, "<MessageAddress>");

                foreach (PSAttachement psAtt in Attachments)
                {
                    xml.Append(psAtt.Serialize());
                }
                xml.AppendFormat(CultureInfo.CurrentCulture, "</MessageAddress>");
            }

            xml.AppendFormat(CultureInfo.CurrentCulture, "</PSMessage>");
            return xml.ToString();

        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it reads the whole string as an XML
        /// fragment with DTDs prohibited: "&lt;b&gt;hi&lt;/b&gt;" parses and is returned as is,
        /// while "a &lt; b" throws XmlException and comes back as "a &amp;lt; b".
        /// </summary>
        private static string ContentXml(string content)
        {
            if (string.IsNullOrEmpty(content)) return content;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                settings.DtdProcessing = DtdProcessing.Prohibit;
                using (XmlReader reader = XmlReader.Create(new StringReader(content), settings))
                {
                    // The reader must run to the end, because XmlReader reports malformed markup
                    // only when it reaches it.
                    while (reader.Read()) { }
                }
                return content;
            }
            catch (XmlException)
            {
                return SecurityElement.Escape(content);
            }
        }

        /// <summary>
        /// 反序列化为PSMessage
        /// </summary>
        /// <param name="xml">xml节点</param>
        /// <param name="getInfo">是否需要获取Info信息</param>
        public static PSMessageItem DeSerialize(XmlNode xml, bool getInfo, string userId)
        {
            // ID, Title, CreateTime, Method and Type are required: a missing one throws
            // NullReferenceException, and a malformed value throws FormatException.
            PSMessageItem message = new PSMessageItem(userId);
            message.Id = new Guid(xml.Attributes["ID"].Value);
            message.Title = xml.Attributes["Title"].Value;
            message.CreateTime = DateTime.Parse(xml.Attributes["CreateTime"].Value, CultureInfo.CurrentCulture);
            message.Mothod = int.Parse(xml.Attributes["Method"].Value, CultureInfo.CurrentCulture);
            if (xml.SelectSingleNode("Content") != null)
            {
                // When Content has a child element, the markup is kept through InnerXml. Otherwise
                // InnerText decodes entities, so a stored "a &lt; b" reads back as "a < b".
                message.Content = xml.SelectSingleNode("Content/*") == null ? xml.SelectSingleNode("Content").InnerText : xml.SelectSingleNode("Content").InnerXml;
            }
            // State is optional and stays 0 when the attribute is absent.
            if (xml.Attributes["State"] != null)
            {
                message.State = int.Parse(xml.Attributes["State"].Value, CultureInfo.CurrentCulture);
            }
           message.CurrentUserType =int.Parse(xml.Attributes["Type"].Value, CultureInfo.CurrentCulture);
            //联系人处理  
            foreach (XmlNode xnode in xml.SelectNodes("MessageAddress/Address[@Type>0]"))
            {
                // Type 1 is the sender, 2 To, 3 CC and 4 Bcc. Other values are skipped, and when
                // several Type 1 addresses appear, the last one becomes From.
                switch (xnode.Attributes["Type"].Value)
                {
                    case "1": message.From = PSMessageAddress.DeSerialize(xnode, getInfo); break;
                    case "2": message.To.Add(PSMessageAddress.DeSerialize(xnode, getInfo)); break;
                    case "3": message.CC.Add(PSMessageAddress.DeSerialize(xnode, getInfo)); break;
                    case "4": message.Bcc.Add(PSMessageAddress.DeSerialize(xnode, getInfo)); break;
                }
            }
            //对附件的处理
            message.Attachments.AddRange(
                PSAttachement.DeSerialize(xml.SelectNodes(".//Attachment[@ID]")));

            return message;

        }
        #endregion



    }
}
