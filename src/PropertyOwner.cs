/*
 * Describes the owner of a set of properties as four strings: id, type tag, site URL and current
 * user. It turns them to and from a single Owner XML element. The constructor builds the type tag
 * from the runtime object and takes the id from a PSObject, or from a user's Sid or a group's Id.
 * DeSerialize reads back the attributes that Serialize writes.
 */
using System;
using System.Globalization;
using System.Security;
using System.Xml;


namespace DormeMex.ClientLibrary
{
    public class PropertyOwner
    {
        private string _ID;
        private string _Type;
        private string _SiteUrl;
        private string _CurrentUser;

        public string Id
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string OwnerType
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public string SiteUrl
        {
            get { return _SiteUrl; }
            set { _SiteUrl = value; }
        }

        public string CurrentUser
        {
            get { return _CurrentUser; }
            set { _CurrentUser = value; }
        }

        public PropertyOwner(object owner)
        {
            // The site URL comes from the default web service helper, not from the owner's own
            // site.
            _SiteUrl = WebServiceHelper.DefaultHelper.Server;
            if (owner is PSFile)
            {
                // The tag uses the text after the last dot. For example, "report.v2.docx" gives
                // "PSItem.PSFile.DOCX", and a name with no dot gives "PSItem.PSFile." with an
                // empty extension.
                if (((PSFile)owner).Name.IndexOf(".", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    _Type = "PSItem.PSFile.";
                }
                else
                {
                    _Type =
                        "PSItem.PSFile." +
                        ((PSFile)owner).Name.Substring(((PSFile)owner).Name.LastIndexOf(".", StringComparison.OrdinalIgnoreCase) + 1).ToUpper(CultureInfo.CurrentCulture);
                }
            }
            else if (owner is PSUploadItem)
            {
                if (((PSUploadItem)owner).IsFile)
                {
                    // An upload file with no dot yields an empty extension, as a stored file does.
                    _Type =
                        "PSItem.PSFile." + (((PSUploadItem)owner).FileName.IndexOf(".", StringComparison.OrdinalIgnoreCase) < 0 ? string.Empty :
                        ((PSUploadItem)owner).FileName.Substring(((PSUploadItem)owner).FileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase) + 1).ToUpper(CultureInfo.CurrentCulture));
                }
                else
                {
                    _Type = "PSItem.PSFolder";
                }
            }
            else
            {
                // Uses the class name, so a PSProject owner gives "PSItem.PSProject".
                _Type = "PSItem." + owner.GetType().Name;
            }

            // Only PSObject owners record a current user. For any other owner, CurrentUser stays
            // null. Id also stays null unless the exact type name is PSUser or PSGroup.
            if (owner is PSObject)
            {
                _ID = ((PSObject) owner).Id;
                _CurrentUser = ((PSObject) owner).Site.CurrentUser.LogOnName;
            }
            else
            {
                switch (owner.GetType().Name)
                {
                    case "PSUser":
                        {
                            _ID = ((PSUser) owner).Sid;
                        }
                        break;
                    case "PSGroup":
                        {
                            _ID = ((PSGroup) owner).Id.ToString(CultureInfo.CurrentCulture);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A null field is escaped to null and written as an empty attribute, so DeSerialize reads
        /// it back as an empty string.
        /// </summary>
        public string Serialize()
        {
            // Values are XML-escaped.
            return string.Format(CultureInfo.CurrentCulture, "<Owner ID=\"{0}\" Type=\"{1}\" SiteUrl=\"{2}\" CurrentUser=\"{3}\"/>",
                                 SecurityElement.Escape(Id), SecurityElement.Escape(OwnerType), SecurityElement.Escape(SiteUrl), SecurityElement.Escape(CurrentUser));
        }

        /// <summary>
        /// Lets DeSerialize build an instance without the type and id derivation that needs a live
        /// owner object.
        /// </summary>
        private PropertyOwner()
        {
        }

        public static PropertyOwner DeSerialize(string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);
            // Expects the Owner element to be the document's first node, with all four attributes
            // present; otherwise the .Value reads throw.
            XmlNode xmlNode = doc.FirstChild;

            PropertyOwner owner = new PropertyOwner();
            owner.Id = xmlNode.Attributes["ID"].Value;
            owner.SiteUrl = xmlNode.Attributes["SiteUrl"].Value;
            owner.OwnerType = xmlNode.Attributes["Type"].Value;
            owner.CurrentUser = xmlNode.Attributes["CurrentUser"].Value;
            return owner;
        }
    }
}
