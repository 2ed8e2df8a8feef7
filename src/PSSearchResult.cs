/*
 * Holds search data. PSSearchResult is a list built with one PSSingleSearchResult per child of the
 * reply's root, and each item reads the attributes Type, AUTHOR, TITLE, PATH and WRITE.
 * PSPropertySearchItem is a name and value criterion that PSQuery formats into its query XML.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace DormeMex.ClientLibrary
{

    /// <summary>
    /// 表示搜索结果的项。
    /// </summary>
    public class PSSingleSearchResult
    {
        string _fileType;//搜索结果类型
        string _title;
        string _url;
        string _author;
        DateTime _write;
        /// <summary>
        /// 获取搜索结果项类型。
        /// </summary>
        public string FileType
        {
            get { return _fileType; }
        }

        /// <summary>
        /// 获取搜索结果的标题。如果结果项是文件则为文件名以不包括扩展名的文件名。
        /// </summary>
        public string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// 获取搜索结果的路径。
        /// </summary>
        public string Path
        {
            get { return _url; }
        }

        /// <summary>
        /// 获取搜索结果类型的最后一次修改的时间。
        /// </summary>
        public DateTime Write
        {
            get { return _write; }
        }

        /// <summary>
        /// 获取搜索结果的作者。
        /// </summary>
        public string Author
        {
            get { return _author; }
        }

        public PSSingleSearchResult()
        { }

        internal PSSingleSearchResult(XmlNode xml)
        {
            try
            {
                // Parse errors are swallowed. The item keeps every field assigned before the
                // failing attribute, and the rest keep default values. For example, a missing PATH
                // leaves FileType, Author and Title set, Path null and Write at DateTime.MinValue.
                initPSSingleSearchResult(xml);
            }
            catch
            { }
        }

        private void initPSSingleSearchResult(XmlNode xml)
        {
            _fileType = xml.Attributes["Type"].Value;
            // AUTHOR and TITLE are optional and fall back to empty strings. Type, PATH and WRITE
            // are required.
            _author = xml.Attributes["AUTHOR"] == null ? string.Empty : xml.Attributes["AUTHOR"].Value;
            _title = xml.Attributes["TITLE"] == null ? string.Empty : xml.Attributes["TITLE"].Value;
            _url = xml.Attributes["PATH"].Value;
            // WRITE is parsed with the current culture's date rules.
            _write = DateTime.Parse(xml.Attributes["WRITE"].Value, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// 扩展属性搜索项
    /// </summary>
    public class PSPropertySearchItem
    {
        private string _PropertyName;
        private string _SearchPropertyValue;

        /// <summary>
        /// 要搜索的扩展属性的名称
        /// </summary>
        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }

        /// <summary>
        /// 属性值
        /// </summary>
        public string SearchPropertyValue
        {
            get { return _SearchPropertyValue; }
            set { _SearchPropertyValue = value; }
        }

        public PSPropertySearchItem(string name, string value)
        {
            _PropertyName = name;
            _SearchPropertyValue = value;
        }

        public override string ToString()
        {
            // For example, name "Status" and value "Done" give "[Status]:Done".
            return string.Format(CultureInfo.CurrentCulture,"[{0}]:{1}", PropertyName,SearchPropertyValue);
        }
    }

    /// <summary>
    /// 搜索结果集
    /// </summary>
    ///
    [ComVisible(false)]
    public class PSSearchResult : List<PSSingleSearchResult>
    {
        public static PSSearchResult InitPSSearchResult(XmlNode xml)
        {
            PSSearchResult result = new PSSearchResult();

            // Every child node, not only elements, is turned into an item. A child without the
            // needed attributes still yields an item with default fields.
            foreach (XmlNode node in xml.ChildNodes)
            {
                result.Add(new PSSingleSearchResult(node));
            }
            return result;
        }
    }

}
