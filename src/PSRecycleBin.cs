namespace DormeMex.ClientLibrary
{
    using System;
    using System.Xml;
    using System.Collections.Generic;
    using DormeMex.ClientLibrary.Resources;

    /// <summary>
    /// RecycleBin. 
    /// </summary>
    public class PSRecycleBin : PSNode, IDisposable
    {
        

        /// <summary>
        /// _helper
        /// </summary>
        private WebServiceHelper _helper;

        /// <summary>
        /// whether has disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Gets Node Type
        /// </summary>
        public override PSNodeType NodeType
        {
            get
            {
                return PSNodeType.RecycleBin;
            }
        }

        /// <summary>
        /// Initializes a new instance of the PSRecycleBin class
        /// </summary>
        /// <param name="site">project site</param>
        public PSRecycleBin(PSSite site)
        {
            this.Site = site;
            this._expanded = true;
            this._name = StringInformationRes.RecycleBin;
            this._id = "RecycleBin";
            // The recycle bin is given full permission and placed under the root project.
            this._currentUserPermission = Common.PSPermissionType.FolderSubFolderFileAll;
            this.Parent = this.Site.RootProject;
            // This helper starts on the root project URL, and listing the contents always uses it.
            this._helper = new WebServiceHelper(site.RootProject.ProjectUrl);
        }

        #region Override

        /// <summary>
        /// 刷新站点
        /// </summary>
        public override void Refresh()
        {
            //直接发送刷新请求就可以.
            this.Events.FireRefreshed(this);
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="cmd">command to execute</param>
        /// <param name="args">arguments to use in the command</param>
        public override void ExecuteCommand(string cmd, object[] args)
        {
            // Unknown commands are ignored.
            switch (cmd)
            {
                case "DropAllDeletedItems":
                    this.DoDropDeletedItems();
                    break;
                case "Refresh":
                    this.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Get SPRecycleBinItemCollection
        /// </summary>
        /// <returns>List string</returns>
        private List<string> GetSPRecycleBinItemCollection()
        {
            XmlNodeList nodeList = null;
            List<string> collection = null;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(this.GetXmlRecycleBinContent());
            nodeList = xmlDoc.SelectNodes("//SPRecycleBinItemCollection");

            collection = new List<string>(nodeList.Count);
            foreach (XmlNode node in nodeList)
            {
                // Each collection node must carry a ProjectUrl attribute; a missing one throws
                // NullReferenceException.
                collection.Add(node.Attributes["ProjectUrl"].Value);
            }

            return collection;
        }

        /// <summary>
        /// 将回收站清空。需要把每个回收站里面的内容都清空。
        /// </summary>
        public void DoDropDeletedItems()
        {
            List<string> collection = this.GetSPRecycleBinItemCollection();
            string result;
            foreach (string url in collection)
            {
                using (WebServiceHelper helper = new WebServiceHelper(url))
                    result = helper.PSStorageHelper.DeleteAllRecycleBinItems();
                // A failing result stops the loop partway, so earlier bins stay emptied and the
                // refresh event is not fired.
                WebServiceHelper.HandleResult(result);
            }

            // 处理完成后，发送刷新命令
            this.Events.FireRefreshed(this);
        }
        #endregion

        /// <summary>
        /// Content
        /// </summary>
        public string Content
        {
           get
            {
               return this.GetXmlRecycleBinContent();
            }
        }

        /// <summary>
        /// Get Xml RecycleBin Content
        /// </summary>
        /// <returns>XML RecycleBin Content</returns>
        private string GetXmlRecycleBinContent()
        {
            string result = this._helper.PSStorageHelper.GetRecycleBinItems();
            WebServiceHelper.HandleResult(result);
            return result;
        }

        #region IDisposable 成员

        /// <summary>
        /// Release unmanaged resources and optionally release managed resources.
        /// </summary>
        /// <param name="disposing"> Release managed resources and unmanaged resources, False to releases only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing) 
        {
            if (!this._disposed)
            {
                // Only the helper currently held is disposed.
                if (disposing && this._helper != null)
                {
                    this._helper.Dispose();
                }
            }

            // Set even on repeat calls, so a second Dispose does nothing.
            this._disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
