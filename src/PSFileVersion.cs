using System;
using System.Globalization;
using System.Net;
using System.Xml;
using System.IO;


namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// folder file version
    /// </summary>
    public class PSFileVersion : IPSFileVersion
    {
        #region field

        private string _label ;
        private int _id;
        private string _comment;
        private string _created;
        private string _createdBy ;
        private bool _isCurrentVersion;
        private long _length;
        private string _url ;
        private PSFile _file;
        private string _localPath;
        #endregion

        #region Constructor

        public PSFileVersion()
        {

        }

        /// <summary>
        /// Every attribute must be present; a missing one raises NullReferenceException and a
        /// malformed value makes the parse throw.
        /// </summary>
        public PSFileVersion(XmlNode verNode, PSFile file)
        {

            _label = verNode.Attributes["Label"].Value;
            // Stored as text already converted to local time and formatted with the current
            // culture, so it is for display, not for parsing back.
            _created = DateTime.Parse(verNode.Attributes["Created"].Value,CultureInfo.CurrentCulture).ToLocalTime().ToString();
            _createdBy =   verNode.Attributes["CreatedBy"].Value ;
            // Size, ID and the date are parsed with the current culture, so the server's number
            // and date formats must match the client's locale.
            _length =long.Parse(  verNode.Attributes["Size"].Value ,CultureInfo.CurrentCulture) ;
            _comment = verNode.Attributes["Comment"].Value;
            _url = verNode.Attributes["Url"].Value;
            _id = Convert.ToInt32(verNode.Attributes["ID"].Value,CultureInfo.CurrentCulture);
            _isCurrentVersion = bool.Parse(verNode.Attributes["IsCurrentVersion"].Value);
            _file = file;
        }


        #endregion

        #region Public Properties

        /// <summary>
        ///  Gets the label of the file version.
        /// </summary>
        public string Label
        {
            get
            {
                return _label ;
            }
        }
        /// <summary>
        ///  Gets the ID of the file version.
        /// </summary>
        public int ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Get the comment of the file version.
        /// </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }
   
        }

        /// <summary>
        /// Gets the date the file version was created.
        /// </summary>
        public string Created
        {
            get
            {
                return _created;
            }
        }

        /// <summary>
        /// Gets the display name of the person who created the file version. 
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return _createdBy ;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the version is a current file version.
        /// </summary>
        public bool IsCurrentVersion
        {
            get
            {
                return _isCurrentVersion;
            }
        }

        /// <summary>
        /// Gets the size of the file in bytes.
        /// </summary>
        public long Length
        {
            get
            {
                return _length;
            }
        }


        /// <summary>
        /// Gets the size of the file in String format.
        /// </summary>
        public string Size
        {
            get
            {
                // Limits are strict, so exactly 1048576 bytes shows as "1024.00KB" and exactly
                // 1024 bytes as "1024B"; 1572864 bytes shows as "1.50MB".
                if (_length > 1048576)  //MB
                {
                    double size = (double)_length/1024 /1024;
                    return string.Format(CultureInfo.CurrentCulture, "{0:F}MB",size);

                }
                else if (_length > 1024)  //KB
                {
                    double size =(double) _length/ 1024;
                    return string.Format(CultureInfo.CurrentCulture, "{0:F}KB", size);
                }
                else   //B
                { 
                    // A long with the F format keeps two decimals, so 500 bytes shows as
                    // "500.00B".
                    return string.Format(CultureInfo.CurrentCulture, "{0:F}B", _length);
                }
            }
        }

        /// <summary>
        ///  Gets the site-relative URL of the specific version of the file.
        /// </summary>
        public string Url
        {
            get
            {
                return _url;
            }
        }

        /// <summary>
        /// Gets the PSFile to which this version belongs.
        /// </summary>
        public PSFile File
        {
            get
            {
                return _file;
            }
        }

        /// <summary>
        /// Get or Set the localpath after download file.
        /// </summary>
        public string LocalPath
        {
            get
            {
                return _localPath;
            }
            set
            {
                _localPath=value;
            }
        }
        #endregion





        #region Public Method

        #region File Version Operation

        /// <summary>
        /// Deletes the file version.
        /// </summary>
        public void Delete()
        {
            // Delete removes the version on the server, while Recycle below sends it to the
            // recycle bin; both pass the server's result to HandleResult.
            WebServiceHelper webService= new WebServiceHelper(this.File.ProjectUrl);
            string outputxml = webService.PSStorageHelper.DeleteFileSingleVersion(File.RelatedUrl, ID);
            WebServiceHelper.HandleResult(outputxml);
        }

        /// <summary>
        /// Recycles the file version.
        /// </summary>
        public void Recycle()
        {
            WebServiceHelper webService = new WebServiceHelper(this.File.ProjectUrl);
            string outputxml = webService.PSStorageHelper.RecycleFileSingleVersion(File.RelatedUrl, ID);
            WebServiceHelper.HandleResult(outputxml);
        }


        /// <summary>
        /// Open  the binary file.
        /// </summary>
        /// <returns> byte[] </returns>
        public byte[] OpenBinary()
        {
            byte[] fileData = null;
            // Path.Combine joins the project URL and the site-relative version URL; if Url is
            // rooted, Combine returns Url alone.
            Uri uri = new Uri(Path.Combine(this.File.ProjectUrl ,Url));
            using (WebClient wc = new WebClient())
            {
               wc.Credentials = WebServiceHelper.DefaultCredentials;
                fileData = wc.DownloadData(uri);
            }
            return fileData;

        }

        /// <summary>
        ///Download the binary file.
        /// </summary>
        public void DownLoad(string localPath)
        {

            // Nothing happens if Url or the path is null; no exception is raised.
            if (Url!=null && localPath!=null )
            {
                // The data is downloaded before any local file is touched, so a failed download
                // leaves an existing file in place.
                byte[] fileData = OpenBinary();
                //first create dirctory
                FileInfo fi = new FileInfo(localPath);
                if (!fi.Directory.Exists)
                {
                    fi.Directory.Create();
                }
                // The old file is deleted and an empty one created, so an empty download still
                // leaves a zero-length file behind.
                if (fi.Exists)  //if file exist then delete
                {
                    fi.Delete();
                }
                using (FileStream fstream = fi.Create())
                {
                    fstream.Close();
                }

                //save the data
                if (fileData != null && fileData.Length > 0)
                {
                    // OpenOrCreate on the freshly emptied file means no stale bytes remain past
                    // the new data.
                    using (FileStream fs = new FileStream(localPath, FileMode.OpenOrCreate))
                    {
                        fs.Write(fileData, 0, fileData.Length);
                        fs.Close();
                    }
                }
            }
        }

        

        #endregion

        #endregion

        #region common method

        /// <summary>
        /// Two versions are equal when their IDs match, whatever their file or label; GetHashCode
        /// follows the same rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            PSFileVersion other = obj as PSFileVersion;
            if (other == null)
            {
                return false;
            }

            return EqualHelper(this, other);
        }

        private bool EqualHelper(PSFileVersion first, PSFileVersion second)
        {

            if (first.ID != second.ID)
            {
                return false;
            }
            return true;
        }
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
        public override string ToString()
        {
            return this.Label;
        }
        #endregion


    }
}
