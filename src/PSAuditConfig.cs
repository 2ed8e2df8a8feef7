using System;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// Obtain and display the currently specified audit settings.
    /// </summary>
    public class PSAuditConfig
    {
        private string[] _eventCollection;

        /// <summary>
        /// Get array of the audit event collection.
        /// </summary>
        /// <returns>Event collection.</returns>
        public string[] GetEventCollection()
        {
            return _eventCollection;
        }

        /// <summary>
        /// Set array of the audit event collection.
        /// </summary>
        /// <param name="eventColl">Event collection.</param>
        public void SetEventCollection(string[] eventColl)
        {
            _eventCollection = eventColl;
        }

        /// <summary>
        /// Initial class.
        /// </summary>
        public PSAuditConfig()
        {
            // The constructor calls the server, so creating an instance needs a working
            // connection.
            string state = WebServiceHelper.DefaultHelper.PSPermissionHelper.GetAuditState();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(state);
            string strEventColl = doc.SelectSingleNode("//*").Attributes["EventCollection"].Value;
            // This splits on '|', so "A|B" gives two events. An empty attribute gives one empty
            // string, not an empty array.
            this.SetEventCollection(strEventColl.Split('|'));
        }
        
        /// <summary>
        /// Update audit config.
        /// </summary>
        public void Update()
        {
            // The array is sent exactly as held, including any empty entries from the split.
            WebServiceHelper.DefaultHelper.PSPermissionHelper.UpdateAuditConfig(this.GetEventCollection());
        }
    }
}
