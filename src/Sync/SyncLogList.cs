/*
 * Keeps synchronization log entries for the signed-in user in a process-wide list and stores that
 * list per user with BinaryFormatter. Entries go into CurrentUser.SyncLogList.
 * SyncLogListHelper.Save copies them into a new list and writes it to PSSyncLog.txt in a folder
 * named after the current user under UserSetting.FolderPath. Get reads that file back, creating
 * the folder and an empty file on first use. Both helpers need a current logon in UserSetting, and
 * failures in them reach the caller only as a missing save or a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
namespace DormeMex.ClientLibrary.Sync
{
    //日志
    [Serializable]
    public class Synclog
    {
        /// <summary>
        /// Synclog is written with BinaryFormatter, which stores fields by name, so renaming or
        /// retyping these fields stops previously saved log files from loading.
        /// </summary>
        private string _fileName;
        private LogDoneResult _result;

        private string _description;
        private string _BriefDescription;
        private DateTime _syncTime;


        /// <summary>
        /// 同步时间
        /// </summary>
        public DateTime SyncTime
        {

            get { return _syncTime; }
        }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
        }

        public LogDoneResult Result
        {
            get { return _result; }
        }
        public string Description
        {
            get { return _description; }
        }


        public string BriefDescription
        {
            get { return _BriefDescription ; }
        }


        public Synclog(string fileName, DateTime time, LogDoneResult result, string description,string brief)
        {
            this._fileName = fileName;
            this._syncTime = time;
            this._result = result;
            this._description = description;
            this._BriefDescription = brief;
        }

        /// <summary>
        /// Leaves every field at its default, so such an entry has no file name and a default sync
        /// time.
        /// </summary>
        public Synclog()
        { }
    }

    /// <summary>
    /// Marked serializable so the whole list can be written and read as one object.
    /// </summary>
    [Serializable]
    public class SyncLogList : List<Synclog>
    {
        public SyncLogList()
        { }
    }

    /// <summary>
    /// 经当前用户保存的内存数据
    /// </summary>

    public static  class CurrentUser
    {
        /// <summary>
        /// One process-wide list; Add and Remove change it in place and SyncLogListHelper.Save
        /// reads it.
        /// </summary>
        public static  SyncLogList SyncLogList = new SyncLogList();

        public static void Add(Synclog log)
        {
            SyncLogList.Add(log);
        }

        public static void Remove(Synclog log)
        {
            // Synclog does not override equality, so only the same instance is removed.
            SyncLogList.Remove(log);
        }
    }

    public static class SyncLogListHelper
    {

        public static void Save()
        {
            // Entries are copied into a new list so the serialized object is separate from the
            // live CurrentUser list.
            SyncLogList logList = new SyncLogList();
            foreach (Synclog log in CurrentUser.SyncLogList)
            {
                logList.Add(log);
            }
            Save(logList);
        }

        public static void Save(SyncLogList logList)
        {
            // Any failure, including a missing user folder or no logged-on user, is swallowed, and
            // the caller gets no sign that nothing was written.
            try
            {
                string userName=UserSetting.CurrentUserSetting.CurrentLogOnInformation.UserName;
                string userPath = Path.Combine(UserSetting.FolderPath, userName+ "\\PSSyncLog.txt");
                BinaryFormatter bf = new BinaryFormatter();
                Stream s = File.OpenWrite(userPath);
                bf.Serialize(s, logList);
                s.Close();
                
            }
            catch
            {
            }
        }

        public static SyncLogList Get()
        {
            string userName = UserSetting.CurrentUserSetting.CurrentLogOnInformation.UserName;
            // If there is no SyncLogListFile , creat one.

            try
            {

                string userPath = Path.Combine(UserSetting.FolderPath, userName+"\\PSSyncLog.txt");
                if (!Directory.Exists(Path.GetDirectoryName(userPath)))
                {
                    // Cutting FolderPath plus one character assumes Path.Combine joined them with
                    // a single separator.
                    string subPath = userPath.Remove(0, UserSetting.FolderPath.Length + 1);
                    string[] subPathes = subPath.Split('\\');
                    string nextLevelFolderID = UserSetting.FolderPath;
                    for (int i = 0; i < subPathes.Length; i++)
                    {
                        if (i != subPathes.Length - 1)
                        {
                            nextLevelFolderID = Path.Combine(nextLevelFolderID, subPathes[i]);
                            Directory.CreateDirectory(nextLevelFolderID);
                        }
                    }
                }
                BinaryFormatter bf = new BinaryFormatter();
                // On first use an empty list is written so later reads find a valid file, and a
                // fresh empty list is returned.
                if (!File.Exists(userPath))
                {
                    FileStream fs = File.Create(userPath);
                    SyncLogList newlogList = new SyncLogList();
                    bf.Serialize(fs, newlogList);
                    fs.Close();
                    return new SyncLogList();
                }
                using (FileStream fsRead = File.OpenRead(userPath))
                {
                    // Deserializing needs the same Synclog field layout that was saved.
                    return (SyncLogList)bf.Deserialize(fsRead);
                }
            }
            catch
            {
                // Any failure, including a corrupt file, returns null rather than an empty list,
                // so callers must check for null.
                return null;
            }

        }
    }
}
