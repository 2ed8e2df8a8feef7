namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// Some functions to ckeck SyncConfigItem(s).
    /// </summary>
    public class SyncConfigDetector
    {
        /// <summary>
        /// Is has corresponding item
        /// </summary>
        /// <param name="localPath">LocalPath</param>
        /// <returns>bool</returns>
        public bool HasCorrespondingItem(string localPath)
        {
            // Linear scan of the current user's pairings with an exact, case-sensitive string
            // compare.
            foreach (SyncConfigItem item in SyncModel.Instance.CurrentUserConfig)
            {
                if (item.Context.LocalFolderPath == localPath)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Is has corresponding Item
        /// </summary>
        /// <param name="projectUrl">Project Url</param>
        /// <param name="relatedUrl">Related Url</param>
        /// <returns>bool</returns>
        public bool HasCorrespondingItem(string projectUrl, string relatedUrl)
        {
            // A pairing is identified by the project URL and the related URL together; both must
            // match exactly.
            foreach (SyncConfigItem item in SyncModel.Instance.CurrentUserConfig)
            {
                if (item.Context.ServerProjectUrl == projectUrl && item.Context.ServerRelatedUrl == relatedUrl)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// GetCorrespondingItem By Local
        /// </summary>
        /// <param name="localPath"> local folder path</param>
        /// <returns>SyncConfigItem</returns>
        public SyncConfigItem GetCorrespondingItemByLocal(string localPath)
        {
            // When several pairings share a local path, the first one in config order is returned.
            foreach (SyncConfigItem item in SyncModel.Instance.CurrentUserConfig)
            {
                if (item.Context.LocalFolderPath == localPath)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// GetCorrespondingItem By Server
        /// </summary>
        /// <param name="projectUrl"> project url</param>
        /// <param name="relatedUrl"> related url</param>
        /// <returns>SyncConfigItem</returns>
        public SyncConfigItem GetCorrespondingItemByServer(string projectUrl, string relatedUrl)
        {
            foreach (SyncConfigItem item in SyncModel.Instance.CurrentUserConfig)
            {
                if (item.Context.ServerProjectUrl == projectUrl && item.Context.ServerRelatedUrl == relatedUrl)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// GetCorrespondingItem By Server
        /// </summary>
        /// <param name="fullUrl"> project url</param>
        /// <returns>SyncConfigItem</returns>
        public SyncConfigItem GetCorrespondingItemByServer(string fullUrl)
        {
            foreach (SyncConfigItem item in SyncModel.Instance.CurrentUserConfig)
            {
                // The key is rebuilt by joining with "/". A related URL that already starts with
                // '/' produces "//", and that form will not match.
                string uri = item.Context.ServerProjectUrl + "/" + item.Context.ServerRelatedUrl;
                if (uri == fullUrl)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Get CorrespondingPath By ServerPath,
        /// such as After the File deleted,record IPSNode and syncFolderTag,
        /// Now,Should remove SyncFolderTag and add it to Recyclebin,
        /// Should know which SyncFolder.
        /// </summary>
        /// <param name="projectUrl"> project url</param>
        /// <param name="relatedUrl"> related url</param>
        /// <returns> string</returns>
        public string GetCorrespondingPath(string projectUrl, string relatedUrl)
        {
            foreach (SyncConfigItem item in SyncModel.Instance.CurrentUserConfig)
            {
                if (item.Context.ServerProjectUrl == projectUrl && item.Context.ServerRelatedUrl == relatedUrl)
                {
                    // Returns the local folder of the pairing, or null when the server folder is
                    // not a pairing root.
                    return item.Context.LocalFolderPath;
                }
            }

            return null;
        }
    }
}
