/*
 * SetFieldValueArg bundles a data helper with a value meant for a widget, and SetFieldValueUtil
 * offers extension methods that report through a callback when a widget receives a non-empty
 * value.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    /// <summary>
    /// 给控件设置值得对象
    /// </summary>
    public class SetFieldValueArg
    {
        /// <summary>
        /// 实现IDataHelper 接口
        /// 用于各个获取附件和白底标签的方法。
        /// </summary>
        public IDataHelper DataHelper;

        /// <summary>
        /// 控件显示数据
        /// </summary>
        public Object FieldValue;
    }

    internal static class SetFieldValueUtil
    {
        public static void WidgetSetFieldValue(this IWidgetFieldOutPut widget, Object fieldValue,Action<bool> setNotNullAct)
        {
            // A null widget, or a value that ObjectUtils finds null, empty or whitespace, returns
            // without calling setNotNullAct; otherwise the callback gets true, and a null callback
            // is skipped.
            if (widget == null) return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue)) return;
            setNotNullAct?.Invoke(true);
        }

        public static void WidgetSetFieldValue(this IWidgetFieldOutPut widget, SetFieldValueArg arg, Action<bool> setNotNullAct)
        {
            // Same check as the overload above, reading the value from arg.FieldValue; a null arg
            // also returns early.
            if (widget == null || arg == null) return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(arg.FieldValue)) return;
            setNotNullAct?.Invoke(true);
        }
    }
}
