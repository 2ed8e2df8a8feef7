/*
 * Collects the leaf tree nodes under a folder node whose Tag is exactly a SyncTask. It walks the
 * tree depth first and appends matches to a list that persists across calls.
 */
namespace DormeMex.ClientLibrary.Sync
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// FolderNodeDetector
    /// </summary>
    public class FolderNodeDetector
    {
        /// <summary>
        /// node lists
        /// </summary>
        private List<TreeNode> _nodeList = new List<TreeNode>();

        /// <summary>
        /// Gets NodeList
        /// </summary>
        public List<TreeNode> NodeList
        {
            get { return _nodeList; }
        }

        /// <summary>
        /// Get TaskList
        /// </summary>
        /// <param name="folderNode">folderNode</param>
        public void GetTaskList(TreeNode folderNode)
        {
            // A node with children is only recursed into and never added itself. Matches keep tree
            // order and build up in _nodeList, which is never cleared, so calling again on the
            // same node adds its leaves again.
            foreach (TreeNode child in folderNode.Nodes)
            {
                if (child.Nodes.Count > 0)
                {
                    this.GetTaskList(child);
                }
                else
                {
                    // taskList.
                    if (child.Tag != null && child.Tag.GetType() == typeof(SyncTask))
                    {
                        // Comparing with GetType() accepts SyncTask itself but not types derived
                        // from it.
                        _nodeList.Add(child);
                    }
                }
            }
        }
    }
}
