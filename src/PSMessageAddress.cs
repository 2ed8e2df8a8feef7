/*
 * A message recipient: a plain name or address, a PSUser, or another IPSMember treated as a group.
 * AddressName gets its text from whatever ObjectRef holds. Serialize turns addresses into
 * <Address> XML fragments, and DeSerialize builds an address from one such element.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DormeMex.ClientLibrary
{
    public class PSMessageAddress
    {
        /// <summary>
        /// Only DeSerialize sets this. Addresses built with a constructor keep 0.
        /// </summary>
        private int AddressID;
        private string MemberID;
        private int _AddressType;
        private string Extend;
        private PSMessageMemberType _MemberType;
        /// <summary>
        /// Holds a string for EMail addresses and the member object otherwise. AddressName casts it
        /// according to MemberType.
        /// </summary>
        private object ObjectRef;

        /// <summary>
        /// 0 Invaild
        /// 1 TO
        /// 2 CC
        /// 3 BCC;
        /// </summary>
        public int AddressType
        {
            get { return _AddressType; }
            set { _AddressType = value; }
        }

        public string AddressName
        {
            get
            {
                switch (this.MemberType)
                {
                    case PSMessageMemberType.User:
                        // The as-cast gives null if ObjectRef is not a PSUser, and then .Name
                        // throws NullReferenceException.
                        return (this.ObjectRef as PSUser).Name;
                    case PSMessageMemberType.Group:
                        return (this.ObjectRef as PSGroup).Name;
                    default:
                        return this.ObjectRef.ToString();
                }
               
            }
        }

        public PSMessageMemberType MemberType
        {
            get { return _MemberType; }
        }

        public PSMessageAddress(string userName)
        {
            _MemberType = PSMessageMemberType.EMail;

            MemberID=userName;
            ObjectRef = userName;
        }

        public PSMessageAddress(IPSMember member)
        {
            // Any IPSMember that is not a PSUser is typed Group.
            _MemberType = (member is PSUser)
              ? PSMessageMemberType.User
              : PSMessageMemberType.Group;


            MemberID =member.Id.ToString(System.Globalization.CultureInfo.CurrentCulture);
            ObjectRef = member;
        }


        /// <summary>
        /// Joins fragments with no root element and no separator. An empty list gives an empty
        /// string.
        /// </summary>
        public static string Serialize(List<PSMessageAddress> itemList)
        {
            StringBuilder result = new StringBuilder();
            foreach (PSMessageAddress item in itemList)
            {
                result.Append(item.Serialize());
            }
            return result.ToString();
        }

        internal string Serialize()
        {
            StringBuilder result = new StringBuilder();
            // MemberType is written as its integer value. AddressID stays 0 unless it was set by
            // DeSerialize. MemberName carries AddressName, which DeSerialize reads back.
            result.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "<Address ID=\"{0}\" Type=\"{1}\" MemberID=\"{2}\" MemberType=\"{3}\" MemberName=\"{4}\">", this.AddressID, this.AddressType, System.Security.SecurityElement.Escape(this.MemberID), (int)this.MemberType, System.Security.SecurityElement.Escape(this.AddressName));
            if (!String.IsNullOrEmpty(this.Extend))
            {
                // Extend is written raw, without escaping, so it must already be valid XML
                // content. DeSerialize reads it back through InnerXml.
                result.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "<Extend>{0}</Extend>", this.Extend);
            }
            result.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "</Address>");
            return result.ToString();
        }

        internal static PSMessageAddress DeSerialize(System.Xml.XmlNode node, bool GetInfo)
        {
            PSMessageAddress item;
         
            // Every branch calls the string constructor, so a deserialized address always has
            // MemberType EMail and a string in ObjectRef, whatever the stored MemberType was. Only
            // for MemberType values other than "1" and "2" does GetInfo choose MemberID instead of
            // MemberName as that string.
            switch (node.Attributes["MemberType"].Value)
            {
                case "1":
                    item = new PSMessageAddress(node.Attributes["MemberName"].Value);
                    break;
                case "2":
                    item = new PSMessageAddress(node.Attributes["MemberName"].Value);
                    break;
                default:
                    item = GetInfo ? new PSMessageAddress(node.Attributes["MemberID"].Value) : new PSMessageAddress(node.Attributes["MemberName"].Value);
                   
                    break;
            }
            // MemberID is overwritten from the attribute here, so the value passed to the
            // constructor only ends up in ObjectRef.
            item.MemberID = node.Attributes["MemberID"].Value;
            // Type and ID must be integers. Any other text throws FormatException.
            item._AddressType = int.Parse(node.Attributes["Type"].Value, System.Globalization.CultureInfo.CurrentCulture);
            item.AddressID = int.Parse(node.Attributes["ID"].Value, System.Globalization.CultureInfo.CurrentCulture);
            if (node.SelectSingleNode("Extend") != null)
            {
                item.Extend = node.SelectSingleNode("Extend").InnerXml;
            }
            return item;
        }

        public override string ToString()
        {
            return this.AddressName + ";";
        }

        /// <summary>
        /// Puts ";" only between names, so "a" and "b" give "a;b". ToString instead ends each
        /// single name with ";".
        /// </summary>
        public static string AddressListToString(List<PSMessageAddress> list)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                result.Append(i > 0 ? ";" : string.Empty);
                result.Append(list[i].AddressName);
            }
            return result.ToString();
        }

    }
}
