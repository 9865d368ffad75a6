/*
 * Kinds of built-in function, internal to the assembly; None is 0.
 */
namespace Kingdee.BOS.Scripting.Implementations.BuiltInFunc
{
    internal enum BuiltInType
    {
        None,
        DelegateReplace,
        DelegateAppend,
        DlrInvoke
    }
}
