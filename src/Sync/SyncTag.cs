/*
 * Records sync state for one synchronized folder as a tree of folder and file tags that mirrors
 * server-relative paths, and stores the whole tree as one BinaryFormatter file per sync
 * configuration. Folder ids are full paths with forward slashes, starting at the root tag whose id
 * is the folder's ServerRelatedUrl, and file ids are full paths below them. SyncFolderTagHelper
 * walks the tree one path segment at a time to find, add, replace or remove file tags, and it
 * saves the tree after each add or delete. SyncConfigItem ties a folder configuration to its tag
 * and log file paths, and SyncConfig keeps items in step with the user's configuration.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Globalization;
namespace DormeMex.ClientLibrary.Sync
{
    [Serializable]
    public class SyncFileTag
    {
        /// <summary>
        /// A file tag records when the file last changed locally and on the server, the version
        /// last synced and whether it is locked; New copies all of these field by field.
        /// </summary>
        private string _id;
        private DateTime _localModifiedTime;
        private DateTime _serverModifiedTime;
        private string _version;
        private bool _locking;
        /// <summary>
        /// Parent links make the tree a graph with cycles; BinaryFormatter keeps shared references,
        /// so parents survive a save and load.
        /// </summary>
        private SyncFolderTag _parentFolder;

        public DateTime LocalModifiedTime
        {
            get
            {
                return _localModifiedTime;
            }
            set
            {
                _localModifiedTime = value;
            }
        }

        public DateTime ServerModifiedTime
        {
            get
            {
                return _serverModifiedTime;
            }
            set
            {
                _serverModifiedTime = value;
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        public string Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }


        public bool Locking
        {
            get
            {
                return this._locking;
            }
            set
            {
                this._locking = value;
            }
        }

        public SyncFolderTag ParentFolder
        {
            get
            {
                return this._parentFolder;
            }
            set
            {
                this._parentFolder = value;
            }
        }

        public bool Synced
        {
            get
            {
                // A file counts as synced only while it has a non-empty version; ClearState
                // empties versions to mark files unsynced.
                if (string.IsNullOrEmpty(this._version))
                {
                    return false;
                }
                return true;
            }
        }
        public SyncFileTag(string id, bool locking,DateTime localModifiedTime, DateTime serverModifiedItem, string version)
        {
            this._id = id;
            this._localModifiedTime = localModifiedTime;
            this._serverModifiedTime = serverModifiedItem;
            this._version = version;
            this._locking = locking;
        }

        public SyncFileTag(string id)
        {
            this._id = id;
        }

        public SyncFileTag()
        {

        }
    }

    [Serializable]
    public class SyncFolderTag
    {
        private bool _locking;
        private SyncFolderTag _parentFolder;

        public SyncFolderTag ParentFolder
        {
            get
            {
                return this._parentFolder;
            }
            set
            {
                this._parentFolder = value;
            }
        }

        /// <summary>
        /// The child lists are created with the object and have no setter, so tags are added by
        /// changing the lists themselves.
        /// </summary>
        public List<SyncFileTag> SubFiles
        {
            get
            {
                return this._subFiles;
            }
        }

        public List<SyncFolderTag> SubFolders
        {
            get
            {
                return this._subFolders;
            }
        }

        private List<SyncFileTag> _subFiles = new List<SyncFileTag>();
        private List<SyncFolderTag> _subFolders = new List<SyncFolderTag>();
        private string _id;

        public bool Locking
        {
            get
            {
                return this._locking;
            }
            set
            {
                this._locking = value;
            }
        }

        public string Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;

            }
        }
        public SyncFolderTag()
        {
        }

        public SyncFolderTag(string id)
        {
            this._id = id;
        }

        /// <summary>
        /// Recurses through every subfolder and clears each file's version, leaving ids, times and
        /// the tree shape in place; the change stays in memory until Save runs.
        /// </summary>
        public static void ClearState(SyncFolderTag tag)
        {
            foreach (SyncFileTag fileTag in tag.SubFiles)
            {
                fileTag.Version = string.Empty;
            }
            foreach (SyncFolderTag folderTag in tag.SubFolders)
            {
				SyncFolderTag.ClearState(folderTag);
            }
        }
    }

    public static class SyncFolderTagHelper
    {
        #region Get

        /// <summary>
        /// Reads the whole tree from the item's tag file; a missing, unreadable or corrupt file
        /// gives null rather than an exception.
        /// </summary>
        public static SyncFolderTag Get(SyncConfigItem item)
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();

                using (FileStream fsRead = File.OpenRead(item.TagPath))
                {
                    return (SyncFolderTag)bf.Deserialize(fsRead);
                }
            }
            catch
            {
                return null;
            }
            
        }

        public static SyncFileTag Get(string id, SyncConfigItem item)
        {
            // Loads the tree from disk on every call, so repeated lookups read the file each time.
            SyncFolderTag rootFolderTag = SyncFolderTagHelper.Get(item);
            return SyncFolderTagHelper.GetFileTag(id, rootFolderTag);
 
        }

        public static SyncFileTag GetFileTag(string id, SyncFolderTag rootFolderTag)
        {
            // On Windows Path.GetDirectoryName returns backslashes, so they are turned back into
            // forward slashes to match folder ids; e.g. /sites/a/docs/x.txt gives the folder id
            // /sites/a/docs.
            string folderId = Path.GetDirectoryName(id);
			folderId = folderId.Replace('\\', '/');
            SyncFolderTag folderTag = SyncFolderTagHelper.GetFolderTag(folderId, rootFolderTag);
            if (folderTag != null)
            {
                return GetSubFileTag(id,folderTag);
            }
            return null;
        }

        private static SyncFileTag GetSubFileTag(string ID,SyncFolderTag folderTag)
        {
            foreach (SyncFileTag fileTag in folderTag.SubFiles)
            {
                // File ids are compared as whole, case-sensitive strings.
                if (fileTag.Id == ID)
                {
                    return fileTag;
                }
            }
            return null;
        }

        private static SyncFolderTag GetFolderTag(string ID, SyncFolderTag rootFolderTag)
        {
            // The id must equal the root id or start with it plus one separator, because that many
            // characters are cut off below.
            if (ID == rootFolderTag.Id)
            {
                return rootFolderTag;
            }
            
            // Example: root /sites/a and ID /sites/a/docs/sub leave docs/sub, so the loop looks
            // for /sites/a/docs under the root, then /sites/a/docs/sub under that.
            string subPath = ID.Remove(0, rootFolderTag.Id.Length+1);
            string[] subPathes = subPath.Split('/');

            string nextLevelFolderID = rootFolderTag.Id;
            SyncFolderTag nextLevelFolder = rootFolderTag;
            SyncFolderTag folderTag = null;
            for (int i = 0; i < subPathes.Length; i++)
            {
                nextLevelFolderID = nextLevelFolderID + "/" + subPathes[i];
                folderTag = SyncFolderTagHelper.GetSubFolderTag(nextLevelFolderID, nextLevelFolder);
                if (folderTag == null)
                {
                    // The first missing segment ends the search with null; nothing is created
                    // here, unlike in CreateFolderTag.
                    return null;
                }
                else
                {
                    nextLevelFolder = folderTag;
                }
            }

            return folderTag;
        }

        public static SyncFolderTag GetSubFolderTag(string id, SyncFolderTag folderTag)
        {
            foreach (SyncFolderTag subFolderTag in folderTag.SubFolders)
            {
                if (subFolderTag.Id == id)
                {
                    return subFolderTag;
                }
            }
            return null;
        }

        #endregion
        

        #region Save
        public static void Save(SyncFolderTag tag, SyncConfigItem item)
        {
            // Any failure while writing is rethrown as a plain Exception with a fixed message,
            // unlike Get, which returns null.
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
				Stream s = File.OpenWrite(item.TagPath);
                bf.Serialize(s, tag);
                s.Close();

            }
            catch
            {
                throw new Exception("Save SyncFolderTag Fail!");
            }
        }

        public static SyncFolderTag Create(SyncConfigItem item)
        {
            SyncFolderTag folderTag = new SyncFolderTag();
            // The root id is the server-relative url, which every folder and file id below it must
            // start with; the empty tree is saved at once, so the tag file exists afterwards.
            folderTag.Id = item.Context.ServerRelatedUrl;
            SyncFolderTagHelper.Save(folderTag, item);
            return folderTag;
        }

        private static SyncFolderTag CreateSubFolderTag(string ID, SyncFolderTag folderTag)
        {
            SyncFolderTag subFolderTag = new SyncFolderTag();
            subFolderTag.Id = ID;
            // The new folder is linked both ways: its parent is set and it is added to the
            // parent's list.
            subFolderTag.ParentFolder = folderTag;
            folderTag.SubFolders.Add(subFolderTag);
            return subFolderTag;
        }

        private static SyncFolderTag CreateFolderTag(string folderID, SyncFolderTag rootFolderTag)
        {
            // Same walk as GetFolderTag, but each missing segment is created, so the returned tag
            // always exists; e.g. with only /sites/a/docs present, /sites/a/docs/sub/deep adds sub
            // and then deep.
            string subPath = folderID.Remove(0, rootFolderTag.Id.Length+1);
            string[] subPathes = subPath.Split('/');

            string nextLevelFolderID = rootFolderTag.Id;
            SyncFolderTag nextLevelFolder = rootFolderTag;
            SyncFolderTag folderTag;
            for (int i = 0; i < subPathes.Length; i++)
            {
                nextLevelFolderID = nextLevelFolderID + "/" + subPathes[i];
                folderTag = SyncFolderTagHelper.GetSubFolderTag(nextLevelFolderID, nextLevelFolder);
                if (folderTag == null)
                {
                    nextLevelFolder = SyncFolderTagHelper.CreateSubFolderTag(nextLevelFolderID, nextLevelFolder);
                }
                else
                {
                    nextLevelFolder = folderTag;
                }
            }

            return nextLevelFolder;
        }

        public static void Add(SyncFileTag fileTag, SyncFolderTag folderTag, SyncConfigItem item)
        {
			// The same folderTag serves as the root for the path walk and as the tree that is
			// saved.
			New(fileTag, folderTag);
            SyncFolderTagHelper.Save(folderTag, item);
        }

        
        private static void New(SyncFileTag fileTag, SyncFolderTag folderTag)
        {
            string folderId = Path.GetDirectoryName(fileTag.Id);
            folderId = folderId.Replace("\\", "/");
            // Missing folders along the file's path are created first, so the file tag always has
            // a parent in the tree.
            SyncFolderTag parentFolderTag = GetFolderTag(folderId, folderTag);
            if (parentFolderTag == null)
            {
                parentFolderTag = CreateFolderTag(folderId, folderTag);

            }
            // An existing tag with the same id is removed and reused, keeping its identity but
            // moving it to the end of SubFiles; otherwise a new tag is made, so the caller's
            // fileTag object itself is never inserted.
            SyncFileTag oldFileTag = GetSubFileTag(fileTag.Id, parentFolderTag);
            if (oldFileTag == null)
            {
                oldFileTag = new SyncFileTag();
            }
            else
            {
                parentFolderTag.SubFiles.Remove(oldFileTag);
            }

            // Every field is copied from the caller's tag, including an empty version.
            oldFileTag.ParentFolder = parentFolderTag;
            oldFileTag.Id = fileTag.Id;
            oldFileTag.LocalModifiedTime = fileTag.LocalModifiedTime;
            oldFileTag.ServerModifiedTime = fileTag.ServerModifiedTime;
            oldFileTag.Version = fileTag.Version;
            oldFileTag.Locking = fileTag.Locking;
            parentFolderTag.SubFiles.Add(oldFileTag);
        }

        #endregion

        #region Delete

        /// <summary>
        /// Removes both stored files for the item; the in-memory tree and the configuration entry
        /// are left as they are.
        /// </summary>
        public static void DeleteAll(SyncConfigItem item)
        {
            // Delete the tag file if it exists.
            if (File.Exists(item.TagPath))
            {
                File.Delete(item.TagPath);
            }

            // Delete the log file if it exists.
            if (File.Exists(item.LogPath))
            {
                File.Delete(item.LogPath);
            }
        }

        public static void Delete(string id, SyncFolderTag rootFolderTag, SyncConfigItem item)
        {

            // Finds the file and its folder separately from the root, then removes the file and
            // saves the root; the folder path must exist under the root for the removal to run.
            SyncFileTag fileTag = SyncFolderTagHelper.GetFileTag(id, rootFolderTag);
            // Find a FolderTag based on ID
            string folderTagID = Path.GetDirectoryName(id);
            folderTagID = folderTagID.Replace('\\', '/');
            SyncFolderTag folderTag = SyncFolderTagHelper.GetFolderTag(folderTagID, rootFolderTag);
            // Remove the fileTag from the folderTag SubFiles.
            folderTag.SubFiles.Remove(fileTag);
            // Save the root folderTag
            SyncFolderTagHelper.Save(rootFolderTag, item);

        }
        #endregion

        #region Update

        public static SyncFolderTag Fresh(SyncConfigItem item)
        {
            // Every sync task without a tag gets an empty file tag, whose empty Version makes
            // Synced false; each Add saves the tree to disk.
            SyncTaskDictionary dictionary = SyncModel.Instance.GetAllSyncFiles(item);
            List<string> deleteIDList = new List<string>();
            //如果发现没有的，直接增加。
            foreach (SyncTask task in dictionary.Values)
            {
                if (task.Tag==null)
                {
                    SyncFileTag fileTag = new SyncFileTag();
                    fileTag.Id = task.Id;
                    Add(fileTag, item.Tag, item);
                    deleteIDList.Add(task.Id);
                }
            }

            // Returns a new tree read back from disk, a separate object from the item.Tag changed
            // above.
            return SyncFolderTagHelper.Get(item);

        }



        #endregion

    }

    public class SyncConfigItem
    {

        private SyncFolderTag _tag;
        private SyncFolderConfig _context;

        public SyncFolderTag Tag
        {
            get
            {
                // Loaded lazily from the tag file; if loading returns null, the next read tries
                // again.
                if (this._tag == null)
                {
                    this._tag = SyncFolderTagHelper.Get(this);
                }
                return this._tag;
            }
            set
            {
                this._tag = value;
            }
        }

        public SyncFolderConfig Context
        {
            get
            {
                return this._context;
            }
        }

        public string TagPath
        {
            get
            {
				// The tag file is named by the configuration's Guid alone under
				// UserSetting.FolderPath, and LogPath adds .log to the same name.
				return Path.Combine(UserSetting.FolderPath, string.Format(CultureInfo.CurrentCulture,"{0}",this._context.Guid));
            }
        }

        public string LogPath
        {
            get
            {
				return Path.Combine(UserSetting.FolderPath, string.Format(CultureInfo.CurrentCulture,"{0}.log",this._context.Guid));
            }
        }
        public bool Exit
        {
            get
            {
				// True when the tag file exists on disk, which NewItem ensures by saving an empty
				// tree.
				if (File.Exists(this.TagPath))
                {
                    return true;
                }
                return false;
            }
        }

        public SyncConfigItem(SyncFolderConfig config)
        {
            this._context = config;
        }

    }

    public class SyncConfig : List<SyncConfigItem>
    {

        private PSSiteUserConfig _config;
        /// <summary>
        /// Builds one item per configured sync folder, in the configuration's order.
        /// </summary>
        public SyncConfig(UserSetting us)
        {
            this._config = us.ConfigSetting;
            foreach (SyncFolderConfig folder in this._config.SyncFolderConfigs)
            {
                this.Add(new SyncConfigItem(folder));
            }
        }

        public SyncConfigItem NewItem(string projectUrl, string relatedUrl, string localPath)
        {
            SyncFolderConfig folder = this._config.CreateNewSyncFolderConfig();
            folder.LocalFolderPath = localPath;
            folder.ServerProjectUrl = projectUrl;
            folder.ServerRelatedUrl = relatedUrl;
            // A new Guid gives the folder its own tag and log file names.
            folder.Guid = Guid.NewGuid().ToString();
            
            SyncConfigItem item = new SyncConfigItem(folder);
            // The tag file is written before the folder is added to the configuration, so if the
            // save throws, the configuration and this list stay unchanged.
            SyncFolderTagHelper.Create(item);
            this._config.SyncFolderConfigs.Add(folder);
            this.Add(item);
            return item;
        }

        public SyncConfigItem GetItem(string localFolderPath)
        {
            foreach (SyncConfigItem item in this)
            {
                // Paths are compared as exact strings, so letter case and trailing separators must
                // match.
                if (item.Context.LocalFolderPath == localFolderPath)
                {
                    return item;
                }
            }
            return null;
        }

        public SyncConfigItem GetItem(string projectUrl, string relatedUrl)
		{ 
            foreach (SyncConfigItem item in this)
            {
                // Returns the first item matching both urls exactly, or null.
                if (item.Context.ServerProjectUrl == projectUrl && item.Context.ServerRelatedUrl == relatedUrl)
                {
                    return item;
                }
            }
            return null;
        }

        public void RemoveItem(SyncConfigItem item)
        {
            // Removes the item from the stored configuration and from this list, then deletes its
            // tag and log files.
            this._config.SyncFolderConfigs.Remove(item.Context);
            this.Remove(item);
            SyncFolderTagHelper.DeleteAll(item);
        }
    }
}
