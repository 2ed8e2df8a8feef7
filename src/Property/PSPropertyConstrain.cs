/*
 * Holds the validation limits of one property definition, reads them from a Constrain XML element
 * and writes them back, and checks values against them. The owner PSPropertyBase is shared state:
 * its current PropertyType decides which limits CheckConstrain applies and which ones
 * PSPropertyConstrainConverter shows in the grid, and its Category.Package is how a referenced
 * option list is found. ToXml and ToString both use the private Join, so option lists are
 * ','-separated in each. ToXml writes every limit that is set, whatever the owner's type.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 属性约束。Which limits apply follows the owner's current PropertyType:
    /// String - LengthLimit and RegularExpression; Numeric (integer), FloatNum and DateTime -
    /// MinLimit and MaxLimit; Enum - the option list EnumItems, or, when EnumIsRef is True, the
    /// option list of the property named by EnumRef.
    /// </summary>
    /// <remarks>
    /// Stored as &lt;Constrain LengthLimit=".." RegularExpression=".." MinLimit=".." MaxLimit=".."
    /// EnumIsRef="True" EnumRef="property name" EnumLimit="A,B,C"/&gt;; only the limits that are set
    /// are written, so a constraint without limits is exactly "&lt;Constrain/&gt;".
    /// </remarks>
    [TypeConverter(typeof(PSPropertyConstrainConverter))]
    public class PSPropertyConstrain
    {
        /// <summary>
        /// Read at check time and not copied, so changing the owner's PropertyType changes which
        /// limits apply without touching this object.
        /// </summary>
        private PSPropertyBase _Owner;
        /// <summary>
        /// Only values above 0 are checked and written, so 0 and negative values both mean no
        /// limit.
        /// </summary>
        private int _LengthLimit;
        private string _RegularExpression;
        /// <summary>
        /// Min and max are kept as text so one field serves numbers and dates; they are parsed with
        /// the current culture only when a value is checked, and text that does not parse is
        /// skipped, not rejected.
        /// </summary>
        private string _MinLimit;
        private string _MaxLimit;
        /// <summary>
        /// Defaults to False, so a Constrain element without EnumIsRef uses its own item list.
        /// </summary>
        private BooleanType _EnumIsRef = BooleanType.False;
        /// <summary>
        /// Never replaced, since EnumRef has no setter; the grid edits the name on this same
        /// instance.
        /// </summary>
        private PSPropertyEnumRef _EnumRef = new PSPropertyEnumRef();
        /// <summary>
        /// Never replaced, since EnumItems has no setter; the reader and the grid both add to this
        /// instance.
        /// </summary>
        private StringCollection _EnumItems = new StringCollection();

        public PSPropertyConstrain(PSPropertyBase owner)
        {
            this._Owner = owner;
        }

        /// <summary>
        /// Reads the limits from a Constrain element; a null node gives a constraint without
        /// limits.
        /// </summary>
        public PSPropertyConstrain(PSPropertyBase owner, XmlNode node)
            : this(owner)
        {
            // The chained constructor has already set the owner, so a null node leaves all limits
            // at their defaults.
            if (node == null)
            {
                return;
            }
            if (node.Attributes["LengthLimit"] != null)
            {
                // Read with the invariant culture, matching the way ToXml writes it; text that is
                // not an integer makes this constructor throw FormatException.
                this._LengthLimit = int.Parse(node.Attributes["LengthLimit"].Value, CultureInfo.InvariantCulture);
            }
            if (node.Attributes["RegularExpression"] != null)
            {
                this._RegularExpression = node.Attributes["RegularExpression"].Value;
            }
            if (node.Attributes["MinLimit"] != null)
            {
                this._MinLimit = node.Attributes["MinLimit"].Value;
            }
            if (node.Attributes["MaxLimit"] != null)
            {
                this._MaxLimit = node.Attributes["MaxLimit"].Value;
            }
            if (node.Attributes["EnumIsRef"] != null)
            {
                // The text 是 is taken as True; any other text goes to Enum.Parse, which is
                // case-sensitive and throws on a name that BooleanType lacks. ToXml only ever
                // writes the member name True.
                this._EnumIsRef = node.Attributes["EnumIsRef"].Value.Trim() == "是" ? BooleanType.True : (BooleanType)Enum.Parse(typeof(BooleanType), node.Attributes["EnumIsRef"].Value);
            }
            if (node.Attributes["EnumRef"] != null)
            {
                this._EnumRef.PropertyName = node.Attributes["EnumRef"].Value;
            }
            if (node.Attributes["EnumLimit"] != null)
            {
                // Items are trimmed and empty items dropped, so "A, ,B" gives the two items A and
                // B.
                foreach (string item in node.Attributes["EnumLimit"].Value.Split(','))
                {
                    if (item.Trim().Length > 0)
                    {
                        this._EnumItems.Add(item.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// 字符串最大长度（0 不限制）
        /// </summary>
        [DisplayName("最大长度")]
        [Description("字符串的最大长度，0 表示不限制")]
        [PSCategory("Property_Constrain_Setings")]
        [DefaultValue(0)]
        public int LengthLimit
        {
            get { return _LengthLimit; }
            set { _LengthLimit = value; }
        }

        /// <summary>
        /// 字符串须匹配的正则表达式
        /// </summary>
        [DisplayName("正则表达式")]
        [Description("字符串须匹配的正则表达式")]
        [PSCategory("Property_Constrain_Setings")]
        [DefaultValue(null)]
        public string RegularExpression
        {
            get { return _RegularExpression; }
            set { _RegularExpression = value; }
        }

        /// <summary>
        /// 数值或日期的最小值
        /// </summary>
        [DisplayName("最小值")]
        [Description("数值或日期的最小值")]
        [PSCategory("Property_Constrain_Setings")]
        [DefaultValue(null)]
        public string MinLimit
        {
            get { return _MinLimit; }
            set { _MinLimit = value; }
        }

        /// <summary>
        /// 数值或日期的最大值
        /// </summary>
        [DisplayName("最大值")]
        [Description("数值或日期的最大值")]
        [PSCategory("Property_Constrain_Setings")]
        [DefaultValue(null)]
        public string MaxLimit
        {
            get { return _MaxLimit; }
            set { _MaxLimit = value; }
        }

        /// <summary>
        /// 枚举项是否引用另一个属性的枚举项
        /// </summary>
        [DisplayName("引用枚举")]
        [Description("枚举项是否引用另一个属性的枚举项")]
        [PSCategory("Property_Constrain_Setings")]
        [TypeConverter(typeof(PSEmnuTypeConvert<BooleanType>))]
        [DefaultValue(typeof(BooleanType), "False")]
        [RefreshProperties(RefreshProperties.All)]
        public BooleanType EnumIsRef
        {
            get { return _EnumIsRef; }
            set { _EnumIsRef = value; }
        }

        /// <summary>
        /// 被引用的属性
        /// </summary>
        [DisplayName("枚举引用")]
        [Description("提供枚举项的属性")]
        [PSCategory("Property_Constrain_Setings")]
        public PSPropertyEnumRef EnumRef
        {
            get { return _EnumRef; }
        }

        /// <summary>
        /// 枚举项
        /// </summary>
        [DisplayName("枚举项")]
        [Description("枚举的可选值，每行一项")]
        [PSCategory("Property_Constrain_Setings")]
        public StringCollection EnumItems
        {
            get { return _EnumItems; }
        }

        /// <summary>
        /// The options that apply: the own items, or the items of the referenced property in the
        /// same template. A reference that cannot be resolved gives null.
        /// </summary>
        private StringCollection GetEnumOptions()
        {
            // Any value but True uses the own list, even when EnumRef holds a name.
            if (this._EnumIsRef != BooleanType.True)
            {
                return this._EnumItems;
            }
            // Without a category or a template there is nothing to search, and null makes
            // CheckConstrain accept any value.
            if (this._Owner.Category == null || this._Owner.Category.Package == null)
            {
                return null;
            }
            // Only one level is followed: the referenced property's own EnumItems are returned
            // even when it too has EnumIsRef set.
            PSPropertyBase reference = this._Owner.Category.Package.GetPropertyEntity(this._EnumRef.PropertyName);
            if (reference == null || reference.Constrain == null)
            {
                return null;
            }
            return reference.Constrain.EnumItems;
        }

        /// <summary>
        /// Throws a PSException when the value breaks a limit of the owner's type. Null and empty
        /// values always pass.
        /// </summary>
        public void CheckConstrain(object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }
            // The ToString text is what is checked for every type, so a non-string value given for
            // a String property is measured by its formatted length.
            string text = value.ToString();
            PSPropertyType type = this._Owner.PropertyType;
            if (type == PSPropertyType.String)
            {
                // Example: LengthLimit 5 refuses "abcdef" (6 characters) and accepts "abcde".
                if (this._LengthLimit > 0 && text.Length > this._LengthLimit)
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.StringLengthExceedsLimit);
                }
                // Regex.IsMatch succeeds on a match anywhere in the text, so a pattern needs ^ and
                // $ to cover the whole string; an invalid pattern makes Regex throw
                // ArgumentException here, not a PSException.
                if (!string.IsNullOrEmpty(this._RegularExpression) && !Regex.IsMatch(text, this._RegularExpression))
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.StringDoesNotMatchRegularExpression);
                }
            }
            else if (type == PSPropertyType.Numeric || type == PSPropertyType.FloatNum)
            {
                double number;
                if (type == PSPropertyType.Numeric)
                {
                    long integer;
                    // Numeric takes only whole numbers in long range, read with the current
                    // culture: "12" passes, "12.5" is refused. The result is widened to double so
                    // one comparison serves both number types.
                    if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out integer))
                    {
                        throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.IllegalIntegerValue);
                    }
                    number = integer;
                }
                else if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number))
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.IllegalValues);
                }
                double limit;
                // A limit that is empty or does not parse as a current-culture double is skipped.
                // Bounds are inclusive: with MaxLimit "10", a value of 10 passes and 11 throws.
                if (!string.IsNullOrEmpty(this._MaxLimit) && double.TryParse(this._MaxLimit, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out limit) && number > limit)
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.GreaterThanTheMaximumLimit);
                }
                // Checked after the maximum, so when min is above max, a value breaking both
                // reports the maximum error.
                if (!string.IsNullOrEmpty(this._MinLimit) && double.TryParse(this._MinLimit, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out limit) && number < limit)
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.LessThanTheMinimumLimit);
                }
            }
            else if (type == PSPropertyType.DateTime)
            {
                DateTime date;
                // Both the value and the limits are parsed with the current culture, so date text
                // written in another culture's format may be refused or read as a different date.
                if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.IllegalDateValue);
                }
                DateTime limit;
                // Bounds are inclusive and compare the full DateTime, time of day included.
                if (!string.IsNullOrEmpty(this._MaxLimit) && DateTime.TryParse(this._MaxLimit, CultureInfo.CurrentCulture, DateTimeStyles.None, out limit) && date > limit)
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.GreaterThanTheMaximumLimit);
                }
                if (!string.IsNullOrEmpty(this._MinLimit) && DateTime.TryParse(this._MinLimit, CultureInfo.CurrentCulture, DateTimeStyles.None, out limit) && date < limit)
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.LessThanTheMinimumLimit);
                }
            }
            else if (type == PSPropertyType.Enum)
            {
                // An unresolved reference or an empty list accepts any value.
                StringCollection options = this.GetEnumOptions();
                if (options == null || options.Count == 0)
                {
                    return;
                }
                if (!(value is string))
                {
                    // A number picks an option by its 1-based position; 0 is "none", which
                    // PSObjectProperty.CheckProperty clears.
                    int index = Convert.ToInt32(value, CultureInfo.CurrentCulture);
                    // Example: with three options, 0 to 3 pass, while -1 and 4 are refused.
                    if (index < 0 || index > options.Count)
                    {
                        throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.EnumerationValueIsNotToBeOptions);
                    }
                    return;
                }
                // The "empty" entry that an option list shows (PropertyRes Enum_Null) is allowed;
                // PSObjectProperty.Serialize leaves it out.
                if (!options.Contains(text) && text != PSLocalizedHelper.GetLocalizedString("Enum_Null"))
                {
                    throw new PSException(PSExceptionType.IllegalPropertyValue, StringInformationRes.EnumerationValueIsNotToBeOptions);
                }
            }
        }

        /// <summary>
        /// 转到xml 定义约束; values are XML-escaped.
        /// </summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<Constrain");
            if (this._LengthLimit > 0)
            {
                // Written with the invariant culture so the reader's int.Parse with the invariant
                // culture gets it back.
                sb.AppendFormat(CultureInfo.InvariantCulture, " LengthLimit=\"{0}\"", this._LengthLimit);
            }
            if (!string.IsNullOrEmpty(this._RegularExpression))
            {
                // SecurityElement.Escape turns quotes, <, > and & into entities so the text stays
                // inside its attribute.
                sb.AppendFormat(" RegularExpression=\"{0}\"", SecurityElement.Escape(this._RegularExpression));
            }
            if (!string.IsNullOrEmpty(this._MinLimit))
            {
                sb.AppendFormat(" MinLimit=\"{0}\"", SecurityElement.Escape(this._MinLimit));
            }
            if (!string.IsNullOrEmpty(this._MaxLimit))
            {
                sb.AppendFormat(" MaxLimit=\"{0}\"", SecurityElement.Escape(this._MaxLimit));
            }
            if (this._EnumIsRef == BooleanType.True)
            {
                // Only True is written, as the member name that the reader's Enum.Parse accepts;
                // False is the default and is left out.
                sb.AppendFormat(" EnumIsRef=\"{0}\"", this._EnumIsRef);
            }
            // EnumRef and EnumItems are each written whatever EnumIsRef is, so both survive a save
            // while the flag is switched.
            if (!string.IsNullOrEmpty(this._EnumRef.PropertyName))
            {
                sb.AppendFormat(" EnumRef=\"{0}\"", SecurityElement.Escape(this._EnumRef.PropertyName));
            }
            if (this._EnumItems.Count > 0)
            {
                // Items are joined with ',' before escaping: the items A and B give
                // EnumLimit="A,B".
                sb.AppendFormat(" EnumLimit=\"{0}\"", SecurityElement.Escape(this.Join(this._EnumItems)));
            }
            sb.Append("/>");
            return sb.ToString();
        }

        /// <summary>
        /// The options that apply, separated by ',' (PSObjectProperty splits this on ','); empty
        /// when there are none.
        /// </summary>
        public override string ToString()
        {
            // Goes through GetEnumOptions, so with EnumIsRef True the referenced property's list
            // is shown; an unresolved reference gives an empty string.
            StringCollection options = this.GetEnumOptions();
            return options == null ? string.Empty : this.Join(options);
        }

        /// <summary>
        /// StringCollection is copied into an array because string.Join takes an array here; an
        /// empty collection gives an empty string.
        /// </summary>
        private string Join(StringCollection items)
        {
            string[] array = new string[items.Count];
            items.CopyTo(array, 0);
            return string.Join(",", array);
        }

        /// <summary>
        /// The type the limits are read for.
        /// </summary>
        internal PSPropertyType OwnerType
        {
            // Read each time it is asked, so the converter sees a type change as soon as the
            // owner's PropertyType is set.
            get { return this._Owner.PropertyType; }
        }
    }

    /// <summary>
    /// 枚举引用：提供枚举项的属性
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PSPropertyEnumRef
    {
        /// <summary>
        /// Only the name is stored; GetEnumOptions looks it up in the owner's template each time.
        /// </summary>
        private string _PropertyName;

        [DisplayName("属性名称")]
        [Description("提供枚举项的属性名称")]
        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }

        public override string ToString()
        {
            // Used as the collapsed text of the EnumRef row; null while no name is set.
            return _PropertyName;
        }
    }

    /// <summary>
    /// Expands a constraint in the grid with only the limits of the owner's current type.
    /// </summary>
    internal class PSPropertyConstrainConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PSPropertyConstrain constrain = (PSPropertyConstrain)value;
            PSPropertyType type = constrain.OwnerType;
            string[] names;
            // Numeric, FloatNum, DateTime and every other type not named here take the else branch
            // and show MinLimit and MaxLimit.
            if (type == PSPropertyType.String)
            {
                names = new string[] { "LengthLimit", "RegularExpression" };
            }
            else if (type == PSPropertyType.Enum)
            {
                // Whether EnumRef or EnumItems is shown depends on EnumIsRef; its
                // RefreshProperties.All attribute makes the grid ask for the rows again after it
                // changes, so the shown row switches.
                names = constrain.EnumIsRef == BooleanType.True
                    ? new string[] { "EnumIsRef", "EnumRef" }
                    : new string[] { "EnumIsRef", "EnumItems" };
            }
            else
            {
                names = new string[] { "MinLimit", "MaxLimit" };
            }
            // Descriptors come from TypeDescriptor so each property keeps its DisplayName,
            // Description and converter attributes; the names above must match the property names
            // exactly.
            PropertyDescriptorCollection all = TypeDescriptor.GetProperties(value, attributes);
            PropertyDescriptorCollection shown = new PropertyDescriptorCollection(null);
            // Rows are added in the order of names, which sets their order in the grid.
            foreach (string name in names)
            {
                shown.Add(all[name]);
            }
            return shown;
        }
    }
}
