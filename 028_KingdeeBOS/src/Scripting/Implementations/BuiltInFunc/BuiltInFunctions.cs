/*
 * Fixed list of extension functions that PyDynamicMetaObject registers by their function keys; a
 * later entry with the same key replaces an earlier one.
 */
namespace Kingdee.BOS.Scripting.Implementations.BuiltInFunc
{
    /// <summary>
    /// 平台替换或扩展的Python内置函数
    /// </summary>
    internal static class BuiltInFunctions
    {
        internal static readonly IBuiltInFuncDefine[] _extendFunc =
        {
            new AbsFuncDefine(),
            new RoundFuncDefine(),
            new DecimalFuncDefine()
        };
    }
}
