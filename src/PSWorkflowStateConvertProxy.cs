/*
 * Interprets a state value from a workflow template: the value picks a conversion type, and only
 * for the Current type is it later looked up in the template to build a PSWorkflowState.
 */
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;

using System.Globalization;

using System.Xml;

namespace DormeMex.ClientLibrary
{
    public class PSWorkflowStateConvertProxy
    {
        private PSWorkflowTemplateContentParse _parse;
        private PSWorkflowStateConvertType _type;

        private PSWorkflowState _state;
        private PSSite _site;
        private string _stateValue;

        internal PSWorkflowStateConvertProxy(string stateValue, PSWorkflowTemplateContentParse parse,PSSite site)
        {
            _parse = parse;
            _site = site;
            _stateValue = stateValue;
            InitialType(stateValue);
        }

        private void InitialType(string typeValue)
        {
            // "-1" maps to FromState, null or empty to NULL, and any other text to Current, with
            // that text kept as the key for the template lookup.
            if (typeValue == "-1")
            {
                _type = PSWorkflowStateConvertType.FromState;
            }
            else if (string.IsNullOrEmpty(typeValue ))
            {
                _type = PSWorkflowStateConvertType.NULL;
            }
            else
            {
                _type = PSWorkflowStateConvertType.Current;
            }
            
           
        }

        public PSWorkflowStateConvertType StateType
        {
            get
            {
                return _type;
            }
        }

        public PSWorkflowState State
        {
            get
            {
                // Each read repeats the template lookup and builds a new state object. For
                // FromState and NULL nothing is assigned, so this returns null and ParseToState
                // takes the state from the instance instead. A key missing from the template
                // throws PSException with StateNotExist.
                if (_type == PSWorkflowStateConvertType.Current)
                {
                    XmlNode node = _parse.GetState(_stateValue );
                    if (node == null)
                    {
                        throw new PSException(PSExceptionType.StateNotExist,string.Format(CultureInfo.CurrentCulture ,StringInformationRes.NotFoundStateDefInWorkflowTemplate,_parse.DisplayName ,_stateValue));
                    }
                    else
                    {
                        _state = new PSWorkflowState(node, _parse,_site);
                    }
                }
                return _state;
            }
        }
    }
}
