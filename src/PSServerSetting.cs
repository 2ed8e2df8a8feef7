/*
 * Holds the server-wide settings as string properties, loaded once in the constructor and written
 * back by Save. The constructor opens a web service helper for the site URL and fetches the
 * settings as one XML element. Reflection matches the element's attributes by name to the public
 * properties, and the four password attributes are decrypted on the way in. Save reverses this:
 * WriteXml emits every property as an attribute, re-encrypting the passwords, and the text goes
 * back through the same helper. The instance owns that helper and Dispose releases it.
 */
using System;
using System.Text;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
	public class PSServerSetting : IXmlSerializable, IDisposable
	{
		private WebServiceHelper _helper = null;
		private string _languageId;
		private string _windowsServerName;
		private string _windowsUserName;
		private string _windowsUserPwd;
		private string _minRequiredVersion;
		private string _serverStyle;
		private string _aDServerAddress;
		private string _aDServerFullName;
		private string _aDDomainName;
		private string _aDUserName;
		private string _aDUserPwd;
		private string _authenticationMode;
		private string _sqlServerAddress;
		/// <summary>
		/// Only a default: it is replaced if the loaded settings carry a SqlUserName attribute, and
		/// Save writes it back either way.
		/// </summary>
		private string _sqlUserName = "sa";
		private string _sqlUserPwd;
		private string _defaultLanguage;
		private string _sMTP_ServerIP;
		private string _sMTP_ServerPort;
		private string _sMTP_UserName;
		private string _sMTP_Password;
		private string _sMTP_EnableSsl;
		private string _designReviewLocalDownLoadUrl;
		private string _designReviewWebDownLoadUrl;
		private string _dwgTrueViewLocalDownLoadUrl;
		private string _dwgTrueViewWebDownLoadUrl;
		private string _onepointLocalDownLoadUrl;
		private string _onepointFrameworkLocalDownLoadUrl;
		private string _psAcadLocalDownLoadUrl;
		private string _serverStatus;
		private bool _disposed = false;

		/// <summary>
		/// Shared key that decrypts the password attributes on load and encrypts them on write. It
		/// is the hash of a fixed text, cut from index 24 on, so both directions and every instance
		/// use the same value.
		/// </summary>
		private string _pwdMD5Key = Common.Encryptor.MD5("PSSystemConfig").Substring(24);

		internal PSServerSetting(PSSite site)
		{
			initial(site);
		}

		public string LanguageId { get { return _languageId; } set { _languageId = value; } }
		public string WindowsServerName { get { return _windowsServerName; } set { _windowsServerName = value; } }
		public string WindowsUserName { get { return _windowsUserName; } set { _windowsUserName = value; } }
		public string WindowsUserPwd { get { return _windowsUserPwd; } set { _windowsUserPwd = value; } }
		public string MinRequiredVersion { get { return _minRequiredVersion; } set { _minRequiredVersion = value; } }
		public string ServerStyle { get { return _serverStyle; } set { _serverStyle = value; } }
		public string ADServerAddress { get { return _aDServerAddress; } set { _aDServerAddress = value; } }
		public string ADServerFullName { get { return _aDServerFullName; } set { _aDServerFullName = value; } }
		public string ADDomainName { get { return _aDDomainName; } set { _aDDomainName = value; } }
		public string ADUserName { get { return _aDUserName; } set { _aDUserName = value; } }
		public string ADUserPwd { get { return _aDUserPwd; } set { _aDUserPwd = value; } }
		public string AuthenticationMode { get { return _authenticationMode; } set { _authenticationMode = value; } }
		public string SqlServerAddress { get { return _sqlServerAddress; } set { _sqlServerAddress = value; } }
		public string SqlUserName { get { return _sqlUserName; } set { _sqlUserName = value; } }
		public string SqlUserPwd { get { return _sqlUserPwd; } set { _sqlUserPwd = value; } }
		public string DefaultLanguage { get { return _defaultLanguage; } set { _defaultLanguage = value; } }
		public string Smtp_ServerIP { get { return _sMTP_ServerIP; } set { _sMTP_ServerIP = value; } }
		public string Smtp_ServerPort { get { return _sMTP_ServerPort; } set { _sMTP_ServerPort = value; } }
		public string Smtp_UserName { get { return _sMTP_UserName; } set { _sMTP_UserName = value; } }
		public string Smtp_Password { get { return _sMTP_Password; } set { _sMTP_Password = value; } }
		public string Smtp_EnableSsl { get { return _sMTP_EnableSsl; } set { _sMTP_EnableSsl = value; } }
		public string DesignReviewLocalDownLoadUrl { get { return _designReviewLocalDownLoadUrl; } set { _designReviewLocalDownLoadUrl = value; } }
		public string DesignReviewWebDownLoadUrl { get { return _designReviewWebDownLoadUrl; } set { _designReviewWebDownLoadUrl = value; } }
		public string DwgTrueViewLocalDownLoadUrl { get { return _dwgTrueViewLocalDownLoadUrl; } set { _dwgTrueViewLocalDownLoadUrl = value; } }
		public string DwgTrueViewWebDownLoadUrl { get { return _dwgTrueViewWebDownLoadUrl; } set { _dwgTrueViewWebDownLoadUrl = value; } }
		public string OnePointLocalDownLoadUrl { get { return _onepointLocalDownLoadUrl; } set { _onepointLocalDownLoadUrl = value; } }
		public string OnePointFrameworkLocalDownLoadUrl { get { return _onepointFrameworkLocalDownLoadUrl; } set { _onepointFrameworkLocalDownLoadUrl = value; } }
		public string PsAcadLocalDownLoadUrl { get { return _psAcadLocalDownLoadUrl; } set { _psAcadLocalDownLoadUrl = value; } }
		public string ServerStatus { get { return _serverStatus; } set { _serverStatus = value; } }

		private void initial(PSSite site)
		{
			this._helper = new WebServiceHelper(site.Url);

			string resultString = this._helper.PSStorageHelper.GetServerSettings();

			XmlDocument xmldoc = new XmlDocument();

			xmldoc.LoadXml(resultString);

			// Each root attribute fills at most one property, with names compared ignoring case:
			// attribute LanguageID fills LanguageId, and DWGTrueViewLocalDownLoadUrl fills
			// DwgTrueViewLocalDownLoadUrl. An attribute with no matching property is ignored, and
			// a property with no attribute keeps its field's initial value.
			foreach(XmlAttribute attr in xmldoc.DocumentElement.Attributes)
			{
				string propertyName = attr.Name;
				string propertyValue = attr.Value;

				// Only these four attributes are stored encrypted. An empty value is left as it
				// is, which matches WriteXml: it writes an empty attribute for an empty password
				// instead of encrypting it.
				if (attr.Name.Equals("ADUserPwd", StringComparison.OrdinalIgnoreCase)
					|| attr.Name.Equals("SqlUserPwd", StringComparison.OrdinalIgnoreCase)
					|| attr.Name.Equals("SMTP_Password", StringComparison.OrdinalIgnoreCase)
					|| attr.Name.Equals("WindowsUserPwd", StringComparison.OrdinalIgnoreCase))
				{
					if (!string.IsNullOrEmpty(propertyValue))
					{
						propertyValue = Encryptor.DecryptString(propertyValue, _pwdMD5Key);
					}
				}

				Type t = this.GetType();
				PropertyInfo[] props = t.GetProperties();
				foreach (PropertyInfo info in props)
				{
					if (string.Equals(propertyName, info.Name, StringComparison.OrdinalIgnoreCase))
					{
						// Every property is a string, so the conversion returns the text
						// unchanged. A property of another type would be parsed from the attribute
						// with the current culture, and a failed parse throws.
						object strongTypedValue = Convert.ChangeType(propertyValue, info.PropertyType, System.Globalization.CultureInfo.CurrentCulture);
						try
						{
							info.SetValue(this, strongTypedValue, null);
						}
						catch
						{
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Serializes the current property values into one root element named after the runtime
		/// type and sends the text to the server in a single call, through the helper created by
		/// the constructor.
		/// </summary>
		public void Save()
		{
			StringBuilder sb = new StringBuilder();
			XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb, System.Globalization.CultureInfo.CurrentCulture));
			// WriteXml writes only attributes, so the caller must open and close the element
			// around it, as the IXmlSerializable contract expects.
			writer.WriteStartElement(this.GetType().Name);
			this.WriteXml(writer);
			writer.WriteEndElement();
			// Closing flushes the writer into the StringBuilder; reading sb before this could miss
			// buffered output.
			writer.Close();


			this._helper.PSStorageHelper.SetServerSettings(sb.ToString());
		}

		#region IXmlSerializable members

		/// <summary>
		/// Only writing is supported: reading happens in the constructor through initial, so
		/// GetSchema and ReadXml both throw.
		/// </summary>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			throw new NotSupportedException();
		}

		public void ReadXml(XmlReader reader)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Writes the attribute names the server uses, some of which differ in case from the
		/// property names. Each of the four passwords is encrypted with the shared key unless it is
		/// empty, in which case an empty attribute is written.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("LanguageID", this.LanguageId);
			writer.WriteAttributeString("WindowsServerName", this.WindowsServerName);
			writer.WriteAttributeString("WindowsUserName", this.WindowsUserName);
			writer.WriteAttributeString("WindowsUserPwd", string.IsNullOrEmpty(this.WindowsUserPwd) ? string.Empty : Common.Encryptor.EncryptString(this.WindowsUserPwd, _pwdMD5Key));
			writer.WriteAttributeString("MinRequiredVersion", this.MinRequiredVersion);
			writer.WriteAttributeString("ServerStyle", this.ServerStyle);
			writer.WriteAttributeString("ADServerAddress", this.ADServerAddress);
			writer.WriteAttributeString("ADServerFullName", this.ADServerFullName);
			writer.WriteAttributeString("ADDomainName", this.ADDomainName);
			writer.WriteAttributeString("ADUserName", this.ADUserName);
			writer.WriteAttributeString("ADUserPwd", string.IsNullOrEmpty(this.ADUserPwd) ? string.Empty : Common.Encryptor.EncryptString(this.ADUserPwd, _pwdMD5Key));
			writer.WriteAttributeString("AuthenticationMode", this.AuthenticationMode);
			writer.WriteAttributeString("SqlServerAddress", this.SqlServerAddress);
			writer.WriteAttributeString("SqlUserName", this.SqlUserName);
			writer.WriteAttributeString("SqlUserPwd", string.IsNullOrEmpty(this.SqlUserPwd) ? string.Empty : Common.Encryptor.EncryptString(this.SqlUserPwd, _pwdMD5Key));
			writer.WriteAttributeString("DefaultLanguage", this.DefaultLanguage);
			writer.WriteAttributeString("SMTP_ServerIP", this.Smtp_ServerIP);
			writer.WriteAttributeString("SMTP_ServerPort", this.Smtp_ServerPort);
			writer.WriteAttributeString("SMTP_UserName", this.Smtp_UserName);
			writer.WriteAttributeString("SMTP_Password", string.IsNullOrEmpty(this.Smtp_Password) ? string.Empty : Common.Encryptor.EncryptString(this.Smtp_Password, _pwdMD5Key));
			writer.WriteAttributeString("SMTP_EnableSsl", this.Smtp_EnableSsl);
			writer.WriteAttributeString("DesignReviewLocalDownLoadUrl", this.DesignReviewLocalDownLoadUrl);
			writer.WriteAttributeString("DesignReviewWebDownLoadUrl", this.DesignReviewWebDownLoadUrl);
			writer.WriteAttributeString("DWGTrueViewLocalDownLoadUrl", this.DwgTrueViewLocalDownLoadUrl);
			writer.WriteAttributeString("DWGTrueViewWebDownLoadUrl", this.DwgTrueViewWebDownLoadUrl);
			writer.WriteAttributeString("OnePointLocalDownLoadUrl", this.OnePointLocalDownLoadUrl);
			writer.WriteAttributeString("OnePointFrameworkLocalDownLoadUrl", this.OnePointFrameworkLocalDownLoadUrl);
			writer.WriteAttributeString("PsAcadLocalDownLoadUrl", this.PsAcadLocalDownLoadUrl);
			writer.WriteAttributeString("ServerStatus", this.ServerStatus);
		}
		#endregion
		#region IDisposable members
		/// <summary>
		/// Standard dispose pattern: the helper is released only when called from Dispose() and
		/// only once, because the flag makes any later call do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(!this._disposed)
			{
				if (disposing)
				{
					if (this._helper != null)
					{
						this._helper.Dispose();
					}
				}
			}
			this._disposed = true;
		}
		public void Dispose()
		{
			this.Dispose(true);
			// Tells the runtime not to run any finalizer for this object, since its resources are
			// already released.
			GC.SuppressFinalize(this);
		}
		#endregion

	}


}
