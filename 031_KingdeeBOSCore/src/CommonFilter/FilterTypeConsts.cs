namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 比较符的录入方式 (CompareType.InputCtlType): typed value, picked from a list, or a
    /// referenced value.
    /// </summary>
    public static class InputControlType
    {
        public const int ManuInput = 0;

        public const int ComBox = 1;

        public const int ReferInput = 2;
    }

    /// <summary>
    /// 比较符分组 (CompareType.GroupID) whose values go into the condition without quotes.
    /// </summary>
    public enum FilterTypeEnum
    {
        /// <summary>
        /// 字符串
        /// </summary>
        StringType = 13,

        /// <summary>
        /// 辅助资料
        /// </summary>
        AssistantType = 200,

        /// <summary>
        /// 带字符串变量
        /// </summary>
        StringVariableType = 201
    }

    /// <summary>
    /// 过滤字段的控件类型 (FilterField.ElementTypeID) that need their own condition form.
    /// </summary>
    public enum BaseDataTypeEnum
    {
        CHECKBOX = 8,

        TIME = 43
    }
}
