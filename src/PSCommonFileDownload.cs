/*
 * Downloads a whole file from a URL as bytes through a WebClient that carries the shared default
 * credentials, and keeps that client in a field so Cancel can reach it.
 */
using System;
using System.Net;
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary
{
    internal class PSCommonFileDownload : IPSGetFileContent
    {
        string _url;
        WebClient _client;

        public PSCommonFileDownload(string url)
        {
            this._url = url;
        }

        /// <summary>
        /// Each call builds a new client, stores it in _client for Cancel, and disposes it when the
        /// download returns or throws.
        /// </summary>
        public byte[] OpenBinary()
        {
            byte[] buffer = null;
            Uri uri = new Uri(this._url);
            using (this._client = new WebClient())
            {
                _client.Credentials = WebServiceHelper.DefaultCredentials;
                buffer = _client.DownloadData(uri);
            }
            return buffer;
        }

        #region IPSGetFileContent 成员

        /// <summary>
        /// Cancel aborts the request of a running download, so OpenBinary throws a WebException.
        /// </summary>
        public void Cancel()
        {
            if (_client != null)
            {
                _client.CancelAsync();
                // Clearing the field makes a second Cancel call a no-op.
                _client = null;
            }
        }

        #endregion
    }
}
