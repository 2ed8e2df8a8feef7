using System;
using System.Collections.Generic;


namespace DormeMex.ClientLibrary {
  /// <summary>
  /// 属性集合类，封装了集合的常用操作
  /// </summary>
  public class PSProperties : IList<PSProperty> {
    #region 数据成员

    /// <summary>
    /// List order is kept, so Serialize writes properties in template order.
    /// </summary>
    List<PSProperty> _Items;

    #endregion

    #region 构造函数

    /// <summary>
    /// 类构造函数
    /// </summary>
    public PSProperties() {
      _Items = new List<PSProperty>();
    }

    #endregion

    #region IList<PSProperty> 成员

    /// <summary>
    /// 返回对象项进熊
    /// </summary>
    /// <param name="item">对象项</param>
    /// <returns>对象的索引</returns>
    public int IndexOf(PSProperty item) {
      return _Items.IndexOf(item);
    }

    /// <summary>
    /// 向集合中指定的位置插入一个集合项
    /// </summary>
    /// <param name="index">要插入的位置</param>
    /// <param name="item">要插入的项</param>
    public void Insert(int index, PSProperty item) {
      _Items.Insert(index, item);
    }

    /// <summary>
    /// 删除集合中指定位置的集合项
    /// </summary>
    /// <param name="index">要删除集合项的位置</param>
    public void RemoveAt(int index) {
      _Items.RemoveAt(index);
    }

    /// <summary>
    /// 获取或设置指定位置的集合项
    /// </summary>
    /// <param name="index">集合项位置</param>
    /// <returns>集合项</returns>
    public PSProperty this[int index] {
      get {
        return _Items[index];
      }
      set {
        _Items[index] = value;
      }
    }

    /// <summary>
    /// 根据属性名访问集合元素
    /// </summary>
    /// <param name="PropertyName">属性名</param>
    /// <returns>列表元素</returns>
    public PSProperty this[string PropertyName] {
      get {
        foreach (PSProperty property in _Items) {
          // Exact, case-sensitive match; the first duplicate wins and no match gives null.
          if (property.PropertyName == PropertyName) return property;
        }
        return null;
      }
    }
    #endregion

    #region ICollection<PSProperty> 成员

    /// <summary>
    /// 添加一个集合项
    /// </summary>
    /// <param name="item">要添加的集合项</param>
    public void Add(PSProperty item) {
      _Items.Add(item);
    }

    /// <summary>
    /// 删除所有集合项
    /// </summary>
    public void Clear() {
      _Items.Clear();
    }

    /// <summary>
    /// 判断集合是否包含指定集合项
    /// </summary>
    /// <param name="item">密集合项</param>
    /// <returns>如果查找到指定集合项包含，则返回true，否则返回false</returns>
    public bool Contains(PSProperty item) {
      return _Items.Contains(item);
    }

    /// <summary>
    /// 从指定的下标开始将整个集合拷贝到指定的集合项目数组
    /// </summary>
    /// <param name="array">集合项目数组</param>
    /// <param name="arrayIndex">开始拷贝的下标</param>
    public void CopyTo(PSProperty[] array, int arrayIndex) {
      _Items.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// 获取集合中集合项的数目
    /// </summary>
    public int Count {
      get { return _Items.Count; }
    }

    /// <summary>
    /// 获取一个值，该值表示集合的访问属性（恒等于true）
    /// </summary>
    public bool IsReadOnly {
      // Always reports read-only, yet Add, Insert and Remove still change the list.
      get { return true; }
    }

    /// <summary>
    /// 删除指定的集合项
    /// </summary>
    /// <param name="item">要删除的集合项</param>
    /// <returns>是否删除成功</returns>
    public bool Remove(PSProperty item) {
      return _Items.Remove(item);
    }

    #endregion

    #region IEnumerable<PSProperty> 成员
    /// <summary>
    /// 获取用于遍历集合的枚举对象
    /// </summary>
    /// <returns>枚举对象</returns>
    public IEnumerator<PSProperty> GetEnumerator() {
      return _Items.GetEnumerator();
    }

    #endregion

    #region IEnumerable 成员

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return _Items.GetEnumerator();
    }

    #endregion
  }
}
