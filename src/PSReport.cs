/*
 * Wraps one report definition node and turns it into something a client can open. The constructor
 * reads the object kind, report type and name from the node's attributes and keeps the node itself
 * as the template. Label and SetParam read and edit that same node in place, so parameter values
 * set beforehand are what BuildVisitUrl and GetXMLData later encode or send. BuildVisitUrl picks
 * its output by report type: a report-server viewer address, a site page address carrying the
 * report id and parameters, or a local file path after the report data has been fetched from the
 * web service and saved.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// PSReport 的说明。
    /// </summary>
    public class PSReport: PSNode
    {
        /// <summary>
        /// 是整个报表模板的xml．
        /// </summary>
        private XmlNode _ReportTemplate;

        private PSReportObjectType _objectType;
        private PSReportType _reportType;

        internal PSReport( PSSite site,IPSNode parent, XmlNode node)
        {
            this.Site=site;
            this.Parent = parent;
            // The object kind is parsed ignoring case, while the report type on the next line must
            // match an enum name exactly; a missing attribute or an unknown name throws before the
            // template is stored.
            _objectType = (PSReportObjectType)Enum.Parse(typeof(PSReportObjectType), node.Attributes["object"].Value, true);
            _reportType = (PSReportType)Enum.Parse(typeof(PSReportType), node.Attributes["type"].Value);
            _name = node.Attributes["name"].Value;
            _ReportTemplate = node;
        }
        /// <summary>
        /// 获取整个报表模板的xml．
        /// </summary>
        public XmlNode ReportTemplate 
        {
            get { return _ReportTemplate; }
        }

        /// <summary>
        /// 获取报表的标题，读取当前UI culture对应的标签
        /// </summary>
        public string Label
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.Name;
                // The UI culture name is matched as an exact string in the XPath, so under a UI
                // culture of "zh-CN" a label marked culture="zh-cn" is not found and the report
                // name is returned instead.
                XmlNode node = _ReportTemplate.SelectSingleNode(String.Format(CultureInfo.CurrentCulture,".//label[@culture='{0}']",code));
                if (node == null)
                {
                    return this.Name;
                }
                else
                {
                    return node.InnerText;
                }
            }
        }

        /// <summary>
        /// 获取报表对象类型
        /// </summary>
        public PSReportObjectType ObjectType
        {
            get { return _objectType; }
        }

        /// <summary>
        /// 获取报表类型
        /// </summary>
        public PSReportType ReportType
        {
            get { return _reportType; }
        }

        /// <summary>
        /// 设置参数值
        /// </summary>
        public void SetParam(string name, string value)
        {
            // Only the first param element with that name anywhere in the template is changed, and
            // an unknown name is ignored without error; because the node is edited in place, the
            // new value is what XmlData and BuildVisitUrl use afterwards.
            XmlNode node = _ReportTemplate.SelectSingleNode(String.Format(CultureInfo.CurrentCulture,".//param[@name='{0}']", name));
            if (node != null) node.InnerText = value;
        }

        private string GetXsltPath()
        {
            // Joins the template's path attribute with the aspect for the form's file: the aspect
            // whose culture equals the UI culture, else the first aspect. For example "reports"
            // and an aspect path of "xslt\main.xsl" give "reports/xslt/main.xsl".
            string path = _ReportTemplate.Attributes["path"].Value;
            string formfile = _ReportTemplate.SelectSingleNode(".//form").Attributes["file"].Value;
            XmlNode fileNode = _ReportTemplate.SelectSingleNode(String.Format(CultureInfo.CurrentCulture,".//file[@name='{0}']", formfile));
            string culture = System.Globalization.CultureInfo.CurrentUICulture.Name;
            XmlNode aspectNode = fileNode.SelectSingleNode(String.Format(CultureInfo.CurrentCulture,"./aspect[@culture='{0}']", culture));
            if (aspectNode == null)
            {
                aspectNode = fileNode.SelectNodes("./aspect")[0];
            }
            path += "/" + aspectNode.Attributes["path"].Value.Replace("\\", "/");
            return path;
        }

        /// <summary>
        /// 获得生成报表显示的URL地址
        /// </summary>
        /// <returns></returns>
        public string BuildVisitUrl()
        {
            string visitUrl = string.Empty;
            switch (ReportType)
            {
                case PSReportType.Directory:
                    // Exactly one slash ends up between the configured base and the viewer page,
                    // whether or not the base already ends in one; the query string then starts
                    // with "?&" followed by the render command.
                    string reportServerUrl = PSSystemConfig.GetConfigItemValue("ReportServerUrl").ToString();
                    if (reportServerUrl.EndsWith("/", StringComparison.OrdinalIgnoreCase))
                    {
                        reportServerUrl += "Pages/ReportViewer.aspx";
                    }
                    else 
                    {
                        reportServerUrl += "/Pages/ReportViewer.aspx";
                    }
                    visitUrl = reportServerUrl + "?";
                    visitUrl += "&rs:Command=Render&rc:Parameters=true";
                    break;
                case PSReportType.Xslt: //生成链接，生成报表用的数据xml文件，返回链接
                    if (Site.Url.EndsWith("/",StringComparison.OrdinalIgnoreCase))
                    {
                        visitUrl = Site.Url + "_vti_bin/PSXsltReportView.aspx?";    
                    }
                    else
                    {
                        visitUrl = Site.Url + "/_vti_bin/PSXsltReportView.aspx?";
                    }
                    // ReportId and Lang are followed by one name=value pair per param element, in
                    // template order.
                    visitUrl += string.Format(CultureInfo.CurrentCulture,"ReportId={0}&Lang={1}", 
                        _ReportTemplate.Attributes["id"].Value, 
                        CultureInfo.CurrentUICulture.Name);

                    foreach (XmlNode node in _ReportTemplate.SelectNodes(".//param"))
                    {
                        // Parameter values are URL-encoded, so "R&D A" is sent as "R%26D%20A".
                        visitUrl += string.Format(CultureInfo.CurrentCulture,"&{0}={1}", node.Attributes["name"].Value, Uri.EscapeDataString(node.InnerText));
                    }                    
                    break;
                case PSReportType.Local:
                    // The data is fetched from the service and saved under the same fixed file
                    // name in the user's cache folder, so each call overwrites the previous file;
                    // the returned value is that file path, not a web address.
                    visitUrl = Path.Combine(UserSetting.CurrentUserSetting.CacheFolderPath, "reportdata.xml");
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(GetXMLData());
                    doc.Save(visitUrl);
                    break;
                // Any other report type leaves visitUrl empty, so the caller gets an empty string.
                default:
                    break;
            }
            return visitUrl;
        }

        /// <summary>
        /// 输出xml报表模板
        /// </summary>
        public string XmlData
        {
            get { return GetXMLData(); }
        }

        private string GetXMLData()
        {
            string strRlt=string.Empty;
            switch (this.ReportType)
            {
                case PSReportType.Directory://无数据输出
                    break;
                case PSReportType.Xslt:
                case PSReportType.Local:
                    // Sends the whole template, including values set through SetParam, to the web
                    // service and passes the answer through HandleResult before returning it;
                    // Directory reports make no call and yield an empty string. Each read of
                    // XmlData repeats this call.
                    strRlt=WebServiceHelper.DefaultHelper.PSExtentionHelper.GetReportData(this._ReportTemplate.OuterXml);
                    WebServiceHelper.HandleResult(strRlt);
                    break;
                default:
                    break;
            }
            return strRlt;
        }

        #region PSNode override method

        /// <summary>
        /// 说明该node的类型性质
        /// </summary>
        public override PSNodeType NodeType
        {
            get
            {
                return PSNodeType.Report;
            }
        }
        /// <summary>
        /// 刷新报表信息，主要从系统内部开始
        /// </summary>
        public override void Refresh()
        {
        }
        /// <summary>
        /// 执行报表信息,等待分配UI工作
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="args"></param>
        public override void ExecuteCommand(string cmd, object[] args)
        {
        }

        #endregion
    }
}
