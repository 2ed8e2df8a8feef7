/*
 * Exposes one site's messages as a node for the user who was current when it was built. Its item
 * methods call the storage web service through WebServiceHelper.DefaultHelper. GetItems fetches
 * the user's message list as XML, narrows it by direction, turns each PSMessage element into a
 * PSMessageItem and drops repeated ids. GetItem fetches a single message with full address info.
 * AddMessage, SendMessage and SetMessageState send serialized items or ids back to the same
 * service.
 */
using System;
using System.Web.Services.Protocols;
using DormeMex.ClientLibrary.PSStorageService;
using System.Globalization;
using System.Web.Services;
using System.Xml;
using System.Collections.Generic;


namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// Message node of a site. Each instance keeps the site and the user it was built for.
    /// </summary>
    public class PSMessage : PSNode
    {
        /// <summary>
        /// Kept apart from _site, because the Site setter replaces only _site; ConvertUrl keeps
        /// using the site passed to the constructor.
        /// </summary>
        private PSSite CurrentSite;
        private EventBroker _Events;
        private string CurrentUserID;

        internal PSMessage(PSSite site, IPSNode parent, XmlNode node)
        {
            CurrentSite = site;
            _site = site;
            _parent = parent;
            _name = node.Attributes["name"].Value;
            _Events = new EventBroker();
            // The user id is captured once here, so GetItems, GetItem and SetMessageState act for
            // this user even if the site's current user later changes.
            CurrentUserID = site.CurrentUser.Id.ToString(CultureInfo.CurrentCulture);
        }

        public override PSNodeType NodeType
        {
            get
            {
                return PSNodeType.Message;
            }
        }

        public override PSSite Site
        {
            get
            {
                return _site;
            }
            set
            {
                _site = value;
            }
        }

        public override EventBroker Events
        {
            get
            {
                return _Events;
            }
        }

        public override void Refresh()
        {
            // Only raises the Refreshed event through the broker; nothing is fetched from the
            // service here.
            Events.FireRefreshed(this);
            return;
        }

        public override void ExecuteCommand(string cmd, object[] args)
        {
            // Only the exact, case-sensitive command "Refresh" has an effect; null, any other
            // command and args are ignored.
            if (cmd != null)
            {
                if (!(cmd == "Refresh"))
                {
                }
                else
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// 取得用户的所有信息
        /// </summary>
        /// <param name="filter">get类型 </param>
        public List<PSMessageItem> GetItems(string filter)
        {
            return GetItems(filter, CurrentUserID);
        }

        internal static List<PSMessageItem> GetItems(string filter, string userId)
        {
            string newdata = WebServiceHelper.DefaultHelper.PSStorageHelper.GetMessage(userId);
            WebServiceHelper.HandleResult(newdata);
            XmlDocument xdoc = new XmlDocument();
            List<PSMessageItem> fileList = new List<PSMessageItem>();
            // Bare ampersands in the service reply would make LoadXml throw, so they are escaped
            // first. Entities already escaped are escaped again, so "&amp;" becomes "&amp;amp;".
            xdoc.LoadXml(newdata.Replace("&", "&amp;"));
            string tmpFilter = string.Empty;
            // Turns the filter into an XPath predicate on the Type attribute. "Send" gives
            // //PSMessage[@Type=1], "receive" gives //PSMessage[@Type>1], and any other value
            // leaves tmpFilter empty, so every message is returned. A null filter throws here.
            switch (filter.ToLower(CultureInfo.CurrentCulture))
            {
                case "send":
                    tmpFilter = "[@Type=1]";
                    break;
                case "receive":
                    tmpFilter = "[@Type>1]";
                    break;
            }
            // The // query matches PSMessage elements at any depth; list items are deserialized
            // with getInfo false.
            foreach (XmlNode xnode in xdoc.FirstChild.SelectNodes("//PSMessage" + tmpFilter))
            {
                PSMessageItem node = PSMessageItem.DeSerialize(xnode, false, userId);
                // An item whose Id is already in the list is dropped, keeping the first; Contains
                // scans linearly, so this loop is quadratic in the message count.
                if (!Contains(fileList, node)) fileList.Add(node);
            }

            return fileList;
        }

        private static bool Contains(List<PSMessageItem> list, PSMessageItem item)
        {
            foreach (PSMessageItem psItem in list)
            {
                if (psItem.Id.Equals(item.Id)) return true;
            }

            return false;
        }

        public PSMessageItem GetItem(string guid)
        {
            // new Guid throws FormatException for a string that is not a GUID. The one message is
            // deserialized with getInfo true, so its addresses load their extra info.
            string newdata = WebServiceHelper.DefaultHelper.PSStorageHelper.GetMessageItem(new Guid(guid), CurrentUserID);
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(newdata);
            return PSMessageItem.DeSerialize(xdoc.FirstChild, true, CurrentUserID);
        }

        /// <summary>
        /// 添加一条新消息
        /// <param name="newMsg">要添加的消息</param>
        /// </summary>
        public bool AddMessage(PSMessageItem newMsg)
        {
            Guid msgId = WebServiceHelper.DefaultHelper.PSStorageHelper.AddMessage(newMsg.Serialize());
            // Returns true only when the service hands back the new message's id.
            return msgId != Guid.Empty;
        }

        /// <summary>
        /// Static counterpart of AddMessage for callers without a node; it uses the same success
        /// test on the returned id.
        /// </summary>
        public static bool SendMessage(PSMessageItem newMsg)
        {
            string result = newMsg.Serialize();
            Guid msgId = WebServiceHelper.DefaultHelper.PSStorageHelper.AddMessage(result);
            return msgId != Guid.Empty;
        }

        public bool SetMessageState(PSMessageItem msg, int newState)
        {
            // Pairs this node's user id with the item's CurrentUserType, read from its Type
            // attribute, and returns the service's boolean as is.
            return WebServiceHelper.DefaultHelper.PSStorageHelper.SetMessageState(msg.Id, CurrentUserID, msg.CurrentUserType, newState);

        }

        internal string ConvertUrl(string path)
        {
            string siteUrl = CurrentSite.Url.ToLower(CultureInfo.CurrentCulture);
            string lowerPath = path.ToLower(CultureInfo.CurrentCulture);
            string prefix = lowerPath[0].ToString();
            for (int i = 0; siteUrl.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) > 0; i++)
            {
                prefix = prefix + lowerPath[i + 1];
            }
            return (siteUrl + path.Substring(prefix.Length - 1));
        }

    }
}
