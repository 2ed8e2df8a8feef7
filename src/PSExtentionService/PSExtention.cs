namespace DormeMex.ClientLibrary.PSExtentionService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PSExtentionSoap", Namespace="http://dormemex.com/")]
    public partial class PSExtention : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetReportList", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetReportList() {
            object[] results = this.Invoke("GetReportList", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetReportData", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetReportData(string reportXml) {
            object[] results = this.Invoke("GetReportData", new object[] {
                        reportXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetWorkflowTemplates", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetWorkflowTemplates() {
            object[] results = this.Invoke("GetWorkflowTemplates", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetWorkflowInstance", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetWorkflowInstance(string siteId, string userId, string filter, string cultureName) {
            object[] results = this.Invoke("GetWorkflowInstance", new object[] {
                        siteId,
                        userId,
                        filter,
                        cultureName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetWorkflowInstanceTemplate", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetWorkflowInstanceTemplate(string taskId) {
            object[] results = this.Invoke("GetWorkflowInstanceTemplate", new object[] {
                        taskId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetWorkflowInstanceTemplateFromInstance", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetWorkflowInstanceTemplateFromInstance(string instanceId) {
            object[] results = this.Invoke("GetWorkflowInstanceTemplateFromInstance", new object[] {
                        instanceId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetWorkflowInstancesForInstanceTemplate", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetWorkflowInstancesForInstanceTemplate(string instanceTemplateIndex, string filter) {
            object[] results = this.Invoke("GetWorkflowInstancesForInstanceTemplate", new object[] {
                        instanceTemplateIndex,
                        filter});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/GetAllWorkflowInstanceStep", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAllWorkflowInstanceStep(string instanceId) {
            object[] results = this.Invoke("GetAllWorkflowInstanceStep", new object[] {
                        instanceId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/NewWorkflowInstanceStep", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string NewWorkflowInstanceStep(string stepXml) {
            object[] results = this.Invoke("NewWorkflowInstanceStep", new object[] {
                        stepXml});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/NewWorkflowInstance", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string NewWorkflowInstance(string instanceTemplateIndex, string userId) {
            object[] results = this.Invoke("NewWorkflowInstance", new object[] {
                        instanceTemplateIndex,
                        userId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddWorkflowInstance", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddWorkflowInstance(string instanceXml, string userId) {
            object[] results = this.Invoke("AddWorkflowInstance", new object[] {
                        instanceXml,
                        userId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/AddWorkflowInstanceTemplateForTask", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AddWorkflowInstanceTemplateForTask(string taskId, string templateId, string projectId) {
            object[] results = this.Invoke("AddWorkflowInstanceTemplateForTask", new object[] {
                        taskId,
                        templateId,
                        projectId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dormemex.com/RunWorkflowInstance", RequestNamespace="http://dormemex.com/", ResponseNamespace="http://dormemex.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RunWorkflowInstance(string instanceXml, string userId) {
            object[] results = this.Invoke("RunWorkflowInstance", new object[] {
                        instanceXml,
                        userId});
            return ((string)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1433")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dormemex.com/")]
    public abstract partial class MethodBase : MemberInfo {
    }
}
