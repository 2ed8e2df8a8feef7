/*
 * Keeps an in-memory clipboard state: a list of nodes plus the pending operation type, which Clear
 * resets together to an empty list and None.
 */
using System.Collections.Generic;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 模拟windows剪切板操作
    /// </summary>
    public class SimulateClipboard
    {
        /// <summary>
        /// Created once and never replaced, so Source always returns this same list and callers may
        /// edit it in place.
        /// </summary>
        private List<IPSNode> _source ;
        private ClipBoardOpType _opType;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SimulateClipboard()
        {
            _source = new List<IPSNode>();
            _opType = ClipBoardOpType.None;
        }

        /// <summary>
        /// 获取源数据
        /// </summary>
        public List<IPSNode> Source
        {
            get { return _source; }
        }

        /// <summary>
        /// 获取定义的操作
        /// </summary>
        public ClipBoardOpType OPType
        {
            get { return _opType; }
            set { _opType = value; }
        }

        /// <summary>
        /// 清空当前状态
        /// </summary>
        public void Clear()
        {
            _source.Clear();
            _opType = ClipBoardOpType.None;
        }
    }
}
