/*
 * Keeps the single shared sync state for the client: the current site, the user's sync
 * configuration and a dictionary of pending sync tasks. InitializeResources sets the site and
 * configuration first, since the CurrentUserConfig getter throws while no configuration is set.
 * The Sync overloads and SyncCadFiles clear the dictionary and refill it with the tasks the basic
 * algorithm builds for each configuration item that passes the environment check. Excute then
 * filters and runs them. The path-based methods map a local path or an http URL to its
 * configuration item and a file id before looking up that file's task or last state.
 */
using System;
using System.Collections.Generic;

namespace DormeMex.ClientLibrary.Sync
{
	public class SyncModel
	{
		private PSSite _currentSite;

		private SyncConfig _currentUserConfig;
		public SyncConfig CurrentUserConfig
		{
			get
			{
				if (_currentUserConfig == null)
				{
					// Thrown while no configuration is set, so read this only after
					// InitializeResources or a set.
					throw new Exception();
				}
				return _currentUserConfig;
			}
			set
			{
				_currentUserConfig = value;
			}
		}

		//私人同步实施文档字典（唯一实施文档的、实例访问域，域内数据保存管理当前同步配置的所有的、文件同步实施文档；文件通过文件路径做唯一id）
		private SyncTaskDictionary _currentUser_taskDictionary = new SyncTaskDictionary();

		public SyncTaskDictionary CurrentUserTaskDictionary
		{
			get { return _currentUser_taskDictionary; }
		}

		public PSSite CurrentSite
		{
			get { return _currentSite; }
			set { _currentSite = value; }
		}

		private SyncModel()
		{
		}

