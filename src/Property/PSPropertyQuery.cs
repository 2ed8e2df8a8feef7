/*
 * Models property search conditions that can be written as XML, with each PSPropertyQueryItem
 * pairing a property with logical and comparison operators and a search string.
 */
using System.Globalization;
using System.Security;
using System.Text;

namespace DormeMex.ClientLibrary.Property
{
    public class PSPropertyQuery
    {
        public string ToXml()
        {
            // Always returns an empty string.
            return "";
        }
    }

    public class PSPropertyQueryItem
    {
        private PropertyQueryLogicalOperatorType _LogicalOperator;
        private PropertyQueryOperatorType _Operator;
        private PSPropertyBase _QueryProperty;
        private string _QueryString;

        public PropertyQueryLogicalOperatorType LogicalOperator
        {
            get
            {
                return _LogicalOperator;
            }
            set
            {
                _LogicalOperator = value;
            }
        }

        public PropertyQueryOperatorType Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                _Operator = value;
            }
        }

        public PSPropertyBase QueryProperty
        {
            get
            {
                return _QueryProperty;
            }
            set
            {
                _QueryProperty = value;
            }
        }

        public string QueryString
        {
            get
            {
                return _QueryString;
            }
            set
            {
                _QueryString = value;
            }
        }

        public string ToXml()
        {
            var sb = new StringBuilder();
            // An empty search string yields an empty string. Otherwise the element carries the
            // logical operator, the escaped property name and the property type, formatted in the
            // current culture; the operator and search string are not written, and QueryProperty
            // must be set or the access throws.
            if (!string.IsNullOrEmpty(this.QueryString))
            {
                // The property name is XML-escaped.
                sb.AppendFormat(CultureInfo.CurrentCulture, 
                    "<Query LogicalOperator=\"{0}\" PropertyName=\"{1}\" ProperytType=\"{2}\" />",
                    this.LogicalOperator, SecurityElement.Escape(this.QueryProperty.PropertyName), this.QueryProperty.PropertyType);
            }
            return sb.ToString();
        }
    }
}
