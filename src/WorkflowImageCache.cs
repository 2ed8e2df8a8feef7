using System.Collections.Generic;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 工作流图缓存: image bytes keyed by the image's server path, shared by the whole process. Asynchronous
    /// downloads may store from another thread, hence the lock.
    /// </summary>
    public class WorkflowImageCache
    {
        private Dictionary<string, byte[]> _images = new Dictionary<string, byte[]>();

        /// <summary>
        /// The cached bytes, or null when the image is not cached.
        /// </summary>
        public byte[] this[string name]
        {
            get
            {
                lock (this._images)
                {
                    byte[] bytes = null;
                    this._images.TryGetValue(name, out bytes);
                    return bytes;
                }
            }
        }

        /// <summary>
        /// 缓存图: stores or replaces the bytes of an image.
        /// </summary>
        public void Cache(string name, byte[] bytes)
        {
            lock (this._images)
            {
                this._images[name] = bytes;
            }
        }
    }
}
