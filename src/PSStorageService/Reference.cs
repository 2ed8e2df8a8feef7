namespace DormeMex.ClientLibrary.PSStorageService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    public partial class PSStorage {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CreateProject", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateProject(string name) {
            object[] results = this.Invoke("CreateProject", new object[] {
                        name});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CreateFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateFolder(string url) {
            object[] results = this.Invoke("CreateFolder", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UploadFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UploadFile(string url, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] content) {
            object[] results = this.Invoke("UploadFile", new object[] {
                        url,
                        content});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetConfigValue", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetConfigValue(string title) {
            object[] results = this.Invoke("GetConfigValue", new object[] {
                        title});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetConfigAttachments", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetConfigAttachments(string title) {
            object[] results = this.Invoke("GetConfigAttachments", new object[] {
                        title});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetConfigAttachmentContent", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetConfigAttachmentContent(string title) {
            object[] results = this.Invoke("GetConfigAttachmentContent", new object[] {
                        title});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetConfigValueCollection", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetConfigValueCollection() {
            object[] results = this.Invoke("GetConfigValueCollection", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetServerSettings", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetServerSettings() {
            object[] results = this.Invoke("GetServerSettings", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/SetServerSettings", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SetServerSettings(string settingsXml) {
            object[] results = this.Invoke("SetServerSettings", new object[] {
                        settingsXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateConfigValue", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateConfigValue(string title, string value) {
            object[] results = this.Invoke("UpdateConfigValue", new object[] {
                        title,
                        value});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteProject", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteProject(string url) {
            object[] results = this.Invoke("DeleteProject", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteFolder(string url) {
            object[] results = this.Invoke("DeleteFolder", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteFile(string url) {
            object[] results = this.Invoke("DeleteFile", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RecyleFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RecyleFolder(string url) {
            object[] results = this.Invoke("RecyleFolder", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RecyleFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RecyleFile(string url) {
            object[] results = this.Invoke("RecyleFile", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RenameProject", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RenameProject(string newName) {
            object[] results = this.Invoke("RenameProject", new object[] {
                        newName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RenameFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RenameFolder(string id, string newName) {
            object[] results = this.Invoke("RenameFolder", new object[] {
                        id,
                        newName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RenameFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RenameFile(string id, string newName) {
            object[] results = this.Invoke("RenameFile", new object[] {
                        id,
                        newName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CopyProjectWithTask", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CopyProjectWithTask(string toUrl, string newName, string overwrite) {
            object[] results = this.Invoke("CopyProjectWithTask", new object[] {
                        toUrl,
                        newName,
                        overwrite});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CopyProjectWithOutTask", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CopyProjectWithOutTask(string toUrl, string newName, string overwrite) {
            object[] results = this.Invoke("CopyProjectWithOutTask", new object[] {
                        toUrl,
                        newName,
                        overwrite});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetFileCount", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetFileCount() {
            object[] results = this.Invoke("GetFileCount", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetFolderCount", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetFolderCount() {
            object[] results = this.Invoke("GetFolderCount", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetSubProjectCount", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSubProjectCount() {
            object[] results = this.Invoke("GetSubProjectCount", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetAllProjects", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAllProjects(string filter) {
            object[] results = this.Invoke("GetAllProjects", new object[] {
                        filter});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetProjectID", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProjectID(string projectWebId) {
            object[] results = this.Invoke("GetProjectID", new object[] {
                        projectWebId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CopyFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CopyFolder(string url, string newUrl, string overwrite) {
            object[] results = this.Invoke("CopyFolder", new object[] {
                        url,
                        newUrl,
                        overwrite});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CopyFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CopyFile(string url, string newUrl, string overwrite) {
            object[] results = this.Invoke("CopyFile", new object[] {
                        url,
                        newUrl,
                        overwrite});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CheckOutFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CheckOutFile(string url) {
            object[] results = this.Invoke("CheckOutFile", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetFile(string url) {
            object[] results = this.Invoke("GetFile", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CheckInFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CheckInFile(string url, string comment) {
            object[] results = this.Invoke("CheckInFile", new object[] {
                        url,
                        comment});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/PulishFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string PulishFile(string url, string comment, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] content, bool deleteMinor) {
            object[] results = this.Invoke("PulishFile", new object[] {
                        url,
                        comment,
                        content,
                        deleteMinor});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetFileVersionsXml", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetFileVersionsXml(string url) {
            object[] results = this.Invoke("GetFileVersionsXml", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetTaskStructure", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTaskStructure(bool includeTaskItems) {
            object[] results = this.Invoke("GetTaskStructure", new object[] {
                        includeTaskItems});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetRecycleBinItems", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRecycleBinItems() {
            object[] results = this.Invoke("GetRecycleBinItems", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteAllRecycleBinItems", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteAllRecycleBinItems() {
            object[] results = this.Invoke("DeleteAllRecycleBinItems", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetStructure", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetStructure(string url) {
            object[] results = this.Invoke("GetStructure", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetPropertyTemplates", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPropertyTemplates() {
            object[] results = this.Invoke("GetPropertyTemplates", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetCurrentSiteID", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetCurrentSiteID() {
            object[] results = this.Invoke("GetCurrentSiteID", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/SaveAttachmentBinary", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SaveAttachmentBinary(string attachmentType, string url, string uniqueId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] content) {
            object[] results = this.Invoke("SaveAttachmentBinary", new object[] {
                        attachmentType,
                        url,
                        uniqueId,
                        content});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateAttachmentName", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateAttachmentName(string attachmentType, string url, string uniqueId, string name) {
            object[] results = this.Invoke("UpdateAttachmentName", new object[] {
                        attachmentType,
                        url,
                        uniqueId,
                        name});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateAttachmentDescription", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateAttachmentDescription(string attachmentType, string url, string uniqueId, string description) {
            object[] results = this.Invoke("UpdateAttachmentDescription", new object[] {
                        attachmentType,
                        url,
                        uniqueId,
                        description});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteAttachment", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteAttachment(string attachmentType, string url, string uniqueId) {
            object[] results = this.Invoke("DeleteAttachment", new object[] {
                        attachmentType,
                        url,
                        uniqueId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddAtachmentToFile", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddAtachmentToFile(string attachmentType, string url, string name, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] content, string description) {
            object[] results = this.Invoke("AddAtachmentToFile", new object[] {
                        attachmentType,
                        url,
                        name,
                        content,
                        description});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetAttachments", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAttachments(string url, string attachmentType) {
            object[] results = this.Invoke("GetAttachments", new object[] {
                        url,
                        attachmentType});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteFileSingleVersion", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteFileSingleVersion(string url, int versionId) {
            object[] results = this.Invoke("DeleteFileSingleVersion", new object[] {
                        url,
                        versionId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RecycleFileSingleVersion", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RecycleFileSingleVersion(string url, int versionId) {
            object[] results = this.Invoke("RecycleFileSingleVersion", new object[] {
                        url,
                        versionId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/Search", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Search(string queryXml) {
            object[] results = this.Invoke("Search", new object[] {
                        queryXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/ReplyDiscussTopic", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ReplyDiscussTopic(string title, string content, string version, string topicUniqueId, string fileId) {
            object[] results = this.Invoke("ReplyDiscussTopic", new object[] {
                        title,
                        content,
                        version,
                        topicUniqueId,
                        fileId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateDiscuss", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateDiscuss(string url, string uniqueId, string title, string content) {
            object[] results = this.Invoke("UpdateDiscuss", new object[] {
                        url,
                        uniqueId,
                        title,
                        content});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddDiscuss", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddDiscuss(string title, string content, string version, string fileId, string parentUniqueId) {
            object[] results = this.Invoke("AddDiscuss", new object[] {
                        title,
                        content,
                        version,
                        fileId,
                        parentUniqueId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteDiscussion", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteDiscussion(string url, string uniqueId) {
            object[] results = this.Invoke("DeleteDiscussion", new object[] {
                        url,
                        uniqueId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetFileDiscussions", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetFileDiscussions(string url) {
            object[] results = this.Invoke("GetFileDiscussions", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetObjectProperty", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetObjectProperty(string ownerXml) {
            object[] results = this.Invoke("GetObjectProperty", new object[] {
                        ownerXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/SetObjectProperty", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SetObjectProperty(string ownerXml, ref string content, string operation, bool flag1, bool flag2) {
            object[] results = this.Invoke("SetObjectProperty", new object[] {
                        ownerXml,
                        content,
                        operation,
                        flag1,
                        flag2});
            content = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddMessage", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid AddMessage(string messageXml) {
            object[] results = this.Invoke("AddMessage", new object[] {
                        messageXml});
            return ((System.Guid)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/SetMessageState", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetMessageState(System.Guid id, string userId, int userType, int state) {
            object[] results = this.Invoke("SetMessageState", new object[] {
                        id,
                        userId,
                        userType,
                        state});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetMessage", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMessage(string userId) {
            object[] results = this.Invoke("GetMessage", new object[] {
                        userId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetMessageItem", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMessageItem(System.Guid id, string userId) {
            object[] results = this.Invoke("GetMessageItem", new object[] {
                        id,
                        userId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetBlockFileTypes", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetBlockFileTypes(string siteUrl) {
            object[] results = this.Invoke("GetBlockFileTypes", new object[] {
                        siteUrl});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetAllowMaxFileSize", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAllowMaxFileSize(string siteUrl) {
            object[] results = this.Invoke("GetAllowMaxFileSize", new object[] {
                        siteUrl});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetTaskItemsByUser", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTaskItemsByUser(string userId, string filter) {
            object[] results = this.Invoke("GetTaskItemsByUser", new object[] {
                        userId,
                        filter});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetTaskItemByID", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTaskItemByID(string id) {
            object[] results = this.Invoke("GetTaskItemByID", new object[] {
                        id});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CopyTaskItem", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CopyTaskItem(string url, string targetUrl, string overwrite) {
            object[] results = this.Invoke("CopyTaskItem", new object[] {
                        url,
                        targetUrl,
                        overwrite});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/MoveTaskItem", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string MoveTaskItem(string url, string targetUrl, string overwrite) {
            object[] results = this.Invoke("MoveTaskItem", new object[] {
                        url,
                        targetUrl,
                        overwrite});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddTaskItem", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddTaskItem(string parentUrl, string name, string type, string state, string percent, string priority, string startTime, string endTime, string description, string membersXml) {
            object[] results = this.Invoke("AddTaskItem", new object[] {
                        parentUrl,
                        name,
                        type,
                        state,
                        percent,
                        priority,
                        startTime,
                        endTime,
                        description,
                        membersXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CreateTaskFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateTaskFolder(string parentUrl, string name) {
            object[] results = this.Invoke("CreateTaskFolder", new object[] {
                        parentUrl,
                        name});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetTaskItem", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTaskItem(string url) {
            object[] results = this.Invoke("GetTaskItem", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetTaskFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTaskFolder(string url) {
            object[] results = this.Invoke("GetTaskFolder", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateTaskItem", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateTaskItem(string url, string name, string percent, string priority, string state, string reserved, string startTime, string endTime, string description, string membersXml) {
            object[] results = this.Invoke("UpdateTaskItem", new object[] {
                        url,
                        name,
                        percent,
                        priority,
                        state,
                        reserved,
                        startTime,
                        endTime,
                        description,
                        membersXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateTaskFolderName", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateTaskFolderName(string url, string newName) {
            object[] results = this.Invoke("UpdateTaskFolderName", new object[] {
                        url,
                        newName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteTaskItem", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteTaskItem(string url) {
            object[] results = this.Invoke("DeleteTaskItem", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/DeleteTaskFolder", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DeleteTaskFolder(string url) {
            object[] results = this.Invoke("DeleteTaskFolder", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetProjectXml", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProjectXml(string id) {
            object[] results = this.Invoke("GetProjectXml", new object[] {
                        id});
            return ((string)(results[0]));
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void HelloWorldCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CreateProjectCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CreateFolderCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void UploadFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetReportListCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetReportDataCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetConfigValueCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetConfigAttachmentsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetConfigAttachmentContentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetConfigValueCollectionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetServerSettingsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void SetServerSettingsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void UpdateConfigValueCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void DeleteProjectCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void DeleteFolderCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void DeleteFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void RecyleFolderCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void RecyleFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void RenameProjectCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void RenameFolderCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void RenameFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void MoveProjectCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void MoveFolderCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void MoveFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CopyProjectWithTaskCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CopyProjectWithOutTaskCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetFileCountCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetFolderCountCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetSubProjectCountCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetAllProjectsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetProjectIDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CopyFolderCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CopyFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CheckOutFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void CheckInFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void PulishFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void DeleteAllMinorVersionsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetFileVersionsXmlCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void RemoveFileVersionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void RestoreFileVersionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
