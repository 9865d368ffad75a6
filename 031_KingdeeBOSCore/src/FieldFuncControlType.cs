/*
 * String constants for field function control types, kept as text codes rather than an enum.
 */
namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 字段功能控制类型
    /// </summary>
    public class FieldFuncControlType
    {
        public const string BatchModify = "1";


    }
}
