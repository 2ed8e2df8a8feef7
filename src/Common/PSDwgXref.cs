/*
 * Holds one node of a drawing's external-reference tree, linking a parent reference to the
 * drawings it references.
 */
using System.Collections.Generic;

namespace DormeMex.Common
{
    /// <summary>
    /// DWG 图纸的外部参照树：主图与其参照的图纸，由读取图纸的宿主程序填写。
    /// </summary>
    public class PSDwgXref
    {
        /// <summary>
        /// Children returns this same list, so callers add child references to it directly.
        /// </summary>
        private List<PSDwgXref> _children = new List<PSDwgXref>();

        /// <summary>父参照，主图为 null</summary>
        public PSDwgXref oParentNode;
        /// <summary>本地图纸的实际路径</summary>
        public string RealFile;
        /// <summary>图纸中记录的参照路径，如 ..\a\x.dwg</summary>
        public string RefPath;
        public RefPathType RefPathType;
        /// <summary>参照关系的 xml 内容（RefXMLFile 附件）</summary>
        public byte[] RefData;

        public List<PSDwgXref> Children
        {
            get { return _children; }
        }
    }
}
