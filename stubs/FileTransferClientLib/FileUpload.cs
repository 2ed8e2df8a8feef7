// Stand-in for the outside FileTransferClientLib upload library (its source is not available);
// written only for the members DormeMex.ClientLibrary uses.
//
// Wire format (the stand-in FileUpload.ashx handler must speak the same):
//   For each chunk, in order, starting at offset 0:
//     POST <handlerUrl>?path=<ServerFilePath, Uri.EscapeDataString>&offset=<chunk start byte>&total=<file length>&type=<UploadType name>
//     Content-Type: application/octet-stream; body = the chunk bytes (at most ChunkSize, uncompressed).
//     Credentials = FileUpload.Credentials.
//   An empty file is sent as one POST with offset=0, total=0 and an empty body.
//   ServerFilePath is relative to the project of handlerUrl and may use '\' or '/'.
//   The server answers 200 with an empty body until it holds the whole file (offset + chunk
//   length == total); it then answers 200 with the file's <PSFile .../> xml (UTF-8, same shape
//   as PSStorage.GetFile), which becomes UploadCompletedEventArgs.ExtData. The file is stored as
//   PSStorage.UploadFile stores it, whatever the type (the client checks a LetCheckOut upload in itself).
//   A refusal (the rules of PSStorage.UploadFile) is answered 403 with the <Error Message=".." Type=".."/>
//   reply; a chunk out of order 409, a bad request 400.
//   Any non-200 answer, or a final body that is not xml, is a failure (ExceptionRaised; the exception's
//   Message is the Error reply's Message when there is one).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace FileTransferClientLib
{
    /// <summary>
    /// Uploads one file in chunks to an HTTP handler on a background thread.
    /// </summary>
    public class FileUpload
    {
        private Uri _handlerUrl;
        private ManualResetEvent _finished;
        private FileCompressMode _compressMode;
        private int _chunkSize = 512 * 1024;
        private FileInfo _file;
        private ICredentials _credentials;
        private string _serverFilePath;
        private PSFileUploadType _uploadType;

        /// <summary>
        /// Raised on the worker thread once the server holds the whole file.
        /// </summary>
        public event UploadCompletedEventHandler Uploaded;

        /// <summary>
        /// Raised on the worker thread when the upload fails.
        /// </summary>
        public event ExceptionRaisedEventHandler ExceptionRaised;

        /// <param name="handlerUrl">upload handler, e.g. project/_vti_bin/FileUpload.ashx</param>
        /// <param name="finished">set when the upload ends, whether it succeeded or failed</param>
        public FileUpload(Uri handlerUrl, ManualResetEvent finished)
        {
            this._handlerUrl = handlerUrl;
            this._finished = finished;
        }

        /// <summary>
        /// Only None exists; chunks are sent as they are.
        /// </summary>
        public FileCompressMode CompressMode
        {
            get { return _compressMode; }
            set { _compressMode = value; }
        }

        public int ChunkSize
        {
            get { return _chunkSize; }
            set { _chunkSize = value; }
        }

        public FileInfo File
        {
            get { return _file; }
            set { _file = value; }
        }

        public ICredentials Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        public string ServerFilePath
        {
            get { return _serverFilePath; }
            set { _serverFilePath = value; }
        }

        public PSFileUploadType UploadType
        {
            get { return _uploadType; }
            set { _uploadType = value; }
        }

        /// <summary>
        /// The name of the local file, used by callers as the server file name.
        /// </summary>
        public string Name
        {
            get { return _file.Name; }
        }

        /// <summary>
        /// The event given to the constructor: set once the upload has ended and Uploaded or
        /// ExceptionRaised has been handled.
        /// </summary>
        public WaitHandle Finished
        {
            get { return _finished; }
        }

        /// <summary>
        /// Starts the upload and returns at once.
        /// </summary>
        public void Upload()
        {
            ThreadPool.QueueUserWorkItem(this.DoUpload);
        }

        // An exception from an Uploaded handler is reported through ExceptionRaised as well.
        private void DoUpload(object state)
        {
            try
            {
                XmlDocument reply = this.SendChunks();
                UploadCompletedEventHandler uploaded = this.Uploaded;
                if (uploaded != null)
                {
                    uploaded(new UploadCompletedEventArgs(_file.FullName, _uploadType, reply));
                }
            }
            catch (Exception ex)
            {
                ExceptionRaisedEventHandler failed = this.ExceptionRaised;
                if (failed != null)
                {
                    failed(new ExceptionArgs(ex));
                }
            }
            finally
            {
                _finished.Set();
            }
        }

        private XmlDocument SendChunks()
        {
            using (FileStream stream = new FileStream(_file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                long total = stream.Length;
                long offset = 0;
                byte[] buffer = new byte[_chunkSize];
                while (true)
                {
                    int count = stream.Read(buffer, 0, (int)Math.Min(_chunkSize, total - offset));
                    if (count == 0 && offset < total)
                    {
                        throw new IOException("File ended before " + total + " bytes: " + _file.FullName);
                    }
                    string body = this.Post(offset, total, buffer, count);
                    offset += count;
                    if (offset >= total)
                    {
                        // The last answer carries the file's xml.
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(body);
                        return doc;
                    }
                }
            }
        }

        private string Post(long offset, long total, byte[] buffer, int count)
        {
            string url = _handlerUrl.AbsoluteUri
                + "?path=" + Uri.EscapeDataString(_serverFilePath)
                + "&offset=" + offset.ToString(System.Globalization.CultureInfo.InvariantCulture)
                + "&total=" + total.ToString(System.Globalization.CultureInfo.InvariantCulture)
                + "&type=" + _uploadType.ToString();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            request.Credentials = _credentials;
            request.ContentLength = count;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(buffer, 0, count);
            }
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new WebException("Upload failed: " + (int)response.StatusCode + " " + response.StatusDescription);
                    }
                    return Read(response);
                }
            }
            catch (WebException ex)
            {
                // A refusal carries the server's <Error Message=".."/> reply.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }
                string message = "Upload failed: " + (int)response.StatusCode + " " + response.StatusDescription;
                try
                {
                    XmlDocument error = new XmlDocument();
                    error.LoadXml(Read(response));
                    if (error.DocumentElement.HasAttribute("Message"))
                    {
                        message = error.DocumentElement.GetAttribute("Message");
                    }
                }
                catch (XmlException)
                {
                }
                throw new WebException(message, ex, ex.Status, response);
            }
        }

        private static string Read(HttpWebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
