/*
 * Keeps an in-memory map from GUID to CheckOutFile that mirrors the COFile children of a user's
 * CheckOutFiles element in the shared settings document. The constructor loads the existing
 * children once. AddCheckFile and RemoveCheckFile change both the map and the XML, then save the
 * whole document to UserSetting.ConfigPath. The inherited Add and Remove touch only the map, so
 * callers must use these two methods to keep the map and the XML in step.
 */
namespace DormeMex.ClientLibrary
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Xml;
    using DormeMex.ClientLibrary.Resources;

    [Serializable]
    public class CheckOutFileDictionary : Dictionary<string, CheckOutFile>
    {
        /// <summary>
        /// Parent element that new COFile nodes are appended to and removed from. It is set while
        /// loading and is not part of the serialized state.
        /// </summary>
        XmlNode _checkFilesNode;

        /// <summary>
        /// Expects the CheckOutFiles child to exist already; PSSiteUserConfig creates it before
        /// constructing this class.
        /// </summary>
        public CheckOutFileDictionary(XmlNode userNode)
        {
            XmlNode checkFilesNode = userNode.SelectSingleNode("CheckOutFiles");
            if (checkFilesNode == null)
            {
                throw new FileNotFoundException(StringInformationRes.NotFoundCheckOutFilesInConfig);
            }

            InitialCoFilesDictionary(checkFilesNode);
        }

        protected CheckOutFileDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private void InitialCoFilesDictionary(XmlNode checkFilesNode)
        {
            _checkFilesNode = checkFilesNode;
            foreach (XmlNode node in _checkFilesNode.ChildNodes)
            {
                // Each child must carry a GUID attribute. Url is optional and defaults to an empty
                // string, and the element text is the local path.
                string guid = node.Attributes["GUID"].Value;
                string url = String.Empty;
                if (node.Attributes["Url"] != null)
                {
                    url = node.Attributes["Url"].Value;
                }
                string localPath = node.InnerText;
                // When GUIDs repeat, the first child wins; later ones stay in the XML but not in
                // the map.
                if (!this.ContainsKey(guid))
                {
                    CheckOutFile coFile = new CheckOutFile(url, localPath);
                    this.Add(guid, coFile);
                }
            }
        }

        public void AddCheckFile(string guid, string url, string localPath)
        {
            CheckOutFile coFile = new CheckOutFile(url, localPath);
            // Dictionary.Add throws ArgumentException on a duplicate GUID here, before any XML is
            // written.
            this.Add(guid, coFile);
            XmlNode checkFileNode = _checkFilesNode.OwnerDocument.CreateNode(XmlNodeType.Element, "COFile", "");
            checkFileNode.InnerText = localPath;

            XmlAttribute checkFileNodeGuidAttr = _checkFilesNode.OwnerDocument.CreateAttribute("GUID");
            checkFileNodeGuidAttr.Value = guid;
            checkFileNode.Attributes.Append(checkFileNodeGuidAttr);

            XmlAttribute checkFileNodeUrlAttr = _checkFilesNode.OwnerDocument.CreateAttribute("Url");
            checkFileNodeUrlAttr.Value = url;
            checkFileNode.Attributes.Append(checkFileNodeUrlAttr);

            _checkFilesNode.AppendChild(checkFileNode);
            _checkFilesNode.OwnerDocument.Save(UserSetting.ConfigPath);
        }

        public void RemoveCheckFile(string guid)
        {
            // Removes every child whose GUID matches. Stepping i back keeps the loop from skipping
            // the node that slides into the removed slot.
            for (int i = 0; i < _checkFilesNode.ChildNodes.Count; i++)
            {
                XmlNode node = _checkFilesNode.ChildNodes[i];
                if (node.Attributes["GUID"].Value == guid)
                {
                    _checkFilesNode.RemoveChild(node);
                    i--;
                }
            }

            _checkFilesNode.OwnerDocument.Save(UserSetting.ConfigPath);
            // Removing an absent key just returns false, so an unknown GUID still saves the
            // document without error.
            this.Remove(guid);
        }


        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
