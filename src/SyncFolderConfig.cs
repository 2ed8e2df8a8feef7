/*
 * Wraps one MatchFolder element and exposes its attributes as properties. Setters change only the
 * in-memory node; nothing reaches disk until Update or SyncFolderConfigCollection.Add saves the
 * whole shared document.
 */
namespace DormeMex.ClientLibrary
{
    using System;
    using System.Xml;
    using System.Globalization;

    public class SyncFolderConfig
    {
        /// <summary>
        /// Internal so SyncFolderConfigCollection can append and remove the element itself.
        /// </summary>
        internal XmlNode _node;

        internal SyncFolderConfig(XmlNode node)
        {
            _node = node;
        }

        public void Update()
        {
            _node.OwnerDocument.Save(UserSetting.ConfigPath);
        }

        public DateTime ModifyTime
        {
            get
            {
                // A missing attribute is first written with the current time in the current
                // culture's format, so the fallback parse below is needed even for new entries.
                string modifyTime = XmlHelper.GetAttribute(_node, "ModifyTime", DateTime.Now.ToString());
                DateTime time;
                // Times are written in the round-trip form; older files hold the current culture's form.
                if (DateTime.TryParseExact(modifyTime, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time))
                {
                    return time;
                }
                return Convert.ToDateTime(modifyTime,CultureInfo.CurrentCulture);
            }
            // Writing the round-trip "o" form keeps the Kind and full precision, and lets the
            // first parse attempt succeed.
            set { XmlHelper.SetAttribute(_node, "ModifyTime", value.ToString("o", CultureInfo.InvariantCulture)); }
        }

        public string LocalFolderPath
        {
            get { return XmlHelper.GetAttribute(_node, "LocalPath", string.Empty); }
            set { XmlHelper.SetAttribute(_node, "LocalPath", value); }
        }

        public string ServerProjectUrl
        {
            get { return XmlHelper.GetAttribute(_node, "ServerProjectUrl", string.Empty); }
            set { XmlHelper.SetAttribute(_node, "ServerProjectUrl", value); }
        }

        public string ServerRelatedUrl
        {
            get { return XmlHelper.GetAttribute(_node, "ServerRelatedUrl", string.Empty); }
            set { XmlHelper.SetAttribute(_node, "ServerRelatedUrl", value); }
        }

        public string Guid
        {
            get { return XmlHelper.GetAttribute(_node, "Guid", string.Empty); }
            set { XmlHelper.SetAttribute(_node, "Guid", value); }
        }
    }
}
