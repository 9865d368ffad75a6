/*
 * Value kinds numbered 0 to 3; shadows System.ValueType within this namespace.
 */
namespace Kingdee.BOS.Expression
{
    public enum ValueType
    {
        Num,
        Str,
        Date,
        None
    }
}
