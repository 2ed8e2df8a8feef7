/*
 * Holds the extended, template-defined properties of one owner object and moves them to and from a
 * remote storage service as XML. Refresh looks up the cached template for the owner's type, builds
 * a fresh PSProperties list from it, then fetches the stored content and binds values into it;
 * stored content with no values falls back to template defaults. Reads and writes go through the
 * string indexer, which checks each value against its property type and constraint. Update
 * serializes the list and sends it as an insert or an update, depending on whether a stored record
 * id is known, then reads back the returned content. Static helpers work on raw XML or on
 * attribute defaults without an instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using DormeMex.ClientLibrary;
using DormeMex.ClientLibrary.Properties;
using DormeMex.ClientLibrary.Property;
using DormeMex.Common;
using System.Xml.Schema;


namespace DormeMex.ClientLibrary {
  /// <summary>
  /// Provides base functions for object analysing
  /// </summary>
  public class PSObjectProperty : IEnumerable {
    #region private field
    private PropertyOwner _Owner;
    private bool _Changed;
    private PSProperties _properties;
    /// <summary>
    /// Record id of the stored property set, read from the PropertiesID attribute; null or empty
    /// makes Update send an insert instead of an update.
    /// </summary>
    private string PropertiesID;
    private string _PropertyTempLate;
    private string _PropertyContent;
    private PSPermissionType _CurrentPermission;
    /// <summary>
    /// Set as a side effect of each GetPropertyFromXML call and used there to look up each
    /// property's category and inheritance.
    /// </summary>
    private PSPropertyTempLate PropertyTemplate;
    private static Hashtable _TypeList = new Hashtable();
    #endregion
    #region
    [Browsable(false)]
    public PropertyOwner Owner {
      get { return _Owner; }
      set { _Owner = value; }
    }

    public bool Changed {
      get { return _Changed; }
      set {
        _Changed = value;
      }
    }

    public PSProperties Properties {
      get { return _properties; }
      set { _properties = value; }
    }


    public static Hashtable TypeList {
      get { return _TypeList; }
    }
    #endregion




    /// <summary>
    /// Swaps in a new empty table, so a reference obtained earlier from TypeList keeps the old one.
    /// </summary>
    public static void RefreshType() {
      _TypeList = new Hashtable();
    }


    #region constructor
    /// <summary>
    /// Leaves every field unset; Clone fills them in itself and does not call Refresh.
    /// </summary>
    internal PSObjectProperty() {
    }

    public string PropertyTempLate {
      get { return _PropertyTempLate; }
      set { _PropertyTempLate = value; }
    }

    [Browsable(false)]
    public string PropertyContent {
      get { return _PropertyContent; }
      set { _PropertyContent = value; }
    }


    public PSObjectProperty(object owner, PSPermissionType permission) {
      // Stored before Refresh because Refresh builds and permission-stamps the property list from
      // this value.
      _CurrentPermission = permission;
      _Owner = new PropertyOwner(owner);
      /*影响到Analyse*/
      Refresh();
    }

    /// <summary>
    /// 根据传入的Owner复制当前实例
    /// </summary>
    /// <param name="newOwner">新的owner</param>
    /// <returns>复制后的实例</returns>
    public PSObjectProperty Clone(object newOwner) {
      PSObjectProperty NewPSObjectProperty = new PSObjectProperty();
      NewPSObjectProperty._CurrentPermission = _CurrentPermission;
      NewPSObjectProperty._Owner = new PropertyOwner(newOwner);
      NewPSObjectProperty._PropertyTempLate = _PropertyTempLate;
      // The template is parsed from the source's type and text, but the content is fetched for the
      // source owner, not the new one. The source's record id is dropped, so Update inserts a record
      // for the new owner.
      NewPSObjectProperty.Properties = GetPropertyFromXML(Owner.OwnerType, _PropertyTempLate);
      NewPSObjectProperty._PropertyContent = GetObjectProperty(_Owner.Serialize());
      NewPSObjectProperty.DeSerialize(NewPSObjectProperty._PropertyContent);
      NewPSObjectProperty.PropertiesID = null;
      return NewPSObjectProperty;
    }

    /// <summary>
    /// Always goes through the default helper's site, while Update and SetPropertyXml use a helper
    /// built for the owner's SiteUrl.
    /// </summary>
    private static string GetObjectProperty(string owner) {
      return WebServiceHelper.DefaultHelper.PSStorageHelper.GetObjectProperty(owner);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh() {
      // Templates are cached per owner type; the template's parsed property list is built once.
      if (PSPropertyTempLates.PropertyTempLates[Owner.OwnerType] != null) {
        _PropertyTempLate = PSPropertyTempLates.PropertyTempLates[Owner.OwnerType].GetTemplateContent();

        if (PSPropertyTempLates.PropertyTempLates[Owner.OwnerType].Properties == null) {
          PSPropertyTempLates.PropertyTempLates[Owner.OwnerType].Properties = GetPropertyFromXML(Owner.OwnerType, _PropertyTempLate);
        }
        // Each instance gets its own list, so objects of one type do not share their values.
        Properties = SetPermission(GetPropertyFromXML(Owner.OwnerType, _PropertyTempLate));
        // Values are cleared so that only stored content or template defaults fill them in
        // DeSerialize.
        foreach (PSProperty property in Properties) {
          property.PropertyValue = null;
        }
        _PropertyContent = GetObjectProperty(_Owner.Serialize());
        DeSerialize(_PropertyContent);
      }
    }

    private PSProperties SetPermission(PSProperties pl) {
      foreach (PSProperty property in pl) {
        property.SetPermission(_CurrentPermission);
      }
      return pl;
    }
    #endregion
    #region Analyse


    /// <summary>
    /// 读取XML模板
    /// </summary>
    /// <param name="Type"></param>
    /// <param name="TempLateContent"></param>
    /// <returns></returns>
    internal PSProperties GetPropertyFromXML(string Type, string TempLateContent) {
      PSProperties tList = new PSProperties();
      XmlDocument xDoc = new XmlDocument();
      xDoc.XmlResolver = null;
      xDoc.LoadXml(TempLateContent);
      PropertyTemplate = new PSPropertyTempLate(Type, TempLateContent);
      // Only Property elements with a Name attribute inside a PropertyCategory under Properties
      // are taken; each one is completed with the category, inheritance flag and base class from
      // the template entity of the same name.
      foreach (XmlNode node in xDoc.SelectNodes("//Properties/PropertyCategory/Property[@Name]")) {
        PSProperty property = new PSProperty(node, _CurrentPermission);
        PSPropertyBase Entity = PropertyTemplate.GetPropertyEntity(property.PropertyName);
        property.Category = Entity.Category;
        property.ISInherit = Entity.ISInherit;
        if (property.ISInherit)
          property.Baseclass = Entity.Baseclass;
        tList.Add(property);
      }
      return tList;
    }

    /// <summary>
    /// 将操作结果更新到属性集合
    /// </summary>
    /// <param name="tProperty"></param>
    /// <param name="strProperty"></param>
    private static void BindValue(PSObjectProperty tProperty, string strProperty) {
      // An empty or whitespace-only string or an empty Properties element means nothing is stored
      // yet, so each property with a non-empty DefaultValue gets that default.
      if (string.IsNullOrEmpty(strProperty.Trim()) || strProperty.Equals("<Properties />")) {
        foreach (PSProperty property in tProperty.Properties) {
          if (!string.IsNullOrEmpty(property.DefaultValue)) {
            tProperty.SetProperty(property.PropertyName, property.DefaultValue, true);
          }
        }
        return;
      }
      XmlDocument xDoc = new XmlDocument();
      xDoc.XmlResolver = null;
      xDoc.LoadXml(strProperty);
      foreach (XmlNode node in xDoc.SelectNodes("//Properties/Property[@Name]")) {
        try {
          // The true flag makes names not in the template be ignored; a value that fails its
          // checks is skipped by the empty catch, and the rest still bind.
          tProperty.SetProperty(node.Attributes["Name"].Value, node.Attributes["Value"].Value, true);
        } catch { }
      }
    }

    /// <summary>
    /// 强制类型转换函数
    /// </summary>
    /// <param name="type">需要转换的类型</param>
    /// <param name="value">源信息</param>
    /// <returns>转换后的值</returns>
    public static object ChangeType(Type type, object value) {
      // The order of checks matters; for example ChangeType(typeof(int?), "5") passes the null,
      // same-type and enum checks, reaches the generic branch, converts "5" to int 5 by recursion
      // through Convert.ChangeType, and wraps it in a new Nullable of int.
      if ((value == null) && type.IsGenericType) {
        return Activator.CreateInstance(type);
      }
      if (value == null) {
        return null;
      }
      if (type == value.GetType()) {
        return value;
      }
      if (type.IsEnum) {
        if (value is string) {
          return Enum.Parse(type, value as string);
        } else {
          return Enum.ToObject(type, value);
        }
      }
      if (!type.IsInterface && type.IsGenericType) {
        Type innerType = type.GetGenericArguments()[0];
        object innerValue = ChangeType(innerType, value);
        return Activator.CreateInstance(type, new object[] { innerValue });
      }
      // Guid and Version are handled before the IConvertible check because a string is
      // IConvertible but Convert.ChangeType cannot produce these types.
      if ((value is string) && (type == typeof(Guid))) {
        return new Guid(value as string);
      }
      if ((value is string) && (type == typeof(Version))) {
        return new Version(value as string);
      }
      // A value that cannot be converted is returned unchanged rather than throwing.
      if (!(value is IConvertible)) {
        return value;
      }
      return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
    }
    #endregion
    #region 公共方法(索引器)

    /// <summary>
    /// 获取或指定某一属性的值
    /// </summary>
    /// <param name="propertyName">属性名</param>
    public object this[string propertyName] {
      get {
        return GetProperty(propertyName);
      }
      set {
        // Setting goes through the case-sensitive name lookup of PSProperties, while getting
        // matches names ignoring case, so this["size"] can read a property named Size yet setting
        // it throws PropertyNotExists.
        SetProperty(propertyName, value);
      }
    }

    /// <summary>
    /// 验证合法性
    /// </summary>
    /// <param name="Property"></param>
    /// <param name="value"></param>
    private void CheckProperty(PSProperty Property, ref object value) {
      object given = value;
      if (value != null) {
        switch (Property.PropertyType) {
          case PSPropertyType.Category:
            if (value is string) {
              string[] constrain = null;
              if (Property.Constrain == null) {
                // The allowed values are the comma-separated Constrain text, or the DefaultValue
                // text when there is none; for example with "Red,Green" a value of "Blue" becomes
                // null.
                constrain = Property.DefaultValue.ToString().Split(',');
              } else {
                constrain = Property.Constrain.ToString().Split(',');
              }
              // A value outside the list is cleared; it does not throw, and SetProperty stores
              // no value.
              if (Array.IndexOf<string>(constrain, value.ToString()) < 0)
                value = null;
            } else {
              // A non-string value is cast to int, and 0 is treated as no choice.
              if ((int)value == 0)
                value = null;
            }
            break;
          case PSPropertyType.Date:
            // These parses only validate: a bad value throws a FormatException and leaves the
            // value as given; for example "1.5" fails as a Number but passes as a FloatNum.
            DateTime.Parse(value.ToString(), CultureInfo.CurrentCulture);
            break;
          case PSPropertyType.Number:
            int.Parse(value.ToString(), CultureInfo.CurrentCulture);
            break;
          case PSPropertyType.FloatNum:
            double.Parse(value.ToString(), CultureInfo.CurrentCulture);
            break;
        }
      }

      // Runs on the value as given, even when it is null; a property without a Constrain has
      // only the checks above.
      if (Property.Constrain != null)
        Property.Constrain.CheckConstrain(given);
    }

    private void SetProperty(string PropertyName, object value, params bool[] args) {
      // The optional first flag tells whether an unknown name is ignored (true, as BindValue
      // passes) or throws PropertyNotExists (default, as the indexer uses).
      bool ignoreNotExist = (args.Length > 0) ? args[0] : false;
      PSProperty Property = Properties[PropertyName];
      if (Property == null) {
        if (!ignoreNotExist) {
          throw new PSException(PSExceptionType.PropertyNotExists);
        }
        return;
      }
      CheckProperty(Property, ref value);
      // A null result from CheckProperty or an empty string both clear the stored value.
      if (value == null || string.IsNullOrEmpty(value.ToString())) {
        Property.PropertyValue = null;
        return;
      }
      Property.PropertyValue = value;
    }

    private object GetProperty(string PropertyName) {
      foreach (PSProperty tProperty in this.Properties) {
        if (tProperty.PropertyName.ToLower(CultureInfo.CurrentCulture) == PropertyName.ToLower(CultureInfo.CurrentCulture)) {
          return tProperty.PropertyValue;
        }
      }
      throw new PSException(PSExceptionType.PropertyNotExists);
    }

    private void DeSerialize(string XMLContent) {
      XmlDocument xml = new XmlDocument();
      xml.XmlResolver = null;
      xml.LoadXml(XMLContent);
      // Expects the root to be the document's first child, as Serialize writes it; its inner XML
      // becomes the content that BindValue reads.
      XmlNode root = xml.FirstChild;
      PropertiesID = root.Attributes["PropertiesID"] == null ? null : root.Attributes["PropertiesID"].Value;
      _PropertyContent = root.InnerXml;
      BindValue(this, _PropertyContent);
    }

    private string Serialize() {
      StringBuilder strPropertyXml = new StringBuilder();
      string escapedValue = "";
      object PropertyValue = null;
      strPropertyXml.Append("<Properties>");
      foreach (PSProperty property in this.Properties) {
        PropertyValue = null;
        PSPropertyType PropertyType = property.PropertyType;
        PropertyValue = GetProperty(property.PropertyName);
        if (PropertyValue != null) {
          // A date whose year is 1, such as DateTime.MinValue, and a category equal to the
          // localized Enum_Null text count as unset and are left out.
          if ((PropertyType == PSPropertyType.Date) && (DateTime.Parse((property.PropertyValue.ToString()), CultureInfo.CurrentCulture).Year == 1)) {
            continue;
          }
          if ((PropertyType == PSPropertyType.Category) && (property.PropertyValue.ToString() == PSLocalizedHelper.GetLocalizedString("Enum_Null"))) {
            continue;
          }
          if (PropertyValue != null) {
            int operationType = 0;
            // The value is escaped so it can sit inside a double-quoted attribute.
            escapedValue = PropertyValue.ToString().Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("'", "''").Replace("\r\n", "&#10;");

            // Arguments are Name, Value, Operation, Type while the format puts {3} before {2}; a
            // Number property Size of 3 gives <Property Name="Size" Value="3" Type="Number" />
            // since operationType stays 0 and adds no Operation attribute.
            strPropertyXml.AppendFormat(CultureInfo.CurrentCulture, "<Property Name=\"{0}\" Value=\"{1}\" Type=\"{3}\" {2}/>\n", property.PropertyName, escapedValue, (operationType != 0) ? string.Format(CultureInfo.CurrentCulture, "Operation=\"{0}\"", operationType) : string.Empty, property.PropertyType);
          }
        }
      }
      strPropertyXml.Append("</Properties>");
      // The record id is written back so the service can match the update; with a null id the
      // attribute is empty.
      return string.Format(CultureInfo.CurrentCulture, "<ExtendProperties PropertiesID=\"{0}\">{1}</ExtendProperties>", PropertiesID, strPropertyXml.ToString());
    }
    /// <summary>
    /// 更新结果到远程数据库
    /// </summary>
    /// <returns></returns>
    public bool Update() {
      try {
        string Operation = "Update";
        WebServiceHelper ws = new WebServiceHelper(Owner.SiteUrl);
        if (string.IsNullOrEmpty(PropertiesID)) {
          Operation = "Insert";
        }
        string Content = Serialize();

        // Content is passed by reference; on a result of "1" the returned content is read back,
        // which picks up any record id assigned by an insert.
        if (ws.PSStorageHelper.SetObjectProperty(Owner.Serialize(), ref Content, Operation, false, false) == "1") {
          DeSerialize(Content);
          _Changed = false;
          return true;
        }
        return false;
      } catch (Exception ex) {
        Console.WriteLine(ex.ToString());
        return false;
      }
    }




    #endregion
    /// <summary>
    /// Gets XML representing object properties
    /// </summary>
    /// <param name="owner">PropertyOwner object</param>
    /// <returns></returns>
    public static string GetPropertyXml(object owner) {
      PropertyOwner propOwner = new PropertyOwner(owner);
      return GetObjectProperty(propOwner.Serialize());
    }

    /// <summary>
    /// Sets object properties from an XML document
    /// </summary>
    /// <param name="owner">PropertyOwner object</param>
    /// <param name="content">xml document</param>
    /// <returns></returns>
    public static bool SetPropertyXml(object owner, string content) {
      PropertyOwner propOwner = new PropertyOwner(owner);
      try {
        string oldContent = GetObjectProperty(propOwner.Serialize());
        WebServiceHelper ws = new WebServiceHelper(propOwner.SiteUrl);
        string operationAction = "Update";
        // Insert is chosen when the stored content does not mention PropertiesID in any casing;
        // the given content is sent as is, with no template checks.
        if (oldContent.IndexOf("PropertiesID", StringComparison.OrdinalIgnoreCase) < 0) {
          operationAction = "Insert";
        }
        return ws.PSStorageHelper.SetObjectProperty(propOwner.Serialize(), ref content, operationAction, false, false) == "1";
      } catch (Exception ex) {
        Console.WriteLine(ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// Recover the default value of object properties 
    /// </summary>
    /// <param name="obj">object</param>
    public static void SetPropertyDefaultValue(object obj) {
      // Each public property carrying a DefaultValueAttribute is set to the first such attribute's
      // value; properties without one are left alone.
      foreach (PropertyInfo property in obj.GetType().GetProperties()) {
        if (property.GetCustomAttributes(typeof(DefaultValueAttribute), true).Length > 0) {
          object value = ((DefaultValueAttribute)property.GetCustomAttributes(typeof(DefaultValueAttribute), true).GetValue(0)).Value;
          property.SetValue(obj, value, null);
        }
      }
    }

    /// <summary>
    /// Requires Properties to be set, which Refresh does only when a template exists for the owner
    /// type.
    /// </summary>
    public IEnumerator GetEnumerator() {
      return this.Properties.GetEnumerator();
    }
  }
}
