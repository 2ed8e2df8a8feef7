/*
 * Provides the search node of a site tree and the query it owns. PSSearch creates a PSQuery scoped
 * to the site's root project and linked back to it. PSQuery.Execute writes itself as a PSQuery XML
 * element, sends it to the server's Search method, and parses the reply into a PSSearchResult.
 * When the query is linked to a PSSearch, Execute also stores that result in the node's Result.
 * The node has nothing to refresh and ignores every command.
 */
using System;
using System.Globalization;

using System.Collections.Generic;
using System.Xml;
using DormeMex.ClientLibrary.Resources;
using System.Text;
using System.IO;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 项目搜索节点
    /// </summary>
    public class PSSearch: PSNode
    {
        /// <summary>
        /// Null until Execute succeeds on the linked query, which assigns it through internal
        /// access.
        /// </summary>
        internal PSSearchResult _result;
        private PSQuery _query;
        private PSQuery _searchQuery;
        /// <summary>
        /// Starts as an empty list and is not reassigned in this class. SearchQuery is likewise
        /// kept apart from Query.
        /// </summary>
        private PSSearchResult _searchResult = new PSSearchResult();
        
        /// <summary>
        /// 本节点所属站点对象
        /// </summary>
        /// <param name="site"></param>
        public PSSearch(PSSite site)
        {
            // Site is assigned first because the query scope and Parent are both read from
            // Site.RootProject.
            Site = site;
            _query = new PSQuery();
            _query._search = this;
            _name = StringInformationRes.Search;
            _id = "Search";
            _query.Scope = Site.RootProject;
            Parent = Site.RootProject;
        }

        public PSSearchResult Result
        {
            get { return _result; }
        }

        public PSQuery Query
        {
            get
            {
               
                return _query;
            }
        }

        /// <summary>
        /// 表示在当前文件结构中进行查找的搜索结果
        /// </summary>
        public PSSearchResult SearchResult
        {
            get { return _searchResult; }
        }

        /// <summary>
        /// 表示保存在当前文件结构中进行查找时的查询
        /// </summary>
        public PSQuery SearchQuery
        {
            get { return _searchQuery; }
            set { _searchQuery = value; }
        }

        public override PSNodeType NodeType
        {
            get { return PSNodeType.Search; }
        }

        public override void Refresh()
        {
        }
        public override void ExecuteCommand(string cmd, object[] args)
        {
        }
    }


    /// <summary>
    /// 搜索的查询对象
    /// </summary>
    public class PSQuery
    {
        string _keyword;
        DateTime _starttime;
        DateTime _endtime;
        PSProject _scope;
        /// <summary>
        /// Types and FileExt default to empty and are always written. Owner defaults to null, and
        /// its attribute is left out while it is unset.
        /// </summary>
        string _types = string.Empty;
        string _fileext = string.Empty;
        string _owner;
        bool _TrimDuplicates;
        List<PSPropertySearchItem> _ExPropertys;
        /// <summary>
        /// Null for queries not created by a PSSearch, and Execute then returns the result without
        /// storing it.
        /// </summary>
        internal PSSearch _search;

       
        /// <summary>
        /// 过滤重复项。
        /// </summary>
        public bool TrimDuplicates
        {
            get { return _TrimDuplicates; }
            set { _TrimDuplicates = value; }
        }

        public string KeyWord
        {
            get { return _keyword; }
            set { _keyword = value; }
        }

        public DateTime StartTime
        {
            get { return _starttime; }
            set { _starttime = value; }
        }

        public DateTime EndTime
        {
            get { return _endtime; }
            set { _endtime = value; }
        }

        public PSProject Scope
        {
            get { return _scope; }
            set { _scope = value; }
        }

        public string Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string Types
        {
            get { return _types; }
            set { _types = value; }
        }

        public string FileExt
        {
            get { return _fileext; }
            set { _fileext = value; }
        }

        public List<PSPropertySearchItem> ExPropertys
        {
            get { return _ExPropertys; }
        }

        /// <summary>
        /// 通过查询和进度事件信息在服务器端执行异步搜索。
        /// </summary>
        /// <returns>还有执行错误的异步搜索返回的一系列具有详细搜索结果的对象： PSSearchResult .</returns>
        public PSSearchResult Execute(out string errorMsg)
        {
            // Scope must be set before Execute. A null scope throws here, outside the try, so the
            // exception reaches the caller instead of errorMsg.
            WebServiceHelper helper = new WebServiceHelper(_scope.ProjectUrl);
            errorMsg = string.Empty;
            try
            {
                // Any exception from the call, HandleResult or parsing is caught, and Execute
                // returns null with the message in errorMsg. On success errorMsg stays empty.
                string strResult = helper.PSStorageHelper.Search(Xml);

                WebServiceHelper.HandleResult(strResult);
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(strResult);
                PSSearchResult result = PSSearchResult.InitPSSearchResult(doc.SelectSingleNode("//*"));
                if (_search != null) _search._result = result;
                return result;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
               return null;
            }
        }

        public string Xml
        {
            get
            {
               
                StringBuilder sb = new StringBuilder();
                XmlTextWriter xmlwriter = new XmlTextWriter(new StringWriter(sb, CultureInfo.CurrentCulture));

                xmlwriter.WriteStartElement("PSQuery");
                xmlwriter.WriteAttributeString("KeyWord", _keyword);

                if (ExPropertys.Count > 0)
                {
                    string propertyStr = string.Empty;
                    for (int i = 0; i < ExPropertys.Count; i++)
                    {
                        // Items are joined with newlines, each as "[name]:value". Two items give
                        // "[Status]:Done\n[Owner]:x".
                        propertyStr += string.IsNullOrEmpty(propertyStr) ? ExPropertys[i].ToString() : "\n" + ExPropertys[i].ToString();
                    }
                    if (!string.IsNullOrEmpty(propertyStr))
                        xmlwriter.WriteAttributeString("ExProperty", propertyStr);
                }
                // Times use the current culture's default format. An unset time is
                // DateTime.MinValue.
                xmlwriter.WriteAttributeString("StartTime", _starttime.ToString());
                xmlwriter.WriteAttributeString("EndTime", _endtime.ToString());
                xmlwriter.WriteAttributeString("Scope", _scope.Id);
                if (_owner != null)
                {
                    xmlwriter.WriteAttributeString("Owner", _owner);
                }
                xmlwriter.WriteAttributeString("Types", _types);
                xmlwriter.WriteAttributeString("FileExt", _fileext);
                xmlwriter.WriteAttributeString("TrimDuplicates", _TrimDuplicates.ToString());
                xmlwriter.WriteEndElement();

                return sb.ToString();
            }
        }

        public PSQuery()
        {
            // Duplicate trimming is on by default, and the extended-property list starts empty, so
            // Xml can read its Count.
            _TrimDuplicates = true;
            _ExPropertys = new List<PSPropertySearchItem>();
        }
    }

}
