/*
 * One enum with two values: And is 0 and Or is 1.
 */
namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 属性查询条件之间的逻辑运算符
    /// </summary>
    public enum PropertyQueryLogicalOperatorType
    {
        And,
        Or
    }
}
