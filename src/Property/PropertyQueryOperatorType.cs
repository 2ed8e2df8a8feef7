/*
 * Seven operators numbered from 0 in declaration order, so an inserted member renumbers those
 * after it.
 */
namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 属性查询条件的比较运算符
    /// </summary>
    public enum PropertyQueryOperatorType
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Contains
    }
}
