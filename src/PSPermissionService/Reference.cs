namespace DormeMex.ClientLibrary.PSPermissionService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PSPermissionSoap", Namespace="http://dormemex.com/")]
    public partial class PSPermission : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CheckLoginWithVersion", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CheckLoginWithVersion(string userName, string password, string version) {
            object[] results = this.Invoke("CheckLoginWithVersion", new object[] {
                        userName,
                        password,
                        version});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/CheckLogin", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CheckLogin(string userName, string password) {
            object[] results = this.Invoke("CheckLogin", new object[] {
                        userName,
                        password});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetSiteUrl", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSiteUrl(string url) {
            object[] results = this.Invoke("GetSiteUrl", new object[] {
                        url});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetSystemAccount", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSystemAccount() {
            object[] results = this.Invoke("GetSystemAccount", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetPSPermissions", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPSPermissions() {
            object[] results = this.Invoke("GetPSPermissions", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateObjectPermission", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateObjectPermission(string url, string permissionsXml) {
            object[] results = this.Invoke("UpdateObjectPermission", new object[] {
                        url,
                        permissionsXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetUserByID", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetUserByID(int id) {
            object[] results = this.Invoke("GetUserByID", new object[] {
                        id});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetUserCollection", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetUserCollection() {
            object[] results = this.Invoke("GetUserCollection", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetUserCollectionFromWeb", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetUserCollectionFromWeb() {
            object[] results = this.Invoke("GetUserCollectionFromWeb", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddUsersToSite", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddUsersToSite(string usersXml) {
            object[] results = this.Invoke("AddUsersToSite", new object[] {
                        usersXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddUsersToProject", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddUsersToProject(string usersXml) {
            object[] results = this.Invoke("AddUsersToProject", new object[] {
                        usersXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RemoveUserFromSite", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RemoveUserFromSite(string usersXml) {
            object[] results = this.Invoke("RemoveUserFromSite", new object[] {
                        usersXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RemoveUserFromProject", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RemoveUserFromProject(string usersXml) {
            object[] results = this.Invoke("RemoveUserFromProject", new object[] {
                        usersXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateUserPwd", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateUserPwd(string logOnName, string newPassword) {
            object[] results = this.Invoke("UpdateUserPwd", new object[] {
                        logOnName,
                        newPassword});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateUserInfo", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateUserInfo(string logOnName, string name, string email, string notes, string department, string jobTitle) {
            object[] results = this.Invoke("UpdateUserInfo", new object[] {
                        logOnName,
                        name,
                        email,
                        notes,
                        department,
                        jobTitle});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetGroupByID", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetGroupByID(int id) {
            object[] results = this.Invoke("GetGroupByID", new object[] {
                        id});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetGroupByName", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetGroupByName(string projectWebId, string name) {
            object[] results = this.Invoke("GetGroupByName", new object[] {
                        projectWebId,
                        name});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetGroupCollectionFromWeb", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetGroupCollectionFromWeb() {
            object[] results = this.Invoke("GetGroupCollectionFromWeb", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddGroupsByID", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddGroupsByID(string groupsXml) {
            object[] results = this.Invoke("AddGroupsByID", new object[] {
                        groupsXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RemoveGroups", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RemoveGroups(string groupsXml) {
            object[] results = this.Invoke("RemoveGroups", new object[] {
                        groupsXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateGroup", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateGroup(string groupsXml) {
            object[] results = this.Invoke("UpdateGroup", new object[] {
                        groupsXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetAuditEventType", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetAuditEventType() {
            object[] results = this.Invoke("GetAuditEventType", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetAuditItemType", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetAuditItemType() {
            object[] results = this.Invoke("GetAuditItemType", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetAuditState", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAuditState() {
            object[] results = this.Invoke("GetAuditState", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/UpdateAuditConfig", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UpdateAuditConfig(string[] events) {
            object[] results = this.Invoke("UpdateAuditConfig", new object[] {
                        events});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetLogs", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetLogs(System.DateTime start, System.DateTime end, string[] events, string user, int step, int index, string sort, out int count) {
            object[] results = this.Invoke("GetLogs", new object[] {
                        start,
                        end,
                        events,
                        user,
                        step,
                        index,
                        sort});
            count = ((int)(results[1]));
            return ((string)(results[0]));
        }
    }
}
