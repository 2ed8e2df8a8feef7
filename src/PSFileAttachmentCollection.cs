/*
 * Wraps the attachments of one PSFile for a single attachment type. The constructor loads the
 * file's current attachment list and opens a WebServiceHelper on the file's project URL. Count,
 * both indexers and enumeration read that loaded list. The Add overloads upload new content
 * through the helper's storage service, keyed by the attachment type and the file's related URL,
 * and pass the returned string to WebServiceHelper.HandleResult. The collection owns the helper
 * and releases it in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DormeMex.Common;
using System.IO;
using DormeMex.ClientLibrary.Resources;
using System.Data.OleDb;

namespace DormeMex.ClientLibrary
{
    public class PSFileAttachmentCollection : IDisposable, IEnumerable<PSFileAttachment>
    {
        private PSFile _file;
        /// <summary>
        /// Holds the list the file returned for the type given to the constructor.
        /// </summary>
        private List<PSFileAttachment> _items;
        private PSFileAttachementType _attachType;
        /// <summary>
        /// Owned here and disposed with the collection.
        /// </summary>
        private WebServiceHelper _helper;
        private bool _disposed=false;

        public PSFileAttachementType AttachType
        {
            get { return _attachType; }
            // Later Add calls send the new type, but the loaded list still holds attachments of
            // the constructor's type.
            set { _attachType = value; }
        }

        public int Count
        {
            get { return _items.Count; }
        }



        public PSFileAttachmentCollection(PSFile file,PSFileAttachementType attachmentType)
        {
            if (file == null)
            {
                throw new ArgumentNullException(StringInformationRes.ParameterFileCanNotBeEmpty);
            }
            _file = file;
            _attachType = attachmentType;

            // Built from the project URL of the file passed in, before the attachment list is
            // loaded.
            _helper = new WebServiceHelper(_file.ProjectUrl);
            _items=_file.GetAttachments(attachmentType);
             
        }


        /// <summary>
        /// 上传指定的本地文件作为当前文件的附件
        /// </summary>
        public void Add(string localPath,string description)
        {
            FileInfo file = new FileInfo(localPath);
            // Checked before reading, so a missing path fails with FileNotFoundException before
            // any upload is attempted.
            if (!file.Exists)
            {
                throw new FileNotFoundException(StringInformationRes.FileNotExist);
            }

            // Only the name part is sent, so "C:\docs\plan.doc" uploads as "plan.doc".
            string fileName = Path.GetFileName(localPath);

            string updateResult=_helper.PSStorageHelper.AddAtachmentToFile(_attachType.ToString(), _file.RelatedUrl, fileName, StorageHelper.LoadContent(file.FullName),description);
            WebServiceHelper.HandleResult(updateResult);


        }

        /// <summary>
        /// 添加引用参考附件，引用附件的名称为“RefOf+文件名.xml”
        /// </summary>
        public void Add(byte[] refData)
        {
            // For a file named "plan.mpp" this gives "RefOfplan.xml", because the original
            // extension is dropped before ".xml" is appended.
            string fileName = "RefOf" + Path.GetFileNameWithoutExtension(_file.Name) + ".xml";

            string updateResult=_helper.PSStorageHelper.AddAtachmentToFile(_attachType.ToString(), _file.RelatedUrl, fileName, refData, "");
            WebServiceHelper.HandleResult(updateResult);
             
 
        }


        public PSFileAttachment this[int index]
        {

            get
            {
                // An index outside 0..Count-1 throws from the underlying List.
                return _items[index];

            }
        }

        public PSFileAttachment this[string name]
        {
            get
            {
                // A linear scan with case-sensitive equality, where the first match wins and null
                // is returned when none matches.
                foreach (PSFileAttachment att in _items)
                {
                    if (att.Name == name)
                        return att;
                }
                return null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #region IDisposable 成员

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                // The helper is released only on an explicit Dispose call, and the flag set below
                // makes later calls do nothing.
                if (disposing&&this._helper!=null)
                {
                    this._helper.Dispose();
                }
                
            }
            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion



        #region IEnumerable<PSFileAttachment> 成员

        IEnumerator<PSFileAttachment> IEnumerable<PSFileAttachment>.GetEnumerator()
        {
            // Adapts the non-generic list enumerator to the generic interface and casts each
            // element when Current is read.
            return new PSFileAttachmentEnumerator(GetEnumerator());
        }

        #endregion
        private class PSFileAttachmentEnumerator:IEnumerator<PSFileAttachment>
        {
            IEnumerator _enumerator;

            public PSFileAttachmentEnumerator(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }
            #region IDisposable 成员

            public void Dispose()
            {
                
                GC.SuppressFinalize(this);
            }

            #endregion

            #region IEnumerator<PSFileAttachment> 成员

            public PSFileAttachment Current
            {
                get { return (PSFileAttachment)_enumerator.Current; }
            }

            #endregion

            #region IEnumerator 成员

            object IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            #endregion
        }
    }
}
