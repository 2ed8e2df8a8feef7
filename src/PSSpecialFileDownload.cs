using System;
using System.Globalization;
using System.Net;
using System.Text;
using DormeMex.ClientLibrary;
using DormeMex.ClientLibrary.Resources;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    internal class PSSpecialFileDownload : IPSGetFileContent
    {
        PSFile _file;

        public PSSpecialFileDownload(PSFile file)
        {
            this._file = file;
        }

        #region IPSGetFileContent 成员
        WebClient wc;

        public byte[] OpenBinary()
        {
            // Posts to the server's author.dll document endpoint under the project URL and asks
            // for one document by its related URL.
            String url = String.Format(CultureInfo.CurrentCulture, "{0}/_vti_bin/_vti_aut/author.dll", _file.ProjectUrl);
            String method = "get document:6.0.2.5523";
            // The document name is URL-encoded, as a form value.
            String postData = String.Format(CultureInfo.CurrentCulture, "method={0}&service_name=/&document_name={1}", method, Uri.EscapeDataString(_file.RelatedUrl));
            byte[] data = Encoding.UTF8.GetBytes(postData);

            wc = new WebClient();
            wc.Credentials = WebServiceHelper.DefaultCredentials;
            wc.Headers.Add("Content-Type", "application/x-vermeer-urlencoded");
            wc.Headers.Add("X-Vermeer-Content-Type", "application/x-www-form-urlencoded");

            byte[] content = wc.UploadData(url, data);

            //html头
            String fileStr = Encoding.GetEncoding("iso-8859-1").GetString(content);
            // The response is an HTML header followed by the file bytes. The body starts 8
            // characters after "</html>" begins, one past its 7 characters. The text is decoded
            // one character per byte, so the index is the byte offset.
            Int64 dataStart = fileStr.IndexOf("</html>", StringComparison.OrdinalIgnoreCase) + 8;
            if (dataStart < 8)
            {
                throw new WebException(StringInformationRes.WebAccessFail);
            }

            //从</html>开始，截取html之后的文件流
            Int64 newDataLength = content.Length - dataStart;
            byte[] newData = new byte[newDataLength];
            Array.Copy(content, dataStart, newData, 0, newDataLength);
            return newData;
        }

        public void Cancel()
        {
            if (wc != null)
            {
                wc.CancelAsync();
                wc = null;
            }
        }

        #endregion
    }
}
