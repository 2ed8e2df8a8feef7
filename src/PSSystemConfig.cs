/*
 * Loads the system configuration as a string dictionary of item titles to item values, together
 * with the upload limits of a site. The constructor first asks the storage service for the allowed
 * file size and the blocked file types of the site URL. It then fills itself from the
 * configuration collection and adds the size under the key AllowFileSize. The other members query
 * or update single items through the default web service helper on each call and do not use the
 * loaded entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace DormeMex.ClientLibrary
{
    [Serializable]
    public class PSSystemConfig:Dictionary<string,string>
    {
        private PSSite _site;
        private long _allowMaxFileSize;
        private IList<string> _blockedFileTypes;

        public PSSystemConfig(PSSite site)
        {
            this._site = site;
            this._allowMaxFileSize = GetAllowFileSize();
            this._blockedFileTypes = GetBlockedFileTypes();

            string resultString = WebServiceHelper.DefaultHelper.PSStorageHelper.GetConfigValueCollection();

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(resultString);
            XmlNodeList nodes = xmldoc.DocumentElement.SelectNodes("//PSSystemConfig");
            foreach (XmlNode node in nodes)
            {
                // Dictionary.Add throws on a repeated key, so duplicate item titles, or an item
                // titled AllowFileSize, make the constructor fail. A node missing either attribute
                // makes it fail as well.
                this.Add(node.Attributes["ItemTitle"].Value.ToString(), node.Attributes["ItemValue"].Value.ToString());
            }
            this.Add("AllowFileSize",_allowMaxFileSize.ToString(System.Globalization.CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Restores only the dictionary entries. The site, size and blocked-type fields are not
        /// serialized, so a deserialized instance reports a size of 0 and a null blocked-type list,
        /// although its AllowFileSize entry remains.
        /// </summary>
        protected PSSystemConfig(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public long AllowMaxFileSize
        {
            get { return _allowMaxFileSize; }
        }

        public IList<string> BlockedFileTypes
        {
            get { return _blockedFileTypes; }
        }

        private long GetAllowFileSize()
        {
            string result = WebServiceHelper.DefaultHelper.PSStorageHelper.GetAllowMaxFileSize(this._site.Url);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(result);
            // The reply's root element must be named long, and its text is parsed with the current
            // culture: <long>1048576</long> gives 1048576. Any other root leaves the node null,
            // and reading its text then fails.
            XmlNode allowFileSizeNode = xmldoc.SelectSingleNode("long");
            return long.Parse(allowFileSizeNode.InnerText, System.Globalization.CultureInfo.CurrentCulture);
        }

        private IList<string> GetBlockedFileTypes()
        {
            IList<string> result = new List<string>();
            string resultString = WebServiceHelper.DefaultHelper.PSStorageHelper.GetBlockFileTypes(_site.Url);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(resultString);
            // Each child of the ArrayOfString root becomes one entry, taken from its text, in
            // reply order.
            XmlNode masterNode = xmldoc.SelectSingleNode("ArrayOfString");
            foreach (XmlNode node in masterNode.ChildNodes)
            {
                result.Add(node.InnerText);
            }
            return result;
        }

        public static string GetConfigItemValue(string titlename)
        {
            return WebServiceHelper.DefaultHelper.PSStorageHelper.GetConfigValue(titlename);
        }
        public static string GetConfigItemAttachments(string titlename)
        {
            return WebServiceHelper.DefaultHelper.PSStorageHelper.GetConfigAttachments(titlename);

        }

        public string GetConfigItemAttachmentContent(string titlename)
        {
            return WebServiceHelper.DefaultHelper.PSStorageHelper.GetConfigAttachmentContent(titlename);
        }
        #region implement ISerrializable interface
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion

        /// <summary>
        /// Not cached: each read calls the service and builds a new dictionary, so keep the result
        /// rather than reading this property in a loop.
        /// </summary>
        public static Dictionary<string, string> Configs
        {
            get
            {
                return GetConfigItemValueCollection();
            }
        }

        private static Dictionary<string, string> GetConfigItemValueCollection()
        {
            string resultString = WebServiceHelper.DefaultHelper.PSStorageHelper.GetConfigValueCollection();

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(resultString);
            XmlNodeList nodes = xmldoc.DocumentElement.SelectNodes("//PSSystemConfig");
            Dictionary<string, string> configs = new Dictionary<string, string>();
            foreach (XmlNode node in nodes)
            {
                configs.Add(node.Attributes["ItemTitle"].Value.ToString(), node.Attributes["ItemValue"].Value.ToString());
            }
            return configs;
        }

        public static bool UpdateConfigItemValue(string titlename, string listitemvalue)
        {
            return WebServiceHelper.DefaultHelper.PSStorageHelper.UpdateConfigValue(titlename, listitemvalue);
        }

    }
}
