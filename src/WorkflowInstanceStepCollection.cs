using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// Using to compare the step number
    /// </summary>
    class StepComparer : System.Collections.Generic.IComparer<PSWorkflowInstanceStep>
    {
        /// <summary>
        /// Orders steps by ascending StepNumber. A negative result puts step1 first, so step
        /// numbers 3 and 5 give -2 and step 3 comes first.
        /// </summary>
        public int Compare(PSWorkflowInstanceStep step1, PSWorkflowInstanceStep step2)
        {
            return step1.StepNumber - step2.StepNumber;
        }
    }

    /// <summary>
    /// The Collection of the WorkflowInstanceStep基础方法
    /// Workflow Instance Step Collection
    /// </summary>
    public class PSWorkflowInstanceStepCollection : IEnumerator, IDisposable, IEnumerable<PSWorkflowInstanceStep>
    {

        private PSWorkflowInstance _parent;
        private WebServiceHelper _helper;
        private System.Collections.Generic.List<PSWorkflowInstanceStep> _items = new System.Collections.Generic.List<PSWorkflowInstanceStep>();
        private int _position = -1;
        private StepComparer _comparer;
        private bool _disposed;

        /// <summary>
        /// The construction of the Workflow Instance Step Collection
        /// </summary>
        /// <param name="xml">the outerxml of the Collection</param>
        /// <param name="parent">the parent object</param>
        internal PSWorkflowInstanceStepCollection(string xml, PSWorkflowInstance parent)
        {
            _parent = parent;
            _comparer = new StepComparer();
            _helper = new WebServiceHelper(parent.Site.Url);
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the server XML never fetches external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // The "//" search finds instancesteplist at any depth in the document, not only at the
            // root.
            XmlNodeList nlstStep = doc.SelectNodes("//instancesteplist/instancestep");
            PSWorkflowInstanceStep prStep = null;
            PSWorkflowInstanceStep step;
            // PreviousStep links follow document order, not step-number order.
            foreach (XmlNode node in nlstStep)
            {
                step = new PSWorkflowInstanceStep(node, parent);
                // The first step in the document gets a null PreviousStep.
                step.PreviousStep = prStep;
                prStep = step;
                _items.Add(step);
            }
            // The sort runs after the links are set, so it reorders _items without touching
            // PreviousStep. List.Sort is not stable, so steps with equal step numbers may end up
            // in either order.
            _items.Sort(_comparer);
        }

        /// <summary>
        /// how many WorkflowInstanceSteps are there in the Collection
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Create the WorkflowInstanceStep through our specified step object
        /// </summary>
        /// <param name="step"></param>
        internal PSWorkflowInstanceStep Add(PSWorkflowInstanceStep step)
        {

            // Wraps the instance XML and the step XML in one <instance> element and submits it to
            // the server. The list only changes after the server call has returned.
            StringBuilder sb = new StringBuilder();
            string instancexml = _parent.GetXml();
            string stepxml = step.Xml;
            string result = string.Empty;
            string userid = _parent.Site.CurrentUser.Id.ToString(CultureInfo.CurrentCulture);
            sb.Append("<instance>");
            sb.Append(instancexml);
            sb.Append(stepxml);
            sb.Append("</instance>");
            result = sb.ToString();
            string retval = _helper.PSExtentionHelper.RunWorkflowInstance(result, userid);
            // The reply is checked before it is parsed, so an error reply never reaches the step
            // constructor.
            WebServiceHelper.HandleResult(retval);

            //for some reason this is the best way to get the proper "to", "cc" and file version.
            step = new PSWorkflowInstanceStep(retval, _parent);
            // Duplicates are detected by Id only. A step whose Id is already in the list is not
            // added again, but it is still returned.
            if (!Contains(step))
            {
                _items.Add(step);
            }

            // Re-sorting after the append keeps _items ordered by step number. PreviousStep is not
            // set on the new step.
            _items.Sort(_comparer);

            // The task only moves from NotStarted to InProgress; other states are left unchanged.
            // Refresh runs whenever a task is linked, whatever its state.
            if (_parent.Task != null)
            {
                //mark the task as in progress if it is not already
                if (_parent.Task.State == Common.PSTaskState.NotStarted)
                {
                    _parent.Task.State = Common.PSTaskState.InProgress;
                }
                _parent.Task.Refresh();
            }
            return step;
        }

        /// <summary>
        /// 判断是否包含该WorkflowInstanceStep
        /// Whether the Collection contains the step
        /// </summary>
        /// <param name="step">要判断的WorkflowInstanceStep</param>
        /// <returns>如果包含则返回<c>true</c>,否则返回<c>false</c></returns>
        public bool Contains(PSWorkflowInstanceStep step)
        {
            // Linear scan using string equality on Id, so a lookup costs O(n).
            bool contain = false;
            foreach (PSWorkflowInstanceStep stepInCollection in _items)
            {
                if (stepInCollection.Id == step.Id)
                {
                    contain = true;
                    break;
                }
            }
            return contain;
        }

        /// <summary>
        /// 当前的WorkflowInstanceStep
        /// the current WorkflowInstanceStep in the collection 
        /// </summary>
        public object Current
        {
            // The collection is its own enumerator; each copy from GetEnumerator reads its own _position.
            get { return _items[_position]; }
        }

        /// <summary>
        /// 枚举指向下一个WorkflowInstanceStep
        /// move the position of the collection, to the next workflowinstancestep
        /// </summary>
        public bool MoveNext()
        {
            // _position never goes past Count - 1. Calls after the end keep returning false
            // without moving.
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
        /// 重置位置
        /// reset the collection to the first WorkflowInstanceStep
        /// </summary>
        public void Reset()
        {
            _position = -1;
        }

        /// <summary>
        /// 返回枚举对象
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Every call returns a shallow copy with its own position, so nested or overlapping
            // loops over one collection do not move each other's position.
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }

        /// <summary>
        /// send the dispose command to the helper
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // _disposed makes a second call a no-op, so the helper is disposed at most once.
            if (!this._disposed)
            {
                if (disposing)
                {

                    if (_helper != null)
                        _helper.Dispose();

                }
            }
            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        IEnumerator<PSWorkflowInstanceStep> IEnumerable<PSWorkflowInstanceStep>.GetEnumerator()
        {
            // The typed wrapper delegates to a new non-generic enumerator, so it has its own
            // position.
            return new PSWorkflowInstanceStepEnumerator(GetEnumerator());
        }

        private class PSWorkflowInstanceStepEnumerator : IEnumerator<PSWorkflowInstanceStep>
        {
            public PSWorkflowInstanceStepEnumerator(IEnumerator enumerator)
            {
                this._enumerator = enumerator;
            }

            public PSWorkflowInstanceStep Current
            {
                get
                {
                    return (PSWorkflowInstanceStep)_enumerator.Current;
                }
            }

            /// <summary>
            /// Disposing the wrapper leaves the collection and its web service helper untouched.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            object System.Collections.IEnumerator.Current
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
            IEnumerator _enumerator;
        }
    }
}
