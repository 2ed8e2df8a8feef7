/*
 * Gathers every action of every state of a parent instance template into one flat list. Callers
 * step through that list with the non-generic IEnumerator pattern and can also use Count and a
 * name-based Contains. The list is filled once in the internal constructor from
 * parent.GetStates(), and a WebServiceHelper for the parent's site is created alongside it and
 * released by Dispose.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using DormeMex.ClientLibrary;

namespace DormeMex.ClientLibrary {
  #region PSWorkflowInstanceTemplateStateActionCollection

    /// <summary>
    /// 实例模板的状态动作的集合.
    /// </summary>
    public class PSWorkflowInstanceTemplateStateActionCollection :
        IEnumerator, IDisposable
    {
        private PSWorkflowInstanceTemplate _parent;
        WebServiceHelper _helper;
        PSSite _site;
        private bool _disposed;

        private List<PSWorkflowStateAction> _items = 
            new List<PSWorkflowStateAction>();

        /// <summary>
        /// -1 means before the first item; Current is valid only after MoveNext has returned true.
        /// </summary>
        private int _position = -1;

        internal PSWorkflowInstanceTemplateStateActionCollection(
            string xml, PSWorkflowInstanceTemplate parent)
        {
            _parent = parent;
            this._site = parent.Site;
            _helper = new WebServiceHelper(parent.Site.Url);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            // stateactions
            Dictionary<string, PSWorkflowState> states = parent.GetStates();
            // Actions are added grouped state by state, in the order the state and action
            // dictionaries enumerate.
            foreach (PSWorkflowState state in states.Values)
            {
                Dictionary<string, PSWorkflowStateAction> actions =
                    state.Actions;
                foreach (PSWorkflowStateAction action in actions.Values)
                { 
                    _items.Add(action); 
                }
            }
           
        }

        /// <summary>
        /// 实例模板的状态动作的个数.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        public bool Contains(PSWorkflowStateAction step)
        {
            bool isCon = false;
            foreach (PSWorkflowStateAction stateAction in _items)
            {
                // Matches on Name alone, stopping at the first hit; a null step throws
                // NullReferenceException.
                if (stateAction.Name == step.Name && 
                    stateAction.Name == step.Name)
                {
                    isCon = true; 
                    break;
                }
            }

            return isCon;
        }
        #region IEnumerator 成员

        /// <summary>
        /// 得到当前的状态动作对象
        /// </summary>
        public object Current
        {
            // Reading before the first MoveNext or after Reset indexes -1, and the List indexer
            // throws ArgumentOutOfRangeException.
            get { return _items[_position]; }
        }
        /// <summary>
        /// 移动到下一个状态动作对象
        /// </summary>
        public bool MoveNext()
        {
            // With 3 items, successive calls move the position to 0, 1 and 2 and return true, then
            // return false and leave it at 2. An empty list returns false at once.
            if (_position < _items.Count - 1)
            {
                _position++;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 重设值
        /// </summary>
        public void Reset()
        {
            _position = -1;
        }

        #endregion
        #region IDisposable 成员

        /// <summary>
        /// 关闭对象
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                // Only the helper is released; the collected actions belong to the parent's states
                // and are left untouched.
                if (disposing)
                {
                    if (_helper != null)
                    {
                        _helper.Dispose();
                    }
                }
                
            }
            _disposed = true;
        }
        /// <summary>
        /// 关闭资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    #endregion
}
