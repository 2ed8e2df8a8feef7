namespace DormeMex.ClientLibrary.PSExtentionService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1433")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dormemex.com/")]
    public class PSLogMessage {
        
        private PSLogException logexceptionField;
        
        private string commandQueueInformationField;
        
        private string userNameField;
        
        private string objectIDField;
        
        private string cultureInfoField;
        
        private string clientIPField;
        
        private string computerNameField;
        
        private string logExceptionField;
        
        private string threadIDField;
        
        private string levelField;
        
        private string loggerNameField;
        
        private object messageField;
        
        private string projectUrlField;
        
        private string relateUrlField;
        
        private string logcategoryField;
        
        private string identityField;
        
        /// <remarks/>
        public PSLogException Logexception {
            get {
                return this.logexceptionField;
            }
            set {
                this.logexceptionField = value;
            }
        }
        
        /// <remarks/>
        public string CommandQueueInformation {
            get {
                return this.commandQueueInformationField;
            }
            set {
                this.commandQueueInformationField = value;
            }
        }
        
        /// <remarks/>
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        public string ObjectID {
            get {
                return this.objectIDField;
            }
            set {
                this.objectIDField = value;
            }
        }
        
        /// <remarks/>
        public string CultureInfo {
            get {
                return this.cultureInfoField;
            }
            set {
                this.cultureInfoField = value;
            }
        }
        
        /// <remarks/>
        public string ClientIP {
            get {
                return this.clientIPField;
            }
            set {
                this.clientIPField = value;
            }
        }
        
        /// <remarks/>
        public string ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
            }
        }
        
        /// <remarks/>
        public string LogException {
            get {
                return this.logExceptionField;
            }
            set {
                this.logExceptionField = value;
            }
        }
        
        /// <remarks/>
        public string ThreadID {
            get {
                return this.threadIDField;
            }
            set {
                this.threadIDField = value;
            }
        }
        
        /// <remarks/>
        public string Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        /// <remarks/>
        public string LoggerName {
            get {
                return this.loggerNameField;
            }
            set {
                this.loggerNameField = value;
            }
        }
        
        /// <remarks/>
        public object Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public string ProjectUrl {
            get {
                return this.projectUrlField;
            }
            set {
                this.projectUrlField = value;
            }
        }
        
        /// <remarks/>
        public string RelateUrl {
            get {
                return this.relateUrlField;
            }
            set {
                this.relateUrlField = value;
            }
        }
        
        /// <remarks/>
        public string Logcategory {
            get {
                return this.logcategoryField;
            }
            set {
                this.logcategoryField = value;
            }
        }
        
        /// <remarks/>
        public string Identity {
            get {
                return this.identityField;
            }
            set {
                this.identityField = value;
            }
        }
        
        private string siteidField;
        
        /// <remarks/>
        public string Siteid {
            get {
                return this.siteidField;
            }
            set {
                this.siteidField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1433")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dormemex.com/")]
    public class PSLogException {
        
        private string exceptionTypeField;
        
        private string helpLinkField;
        
        private string messageField;
        
        private string sourceField;
        
        private string stackTraceField;
        
        private MethodBase targetSiteField;
        
        private PSLogException innerExceptionField;
        
        /// <remarks/>
        public string ExceptionType {
            get {
                return this.exceptionTypeField;
            }
            set {
                this.exceptionTypeField = value;
            }
        }
        
        /// <remarks/>
        public string HelpLink {
            get {
                return this.helpLinkField;
            }
            set {
                this.helpLinkField = value;
            }
        }
        
        /// <remarks/>
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public string Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        public string StackTrace {
            get {
                return this.stackTraceField;
            }
            set {
                this.stackTraceField = value;
            }
        }
        
        /// <remarks/>
        public MethodBase TargetSite {
            get {
                return this.targetSiteField;
            }
            set {
                this.targetSiteField = value;
            }
        }
        
        /// <remarks/>
        public PSLogException InnerException {
            get {
                return this.innerExceptionField;
            }
            set {
                this.innerExceptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MethodBase))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1433")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dormemex.com/")]
    public abstract class MemberInfo {
    }
}
