namespace DormeMex.ClientLibrary.PSStorageService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="PSStorageSoap", Namespace="http://dormemex.com/")]
    public partial class PSStorage : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback HelloWorldOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateFolderOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReportListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReportDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConfigValueOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConfigAttachmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConfigAttachmentContentOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConfigValueCollectionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServerSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetServerSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateConfigValueOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteFolderOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback RecyleFolderOperationCompleted;
        
        private System.Threading.SendOrPostCallback RecyleFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback RenameProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback RenameFolderOperationCompleted;
        
        private System.Threading.SendOrPostCallback RenameFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback MoveProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback MoveFolderOperationCompleted;
        
        private System.Threading.SendOrPostCallback MoveFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback CopyProjectWithTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback CopyProjectWithOutTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFileCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFolderCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSubProjectCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllProjectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback CopyFolderOperationCompleted;
        
        private System.Threading.SendOrPostCallback CopyFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckOutFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckInFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback PulishFileOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteAllMinorVersionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFileVersionsXmlOperationCompleted;

        private System.Threading.SendOrPostCallback RemoveFileVersionOperationCompleted;

        private System.Threading.SendOrPostCallback RestoreFileVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetStructureOperationCompleted;

        private System.Threading.SendOrPostCallback GetTaskStructureOperationCompleted;

        private System.Threading.SendOrPostCallback GetRecycleBinItemsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteRecycleBinItemsOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteAllRecycleBinItemsOperationCompleted;

        private System.Threading.SendOrPostCallback RestoreRecycleBinItemsOperationCompleted;

        private System.Threading.SendOrPostCallback GetFilesOperationCompleted;

        private System.Threading.SendOrPostCallback GetCurrentSiteIDOperationCompleted;

        private System.Threading.SendOrPostCallback SaveAttachmentBinaryOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateAttachmentNameOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateAttachmentDescriptionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAttachmentOperationCompleted;

        private System.Threading.SendOrPostCallback AddAtachmentToFileOperationCompleted;

        private System.Threading.SendOrPostCallback GetAttachmentsOperationCompleted;

        private System.Threading.SendOrPostCallback GetFileAllversionOperationCompleted;

        private System.Threading.SendOrPostCallback GetFileSingleVersionOperationCompleted;

        private System.Threading.SendOrPostCallback GetFileIgnorePSPermissionOperationCompleted;

        private System.Threading.SendOrPostCallback GetFileBinaryOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteFileSingleVersionOperationCompleted;

        private System.Threading.SendOrPostCallback RecycleFileSingleVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteFileAllVersionOperationCompleted;

        private System.Threading.SendOrPostCallback RecycleFileAllVersionOperationCompleted;

        private System.Threading.SendOrPostCallback SearchOperationCompleted;

        private System.Threading.SendOrPostCallback ReplyDiscussTopicOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateDiscussOperationCompleted;

        private System.Threading.SendOrPostCallback AddDiscussOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteDiscussionOperationCompleted;

        private System.Threading.SendOrPostCallback GetFileDiscussionsOperationCompleted;

        private System.Threading.SendOrPostCallback GetPropertyTemplatesOperationCompleted;

        private System.Threading.SendOrPostCallback SetPropertyTemplateOperationCompleted;

        private System.Threading.SendOrPostCallback GetObjectPropertyOperationCompleted;

        private System.Threading.SendOrPostCallback SetObjectPropertyOperationCompleted;

        private System.Threading.SendOrPostCallback AddMessageOperationCompleted;

        private System.Threading.SendOrPostCallback SetMessageStateOperationCompleted;

        private System.Threading.SendOrPostCallback GetMessageOperationCompleted;

        private System.Threading.SendOrPostCallback GetMessageItemOperationCompleted;

        private System.Threading.SendOrPostCallback GetBlockFileTypesOperationCompleted;

        private System.Threading.SendOrPostCallback GetAllowMaxFileSizeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTaskItemsOperationCompleted;

        private System.Threading.SendOrPostCallback GetTaskItemsByProjectOperationCompleted;

        private System.Threading.SendOrPostCallback GetTaskItemsByUserOperationCompleted;

        private System.Threading.SendOrPostCallback GetTaskItemByIDOperationCompleted;

        private System.Threading.SendOrPostCallback CopyTaskItemOperationCompleted;
        
        private System.Threading.SendOrPostCallback MoveTaskItemOperationCompleted;

        private System.Threading.SendOrPostCallback CopyTaskFolderOperationCompleted;

        private System.Threading.SendOrPostCallback MoveTaskFolderOperationCompleted;

        private System.Threading.SendOrPostCallback AddTaskItemOperationCompleted;

        private System.Threading.SendOrPostCallback CreateTaskFolderOperationCompleted;

        private System.Threading.SendOrPostCallback GetTaskItemOperationCompleted;

        private System.Threading.SendOrPostCallback GetTaskFolderOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateTaskItemOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateTaskFolderNameOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteTaskItemOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteTaskFolderOperationCompleted;
        private System.Threading.SendOrPostCallback GetProjectXmlOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public PSStorage() {
            this.Url = global::DormeMex.ClientLibrary.Properties.Settings.Default.DormeMex_ClientLibrary_PSStorageService_PSStorage;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public event HelloWorldCompletedEventHandler HelloWorldCompleted;
        
        /// <remarks/>
        public event CreateProjectCompletedEventHandler CreateProjectCompleted;
        
        /// <remarks/>
        public event CreateFolderCompletedEventHandler CreateFolderCompleted;
        
        /// <remarks/>
        public event UploadFileCompletedEventHandler UploadFileCompleted;
        
        /// <remarks/>
        public event GetReportListCompletedEventHandler GetReportListCompleted;
        
        /// <remarks/>
        public event GetReportDataCompletedEventHandler GetReportDataCompleted;
        
        /// <remarks/>
        public event GetConfigValueCompletedEventHandler GetConfigValueCompleted;
        
        /// <remarks/>
        public event GetConfigAttachmentsCompletedEventHandler GetConfigAttachmentsCompleted;
        
        /// <remarks/>
        public event GetConfigAttachmentContentCompletedEventHandler GetConfigAttachmentContentCompleted;
        
        /// <remarks/>
        public event GetConfigValueCollectionCompletedEventHandler GetConfigValueCollectionCompleted;
        
        /// <remarks/>
        public event GetServerSettingsCompletedEventHandler GetServerSettingsCompleted;
        
        /// <remarks/>
        public event SetServerSettingsCompletedEventHandler SetServerSettingsCompleted;
        
        /// <remarks/>
        public event UpdateConfigValueCompletedEventHandler UpdateConfigValueCompleted;
        
        /// <remarks/>
        public event DeleteProjectCompletedEventHandler DeleteProjectCompleted;
        
        /// <remarks/>
        public event DeleteFolderCompletedEventHandler DeleteFolderCompleted;
        
        /// <remarks/>
        public event DeleteFileCompletedEventHandler DeleteFileCompleted;
        
        /// <remarks/>
        public event RecyleFolderCompletedEventHandler RecyleFolderCompleted;
        
        /// <remarks/>
        public event RecyleFileCompletedEventHandler RecyleFileCompleted;
        
        /// <remarks/>
        public event RenameProjectCompletedEventHandler RenameProjectCompleted;
        
        /// <remarks/>
        public event RenameFolderCompletedEventHandler RenameFolderCompleted;
        
        /// <remarks/>
        public event RenameFileCompletedEventHandler RenameFileCompleted;
        
        /// <remarks/>
        public event MoveProjectCompletedEventHandler MoveProjectCompleted;
        
        /// <remarks/>
        public event MoveFolderCompletedEventHandler MoveFolderCompleted;
        
        /// <remarks/>
        public event MoveFileCompletedEventHandler MoveFileCompleted;
        
        /// <remarks/>
        public event CopyProjectWithTaskCompletedEventHandler CopyProjectWithTaskCompleted;
        
        /// <remarks/>
        public event CopyProjectWithOutTaskCompletedEventHandler CopyProjectWithOutTaskCompleted;
        
        /// <remarks/>
        public event GetFileCountCompletedEventHandler GetFileCountCompleted;
        
        /// <remarks/>
        public event GetFolderCountCompletedEventHandler GetFolderCountCompleted;
        
        /// <remarks/>
        public event GetSubProjectCountCompletedEventHandler GetSubProjectCountCompleted;
        
        /// <remarks/>
        public event GetAllProjectsCompletedEventHandler GetAllProjectsCompleted;
        
        /// <remarks/>
        public event GetProjectIDCompletedEventHandler GetProjectIDCompleted;
        
        /// <remarks/>
        public event CopyFolderCompletedEventHandler CopyFolderCompleted;
        
        /// <remarks/>
        public event CopyFileCompletedEventHandler CopyFileCompleted;

        /// <remarks/>
        public event CheckOutFileCompletedEventHandler CheckOutFileCompleted;
        
        /// <remarks/>
        public event GetFileCompletedEventHandler GetFileCompleted;
        
        /// <remarks/>
        public event CheckInFileCompletedEventHandler CheckInFileCompleted;
        
        /// <remarks/>
        public event PulishFileCompletedEventHandler PulishFileCompleted;
        
        /// <remarks/>
        public event DeleteAllMinorVersionsCompletedEventHandler DeleteAllMinorVersionsCompleted;
        
        /// <remarks/>
        public event GetFileVersionsXmlCompletedEventHandler GetFileVersionsXmlCompleted;
        
        /// <remarks/>
        public event RemoveFileVersionCompletedEventHandler RemoveFileVersionCompleted;
        
        /// <remarks/>
        public event RestoreFileVersionCompletedEventHandler RestoreFileVersionCompleted;
    }
}
