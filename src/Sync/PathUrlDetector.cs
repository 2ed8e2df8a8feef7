namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// Detector of Path or Url.
    /// </summary>
    public class PathUrlDetector
    {
        /// <summary>
        /// Has ServerFolder
        /// </summary>
        /// <param name="folderUrl"> server folder url</param>
        /// <returns>bool</returns>
        public bool HasServerFolder(string folderUrl)
        {
            PSSyncNetProxy net = new PSSyncNetProxy();
            // A null result is the only "missing" signal here; exceptions from the proxy are
            // passed on.
            PSFolder folder = net.GetFolder(folderUrl);
            if (folder == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Has LocalFolder
        /// </summary>
        /// <param name="folderPath">false if doesn't exit </param>
        /// <returns>bool</returns>
        public bool HasLocalFolder(string folderPath)
        {
            PSSyncLocalProxy local = new PSSyncLocalProxy();
            // Existence is judged only by whether the proxy returns null.
            if (local.GetFolder(folderPath) == null)
            {
                return false;
            }

            return true;
        }
    }
}
