/*
 * Converts between the ways the sync code names a file or folder: local file system paths, server
 * related URLs, slash-separated tree paths and ids, which take the form of server related URLs.
 * Most path conversions strip a known prefix by its length and append the rest, so they rely on
 * the input starting with item.Context.LocalFolderPath or ServerRelatedUrl. SyncTaskType values
 * are treated as bit flags: a static table built once maps each bit position to the member that
 * sets it, and ToTypeList and ToBenchmark split flags through that table while ToType recombines
 * them. The class also mirrors task types between the local and server side and converts times of
 * day to and from milliseconds.
 */
namespace DormeMex.ClientLibrary.Sync
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Instances hold no state of their own; the only state is the static flag table shared by all
    /// instances.
    /// </summary>
    public class PSSyncConverter
    {
        /// <summary>
        /// Filled on the first read of TaskTypeTable and shared by every instance from then on.
        /// </summary>
        private static Hashtable _taskTypeTable;

        public Hashtable TaskTypeTable
        {
            get
            {
                if (PSSyncConverter._taskTypeTable == null)
                {
                    PSSyncConverter._taskTypeTable = this.Initialize();
                }
                return PSSyncConverter._taskTypeTable;
            }
        }

        private Hashtable Initialize()
        {
            Hashtable hashtable = new Hashtable();
            foreach (string name in Enum.GetNames(typeof(SyncTaskType)))
            {
                SyncTaskType type = (SyncTaskType)Enum.Parse(typeof(SyncTaskType), name, true);
                // Convert.ToInt16 limits members to 16-bit values, and BitConverter.GetBytes of a
                // short yields two bytes, so the BitArray has exactly 16 bits, least significant
                // first.
                BitArray array = new BitArray(BitConverter.GetBytes(Convert.ToInt16(type, CultureInfo.CurrentCulture)));
                bool[] values = new bool[16];
                for (int j = 0; j < array.Length; j++)
                {
                    values[j] = array[j];
                }
                for (int i = 0; i < values.Length; i++)
                {
                    // Each set bit maps its position to the member. A member with value 5 sets
                    // bits 0 and 2 and adds two entries, and a zero-valued member adds none;
                    // Hashtable.Add throws ArgumentException if two members share a bit.
                    if (values[i])
                    {
                        hashtable.Add(i, type);
                    }
                }
            }
            return hashtable;
        }

        public string ToFolderRelatedUrl(string localFullPath, SyncConfigItem item)
        {
            // Example: LocalFolderPath C:\Sync, path C:\Sync\a\b.txt and ServerRelatedUrl
            // /proj/docs give the directory C:\Sync\a; removing 7 characters leaves \a, and the
            // result is /proj/docs/a.
            string directoryName = Path.GetDirectoryName(localFullPath);
            string relatedUrl = item.Context.ServerRelatedUrl + directoryName.Remove(0, item.Context.LocalFolderPath.Length);
            return relatedUrl.Replace('\\', '/');
        }

        public string ToFileRelatedUrl(string localFullPath, SyncConfigItem item)
        {
            // Same as above but keeps the file name: C:\Sync\a\b.txt becomes /proj/docs/a/b.txt.
            string relatedUrl = item.Context.ServerRelatedUrl + localFullPath.Remove(0, item.Context.LocalFolderPath.Length);
            return relatedUrl.Replace('\\', '/');
        }

        public string ToLocalFullName(SyncConfigItem item, string relatedUrl)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(item.Context.LocalFolderPath);
            // Reverse of ToFileRelatedUrl: /proj/docs/a/b.txt loses the 10-character server
            // prefix, gets C:\Sync in front, and becomes C:\Sync\a\b.txt.
            builder.Append(relatedUrl.Remove(0, item.Context.ServerRelatedUrl.Length));
            return builder.ToString().Replace("/", @"\");
        }

        public string ToTreePath(SyncConfigItem item, string relatedUrl, string rootName)
        {
            StringBuilder builder = new StringBuilder(rootName);
            StringBuilder urlBuilder = new StringBuilder(relatedUrl);
            string name = SyncConfigItemDetector.ViewServerFoldername(item);
            // The tree path is the root name, the display name from
            // SyncConfigItemDetector.ViewServerFoldername, then the URL after the server prefix.
            // Example: root Sync, name Docs and /proj/docs/a/b give Sync/Docs/a/b.
            string subPath = urlBuilder.Remove(0, item.Context.ServerRelatedUrl.Length).ToString();
            builder.Append("/");
            builder.Append(name);
            builder.Append(subPath);
            return builder.ToString();
        }

        public string ToTreePath(SyncConfigItem item, string rootName)
        {
            StringBuilder builder = new StringBuilder(rootName);
            string name = SyncConfigItemDetector.ViewServerFoldername(item);
            builder.Append("/");
            builder.Append(name);
            return builder.ToString();
        }

        public string[] ToTreePath(PSNode node)
        {
            string rootProjectUrl = SyncModel.Instance.CurrentSite.RootProject.ProjectUrl;
            string projectUrl = null;
            string subPath = null;
            string[] segments = new string[0];
            if (!string.IsNullOrEmpty(node.RelatedUrl))
            {
                string[] urlSegments = node.RelatedUrl.Split(new char[] { '/' });
                if (urlSegments.Length > 1)
                {
                    StringBuilder builder = new StringBuilder();
                    for (int i = 1; i < urlSegments.Length; i++)
                    {
                        builder.Append(urlSegments[i]);
                        if (i != (urlSegments.Length - 1))
                        {
                            builder.Append("/");
                        }
                    }
                    projectUrl = node.ProjectUrl + "/" + builder.ToString();
                    subPath = projectUrl.Remove(0, rootProjectUrl.Length + 1);
                    segments = subPath.Split(new char[] { '/' });
                }
                // A RelatedUrl without a slash yields an empty array.
                return segments;
            }
            projectUrl = node.ProjectUrl;
            // Without a related URL the path comes from the project URL alone, which must be
            // longer than the root project URL by at least one character, or Remove throws.
            subPath = projectUrl.Remove(0, rootProjectUrl.Length + 1);
            return subPath.Split(new char[] { '/' });
        }

        public string ToTreePath(SyncTask pairFile)
        {
            StringBuilder builder = new StringBuilder();
            string id = pairFile.Id;
            // The extra character removed is the slash after the server prefix: Id
            // /proj/docs/a/b.txt with server URL /proj/docs gives a/b.txt.
            id = id.Remove(0, pairFile.Config.Context.ServerRelatedUrl.Length + 1);
            char[] separator = new char[] { '/' };
            string[] segments = id.Split(separator);
            for (int i = 0; i < segments.Length; i++)
            {
                builder.Append(segments[i]);
                if (i != (segments.Length - 1))
                {
                    builder.Append("/");
                }
            }
            return builder.ToString();
        }

        public string ToSyncFolderRelatedUrl(string treeNodePath, SyncConfigItem item)
        {
            StringBuilder builder = new StringBuilder(item.Context.ServerRelatedUrl);
            // Segments 0 and 1 are the root name and display name written by ToTreePath, so only
            // segments from index 2 on are appended: Sync/Docs/a/b becomes /proj/docs/a/b, and a
            // path of two or fewer segments returns the server URL alone.
            string[] segments = treeNodePath.Split(new string[] { "/" }, StringSplitOptions.None);
            if (segments.Length > 2)
            {
                for (int i = 2; i < segments.Length; i++)
                {
                    builder.Append("/");
                    builder.Append(segments[i]);
                }
            }
            return builder.ToString();
        }

        public string ToFolderPath(string treeNodePath, SyncConfigItem item)
        {
            StringBuilder builder = new StringBuilder(item.Context.LocalFolderPath);
            string[] segments = treeNodePath.Split(new string[] { "/" }, StringSplitOptions.None);
            // Same mapping as ToSyncFolderRelatedUrl, but onto the local folder with backslashes:
            // Sync/Docs/a becomes C:\Sync\a.
            if (segments.Length > 2)
            {
                for (int i = 2; i < segments.Length; i++)
                {
                    builder.Append(@"\");
                    builder.Append(segments[i]);
                }
            }
            return builder.ToString();
        }

        public string ToProjectFolderUrl(string projectUrl, string relatedUrl)
        {
            string relativeProjectUrl = null;
            if (projectUrl != SyncModel.Instance.CurrentSite.Site.Url)
            {
                relativeProjectUrl = projectUrl.Remove(0, SyncModel.Instance.CurrentSite.Site.Url.Length);
            }
            else
            {
                relativeProjectUrl = string.Empty;
            }
            StringBuilder builder = new StringBuilder(relativeProjectUrl);
            string[] segments = relatedUrl.Split(new char[] { '/' });
            for (int i = 1; i < segments.Length; i++)
            {
                builder.Append("/");
                builder.Append(segments[i]);
            }
            return builder.ToString();
        }

        public string ToId(SyncConfigItem item, FileInfo localFile)
        {
            try
            {
                // Builds the same id as ToFileRelatedUrl; any failure, such as a path shorter than
                // the local folder, yields an empty string instead of an exception.
                string id = item.Context.ServerRelatedUrl + localFile.FullName.Remove(0, item.Context.LocalFolderPath.Length);
                return id.Replace(@"\", "/");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public string ToId(SyncConfigItem item, string fullPath, PathType type)
        {
            string id = null;
            if (type == PathType.LocalFilePath)
            {
                id = item.Context.ServerRelatedUrl + fullPath.Remove(0, item.Context.LocalFolderPath.Length);
                id = id.Replace(@"\", "/");
            }
            else
            {
                // Only LocalFilePath and ServerFileUrl are accepted; a server URL is resolved
                // through PSSyncNetProxy and must point to a PSFile, or the cast throws.
                if (type != PathType.ServerFileUrl)
                {
                    throw new Exception("Error Parameter!");
                }
                PSFile file = (PSFile)new PSSyncNetProxy().GetObject(fullPath);
                id = file.RelatedUrl;
            }
            return id;
        }

        public string ToId(string serverRelatedUrl, string fileName)
        {
            // Joins with a single slash, so a server URL ending in a slash produces a doubled one.
            return (serverRelatedUrl + "/" + fileName);
        }

        public string ToId(PSFile serverFile)
        {
            return serverFile.RelatedUrl;
        }

        public SyncTaskType ToAction(SyncTaskType state)
        {
            // Mirrors each single action to the other side (new, modify and delete) and keeps
            // None. A combined flag value matches no case and throws.
            switch (state)
            {
                case SyncTaskType.NewLocalFile:
                    return SyncTaskType.NewServerFile;

                case SyncTaskType.NewServerFile:
                    return SyncTaskType.NewLocalFile;

                case SyncTaskType.ModifyLocalFile:
                    return SyncTaskType.ModifyServerFile;

                case SyncTaskType.ModifyServerFile:
                    return SyncTaskType.ModifyLocalFile;

                case SyncTaskType.DeleteLocalFile:
                    return SyncTaskType.DeleteServerFile;

                case SyncTaskType.DeleteServerFile:
                    return SyncTaskType.DeleteLocalFile;

                case SyncTaskType.None:
                    return SyncTaskType.None;
            }
            throw new Exception();
        }

        public List<SyncTaskType> ToTypeList(SyncTaskType type)
        {
            List<SyncTaskType> list = new List<SyncTaskType>();
            // Splits a flag value into its members in ascending bit order, using the shared table;
            // a single member comes back as a list of one.
            BitArray array = new BitArray(BitConverter.GetBytes(Convert.ToInt16(type, CultureInfo.CurrentCulture)));
            bool[] values = new bool[16];
            for (int j = 0; j < array.Length; j++)
            {
                values[j] = array[j];
            }
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i])
                {
                    list.Add((SyncTaskType)this.TaskTypeTable[i]);
                }
            }
            return list;
        }

        public SyncTaskType ToType(List<SyncTaskType> list)
        {
            // An empty list throws, and a single item is returned as it is.
            switch (list.Count)
            {
                case 0:
                    throw new Exception();

                case 1:
                    return list[0];
            }
            SyncTaskType type = list[0];
            for (int i = 1; i < list.Count; i++)
            {
                // Example: a list of two members with values 1 and 4 yields the combined value 5.
                type |= list[i];
            }
            return type;
        }

        public string[] ToBenchmarkArray()
        {
            return Enum.GetNames(typeof(SyncBenchmark));
        }

        public SyncBenchmark ToEnumBenchmark(string benchmark)
        {
            return (SyncBenchmark)Enum.Parse(typeof(SyncBenchmark), benchmark, true);
        }

        public string[] ToTaskTypeArray()
        {
            return Enum.GetNames(typeof(SyncTaskType));
        }

        public string ToString(SyncTaskType type)
        {
            return Convert.ToString(type, CultureInfo.CurrentCulture);
        }

        public SyncTaskType ToEnumTaskType(string type)
        {
            return (SyncTaskType)Enum.Parse(typeof(SyncTaskType), type, true);
        }

        public SyncTaskType ToLocalBenchmark(SyncTaskType type)
        {
            // With the local side as benchmark, local changes map to None and server changes are
            // kept.
            switch (type)
            {
                case SyncTaskType.NewLocalFile:
                    return SyncTaskType.None;

                case SyncTaskType.ModifyLocalFile:
                    return SyncTaskType.None;

                case SyncTaskType.DeleteLocalFile:
                    return SyncTaskType.None;

                case SyncTaskType.NewServerFile:
                    return SyncTaskType.NewServerFile;

                case SyncTaskType.ModifyServerFile:
                    return SyncTaskType.ModifyServerFile;

                case SyncTaskType.DeleteServerFile:
                    return SyncTaskType.DeleteServerFile;

                case SyncTaskType.None:
                    return SyncTaskType.None;
            }
            throw new Exception();
        }

        public SyncTaskType ToServerBenchmark(SyncTaskType type)
        {
            // With the server side as benchmark, server changes map to None and local changes are
            // kept.
            switch (type)
            {
                case SyncTaskType.NewLocalFile:
                    return SyncTaskType.NewLocalFile;

                case SyncTaskType.NewServerFile:
                    return SyncTaskType.None;

                case SyncTaskType.ModifyLocalFile:
                    return SyncTaskType.ModifyLocalFile;

                case SyncTaskType.ModifyServerFile:
                    return SyncTaskType.None;

                case SyncTaskType.DeleteLocalFile:
                    return SyncTaskType.DeleteLocalFile;

                case SyncTaskType.DeleteServerFile:
                    return SyncTaskType.None;

                case SyncTaskType.None:
                    return SyncTaskType.None;
            }
            throw new Exception();
        }

        public SyncTaskType ToBenchmark(SyncTaskType type, SyncBenchmark benchmark)
        {
            SyncTaskType benchmarked;
            List<SyncTaskType> benchmarkedTypes = new List<SyncTaskType>();
            List<SyncTaskType> types = this.ToTypeList(type);
            // Only combined values are resolved. A value with one bit or none is returned
            // unchanged whatever the benchmark.
            if (types.Count > 1)
            {
                foreach (SyncTaskType part in types)
                {
                    benchmarked = SyncTaskType.None;
                    // A benchmark other than the two handled values leaves None for this part.
                    switch (benchmark)
                    {
                        case SyncBenchmark.LocalBenchmark:
                            benchmarked = this.ToLocalBenchmark(part);
                            break;

                        case SyncBenchmark.ServerBenchmark:
                            benchmarked = this.ToServerBenchmark(part);
                            break;
                    }
                    benchmarkedTypes.Add(benchmarked);
                }
                foreach (SyncTaskType benchmarkedType in benchmarkedTypes)
                {
                    // The first part, in bit order, that survives the benchmark wins, and None is
                    // returned only when every part was dropped.
                    if (benchmarkedType != SyncTaskType.None)
                    {
                        return benchmarkedType;
                    }
                }
                return SyncTaskType.None;
            }
            return type;
        }

        public int ToMilliSencond(int hour, int minute, int second)
        {
            // Example: 1 h 2 min 3 s gives 3600000 + 120000 + 3000 = 3723000 ms.
            return (((((hour * 60) * 60) * 1000) + ((minute * 60) * 1000)) + (second * 1000));
        }

        public DateTime ToDateTime(int millisencond)
        {
            int remainder = 0;
            int hour = millisencond / 3600000;
            remainder = millisencond % 3600000;
            int minute = remainder / 60000;
            remainder = remainder % 60000;
            int second = remainder / 1000;
            // Example: 3723500 ms gives 1 h, then 2 min from 123500, then 3 s from 3500, and the
            // remaining 500 ms are dropped. The date part is a fixed day, and values of 86400000
            // ms or more give hour 24, which makes the DateTime constructor throw.
            return new DateTime(2000, 1, 1, hour, minute, second, 0);
        }

        public int ToMilliSencond(DateTime dt)
        {
            // Only the time of day is used, so the date and the milliseconds of dt are ignored.
            int minute = dt.Minute;
            int second = dt.Second;
            int hour = dt.Hour;
            return this.ToMilliSencond(hour, minute, second);
        }
    }
}
