/*
 * Gives one site user's settings from the shared UserSetting.Config document. These are the sync
 * options stored as attributes on the user's Setings element, the user's checked-out files, and
 * the MatchFolder entries under Setings. The constructor finds the Setings and User elements by
 * lowercased site URL and user name, the same form SetLogonUser writes, so that method must have
 * created them first. The sync property setters write to the XML and save the whole document at
 * once.
 */
namespace DormeMex.ClientLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using DormeMex.ClientLibrary.Resources;
    using System.Globalization;

    public class PSSiteUserConfig
    {
        private CheckOutFileDictionary _checkOutFileList;
        /// <summary>
        /// The user's Setings element; it holds the sync attributes and is the parent of
        /// MatchFolder entries.
        /// </summary>
        private XmlNode _currentNode;
        /// <summary>
        /// The User element, parent of CheckOutFiles.
        /// </summary>
        private XmlNode _userNode;
        private SyncFolderConfigCollection _syncFolderConfigs;

        internal PSSiteUserConfig(LogOnUser logOnInformation)
        {
            string currentNodePath = GetSetingsPath(logOnInformation);
            // Same path as GetSetingsPath minus the final /Setings step.
            string userNodePath = "/UserSetings/Site[@Url=" + UserSetting.XPathLiteral(logOnInformation.SiteUrl.ToLower(CultureInfo.CurrentCulture)) + "]/User[@UserName=" + UserSetting.XPathLiteral(logOnInformation.UserName.ToLower(CultureInfo.CurrentCulture)) + "]";

            _currentNode = UserSetting.Config.SelectSingleNode(currentNodePath);

            _userNode = UserSetting.Config.SelectSingleNode(userNodePath);

            InitialCheckOutFileList();
        }

        #region checkout file list
        /// <summary>
        /// Initial Check Out File List.
        /// And add(if not exist) checkOut files node in current user node.
        /// </summary>
        private void InitialCheckOutFileList()
        {
            // Creating the element here keeps the CheckOutFileDictionary constructor from throwing
            // FileNotFoundException for a user who has no checked-out files yet.
            XmlNode checkOutFilesNode = _userNode.SelectSingleNode("CheckOutFiles");
            if (checkOutFilesNode == null)
            {
                checkOutFilesNode = _userNode.OwnerDocument.CreateNode(XmlNodeType.Element,
                    "CheckOutFiles", "");

                _userNode.AppendChild(checkOutFilesNode);
                _userNode.OwnerDocument.Save(UserSetting.ConfigPath);
            }
            _checkOutFileList = new CheckOutFileDictionary(_userNode);
        }

        public CheckOutFileDictionary CheckOutFileList
        {
            get { return _checkOutFileList; }
        }

        #endregion

        public static string GetSetingsPath(LogOnUser logOnInformation)
        {
            return "/UserSetings/Site[@Url=" + UserSetting.XPathLiteral(logOnInformation.SiteUrl.ToLower(CultureInfo.CurrentCulture)) + "]/User[@UserName=" + UserSetting.XPathLiteral(logOnInformation.UserName.ToLower(CultureInfo.CurrentCulture)) + "]/Setings";
        }

        #region config
        public string SyncMode
        {
            get
            {
                // Reading a missing attribute adds it to the node in memory through
                // XmlHelper.GetAttribute, though nothing is saved here.
                string syncMode = XmlHelper.GetAttribute(_currentNode, "SyncMode", null);
                return Convert.ToString(syncMode, CultureInfo.CurrentCulture);
            }
            set
            {
                XmlHelper.SetAttribute(_currentNode, "SyncMode", value.ToString());
                _currentNode.OwnerDocument.Save(UserSetting.ConfigPath);
            }
        }

        public DateTime SyncTimePoint
        {
            get
            {
                string time = XmlHelper.GetAttribute(_currentNode, "SyncTimePoint", null);
                if (string.IsNullOrEmpty(time))
                {
                    return DateTime.Now;
                }
                // Parsed with the current culture, matching the culture-dependent
                // DateTime.ToString the setter writes. An empty or missing value yields the
                // current time instead.
                return Convert.ToDateTime(time, CultureInfo.CurrentCulture);
            }
            set
            {
                XmlHelper.SetAttribute(_currentNode, "SyncTimePoint", value.ToString());
                _currentNode.OwnerDocument.Save(UserSetting.ConfigPath);
            }
        }

        public int SyncTimeStep
        {
            get
            {
                // A missing value falls back to 1200. Text that is not an integer makes
                // Convert.ToInt32 throw FormatException.
                string time = XmlHelper.GetAttribute(_currentNode, "SyncTimeStep", "1200");
                return Convert.ToInt32(time, CultureInfo.CurrentCulture);
            }
            set
            {
                XmlHelper.SetAttribute(_currentNode, "SyncTimeStep", value.ToString(CultureInfo.CurrentCulture));
                _currentNode.OwnerDocument.Save(UserSetting.ConfigPath);
            }
        }
        #endregion

        public SyncFolderConfig CreateNewSyncFolderConfig()
        {
            // The new element stays detached from the tree until SyncFolderConfigCollection.Add
            // appends it under Setings.
            XmlNode node = _currentNode.OwnerDocument.CreateElement("MatchFolder");

            return new SyncFolderConfig(node);
        }

        public SyncFolderConfigCollection SyncFolderConfigs
        {
            get
            {
                // Built once from the Setings element and cached, so later changes stay visible
                // only when made through this same collection.
                if (_syncFolderConfigs == null)
                {
                    _syncFolderConfigs = new SyncFolderConfigCollection(_currentNode);
                }

                return _syncFolderConfigs;
            }
        }
    }
}
