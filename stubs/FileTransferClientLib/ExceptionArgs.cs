// Stand-in for the outside FileTransferClientLib upload library; only the members
// DormeMex.ClientLibrary uses.
using System;

namespace FileTransferClientLib
{
    /// <summary>
    /// Handler of FileUpload.ExceptionRaised.
    /// </summary>
    public delegate void ExceptionRaisedEventHandler(ExceptionArgs args);

    /// <summary>
    /// A failed upload.
    /// </summary>
    public class ExceptionArgs : EventArgs
    {
        private Exception _exception;

        public ExceptionArgs(Exception exception)
        {
            this._exception = exception;
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
