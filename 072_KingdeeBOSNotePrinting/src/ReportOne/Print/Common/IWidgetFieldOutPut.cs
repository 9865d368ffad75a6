/*
 * Lets a widget report whether its field value is non-null and receive that value through one of
 * two setters.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    /// <summary>
    /// 支持字段输出功能接口：
    ///     1、获取字段是否有值
    ///     2、输出字段
    /// </summary>
    public interface IWidgetFieldOutPut
    {
        bool GetFieldValueNotNull();

        [Obsolete("使用重载版本，支持更多的参数处理，针对不同的时机做不同的处理")]
        void SetFieldValue(object fieldValue);

        void SetFieldValue(SetFieldValueArg setFieldValueArg);
    }
}