		private static SyncModel _instance;
		/// <summary>
		/// Created on first read; the private constructor keeps this the only instance.
		/// </summary>
		public static SyncModel Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SyncModel();
				}
				return _instance;
			}
		}

		public SyncTaskDictionary GetAllSyncFiles(SyncConfigItem item)
		{
			// Clears the shared task dictionary first. The list comes back as the return value, or
			// null when the environment check fails.
			this._currentUser_taskDictionary.Clear();
			SyncConfigItemDetector detector = new SyncConfigItemDetector();
			if (detector.InspectionSyncEnvironment(item))
			{
				PSSyncAlgorithmsCreater creater = new PSSyncAlgorithmsCreater();
				ISyncAlgorithms alg = creater.Create(PSSyncAlgorithmType.Basic);
				return alg.GetAllSyncFiles(item);
			}
			return null;
		}

		public void Sync()
		{
			this._currentUser_taskDictionary.Clear();
			// The field is read here rather than the property, so an unset or empty configuration
			// leaves the dictionary empty instead of throwing. The log list is saved in every
			// case.
			if (_currentUserConfig != null && _currentUserConfig.Count > 0)
			{
				foreach (SyncConfigItem item in this._currentUserConfig)
				{
					SyncConfigItemDetector detector = new SyncConfigItemDetector();
					PSSyncAlgorithmsCreater creater = new PSSyncAlgorithmsCreater();
					ISyncAlgorithms alg = creater.Create(PSSyncAlgorithmType.Basic);
					if (detector.InspectionSyncEnvironment(item))
					{
						SyncTaskDictionary singleItem_taskDictionary = alg.BuildTaskDictionary(item);
						foreach (SyncTask singleTask in singleItem_taskDictionary.Values)
						{
							this._currentUser_taskDictionary.Add(singleTask.Id, singleTask);
						}
					}
				}
			}
			SyncLogListHelper.Save();
		}

		public void Sync(SyncConfigItem item)
		{
			this._currentUser_taskDictionary.Clear();
			SyncTaskDictionary singleItem_taskDictionary = SyncSingleItem(item);
			if (singleItem_taskDictionary != null)
			{
				foreach (SyncTask singleTask in singleItem_taskDictionary.Values)
				{
					this._currentUser_taskDictionary.Add(singleTask.Id, singleTask);
				}
			}
			SyncLogListHelper.Save();
		}

		/// <summary>
		/// Builds the tasks for one configuration item without touching the shared dictionary; null
		/// means the environment check failed.
		/// </summary>
		public SyncTaskDictionary SyncSingleItem(SyncConfigItem item)
		{
			SyncConfigItemDetector detector = new SyncConfigItemDetector();
			PSSyncAlgorithmsCreater creater = new PSSyncAlgorithmsCreater();
			ISyncAlgorithms alg = creater.Create(PSSyncAlgorithmType.Basic);
			if (detector.InspectionSyncEnvironment(item))
			{
				return alg.BuildTaskDictionary(item);
			}
			return null;
		}

		public void Excute()
		{
			if (_currentUser_taskDictionary != null)
			{
				// Tasks of type none or in conflict are removed first, and only the remaining
				// tasks execute.
				this._currentUser_taskDictionary.CleanTypeNoneOrConflict();
				this._currentUser_taskDictionary.Excute();
			}
		}
		
		public void InitializeResources(PSSite site)
		{
			Instance.CurrentSite = site;
			// The configuration comes from the current user's settings, and the log list loaded
			// here is stored on CurrentUser.
			Instance.CurrentUserConfig = new SyncConfig(UserSetting.CurrentUserSetting);
			CurrentUser.SyncLogList = SyncLogListHelper.Get();
		}

		public bool HasSyncConfigItem(string fullPath)
		{
			SyncConfigItem item = GetSyncConfigItem(fullPath);
			if (item == null)
			{
				return false;
			}
			return true;
		}

		private SyncConfigItem GetSyncConfigItem(string fullPath)
		{
			PathType pathtype = PathType.Error;
			if (IsServerUrl(fullPath))
			{
				pathtype = GetServerPathType(fullPath);
			}
			else
			{
				pathtype = GetLocalPathType(fullPath);
			}

			// A path that cannot be classified throws instead of returning null, so
			// HasSyncConfigItem can throw too; its false result comes only from a null lookup.
			switch (pathtype)
			{
				case PathType.Error:
					{
						throw new Exception("Path error ! \n Please Check parameter, Retry. ");
					}
				case PathType.LocalFilePath:
					{
						return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.LocalFolderPath);
					}
				case PathType.LocalFolderPath:
					{
						return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.LocalFolderPath);
					}
				case PathType.ServerFileUrl:
					{
						return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.ServerFileUrl);
					}
				case PathType.ServerFolderUrl:
					{
						return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.ServerFolderUrl);
					}
				default:
					{
						throw new Exception("Unkown error!");
					}

			}
		}

		private bool IsServerUrl(string fullPath)
		{
			try
			{
				if (fullPath.Length > "http://".Length)
				{
					string tmp = fullPath.Substring(0, ("http://".Length));
					if (tmp.Equals("http://"))
					{
						return true;
					}
					return false;
				}
				return false;
			}
			catch
			{
				throw new Exception("full path is error!");
			}
		}
		private PathType GetServerPathType(string fullPath)
		{
			PSSyncNetProxy proxy = new PSSyncNetProxy();
			IPSNode node = proxy.GetObject(fullPath);
			if (node == null)
			{
				return PathType.Error;
			}
			// The exact type is compared, so a node of a class derived from PSFolder is not taken
			// as a folder here and goes on to the file check.
			if (node.GetType() == typeof(PSFolder))
			{// is folder
				return PathType.ServerFolderUrl;
			}
			else if (node.NodeType == PSNodeType.File)
				// is file
				return PathType.ServerFileUrl;
			return PathType.Error;
		}
		private PathType GetLocalPathType(string fullPath)
		{
			try
			{
				// Directories are checked before files. A path that is neither, or a check that
				// throws, ends in the same general exception from the catch.
				if (System.IO.Directory.Exists(fullPath))
				{
					return PathType.LocalFolderPath;
				}
				if (System.IO.File.Exists(fullPath))
				{
					return PathType.LocalFilePath;
				}
				throw new Exception("Error localPath ! Check parameter!");
			}
			catch
			{
				throw new Exception("Unkown Error ! Check paremeter!");
			}
		}

		private PathType GetPathType(string fullPath)
		{
			if (IsServerUrl(fullPath))
			{
				return GetServerPathType(fullPath);
			}
			return GetLocalPathType(fullPath);
		}

		public SyncFileTag GetLastState(string fullPath)
		{
			SyncConfigItem item = GetSyncConfigItem(fullPath);
			PathType path_type = GetPathType(fullPath);
			PSSyncConverter converter = new PSSyncConverter();
			string fileId = converter.ToId(item, fullPath, path_type);
			return SyncFolderTagHelper.Get(fileId, item);
		}

		public Dictionary<string, SyncFileTag> GetLastState(string[] fullPaths)
		{
			Dictionary<string, SyncFileTag> result = new Dictionary<string, SyncFileTag>();
			foreach (string singleItem in fullPaths)
			{
				SyncFileTag singleTag = this.GetLastState(singleItem);
				// The keys are the input paths, so a path repeated in the array makes Add throw.
				result.Add(singleItem, singleTag);
			}
			return result;
		}

		public SyncTask SyncCadFile(string fullPath)
		{
			SyncTask returnTask = null;
			SyncConfigItem item = GetSyncConfigItem(fullPath);
			PathType path_type = GetPathType(fullPath);
			PSSyncConverter converter = new PSSyncConverter();
			string fileId = converter.ToId(item, fullPath, path_type);
			// The whole configuration item that contains the path is rebuilt, and only this file's
			// task is picked out. If the environment check fails the result is null, which SyncDo
			// reports as a failure.
			SyncTaskDictionary taskDic = SyncModel.Instance.SyncSingleItem(item);
			if (taskDic != null)
			{
				returnTask = taskDic[fileId];
				if (returnTask == null)
				{
					throw new Exception("Sync CAD_File Fail!");
				}
			}
			return returnTask;
		}

		public void SyncCadFiles(string[] fullPaths)
		{
			SyncModel.Instance.CurrentUserTaskDictionary.Clear();
			List<string> singleResult = new List<string>();
			foreach (string full in fullPaths)
			{
				SyncConfigItem item = GetSyncConfigItem(full);
				PathType path_type = GetPathType(full);
				PSSyncConverter converter = new PSSyncConverter();
				string fileId = converter.ToId(item, full, path_type);
				singleResult.Add(fileId);
				// A later path whose id an earlier path's item already added is skipped, so two
				// files of one item build that item only once. A failed environment check throws.
				if (!SyncModel.Instance.CurrentUserTaskDictionary.ContainsKey(fileId))
				{//if doesn't contain this sync task,then sync this task
					SyncTaskDictionary taskDic = SyncModel.Instance.SyncSingleItem(item);
					if (taskDic != null)
					{//if have task in this file`sync task dictionary,then add the tasks to currentTaskDictionary
						foreach (SyncTask aTask in taskDic.Values)
						{
							SyncModel.Instance.CurrentUserTaskDictionary.Add(aTask.Id, aTask);
						}
					}
					else
					{
						throw new Exception("Sync CAD_File Fail!");
					}
				}
			}
			//sort result
			SyncTaskDictionary dic = new SyncTaskDictionary();
			// Collects the requested tasks in the order the paths were given, leaving out any id
			// that no build produced.
			foreach (string singleId in singleResult)
			{
				if (SyncModel.Instance.CurrentUserTaskDictionary.ContainsKey(singleId))
				{
					dic.Add(singleId, SyncModel.Instance.CurrentUserTaskDictionary[singleId]);
				}
			}
			SyncModel.Instance.CurrentUserTaskDictionary.Append(dic);
		}

		public void SyncDo(string fullPath)
		{
			SyncTask aTask = SyncCadFile(fullPath);
			if (aTask == null)
			{
				throw new Exception("Sync CAD_File Fail!");
			}
			// Runs the single task directly, without the none-or-conflict cleanup that Excute
			// performs.
			aTask.Excute();
		}

		public void SyncDo(string[] fullPaths)
		{
			SyncCadFiles(fullPaths);
			SyncModel.Instance.Excute();
		}

	}

}
