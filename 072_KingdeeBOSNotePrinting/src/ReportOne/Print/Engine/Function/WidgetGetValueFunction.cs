/*
 * Reads a field for a widget's data source through the execute helper's current data helper and
 * resolves multi-language lists to a single text. For the two- and three-argument forms, it also
 * formats the value with display flags taken from the widget style and optional JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Kingdee.BOS;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.NotePrinting.ZENTEDEX;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;



namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    /// <summary>
    ///获取值函数, 根据字段标识绑定内容
    /// </summary>
    internal abstract class WidgetGetValueFunction : GetValueFunction
    {
        /// <summary>
        /// 执行帮助类
        /// </summary>
        public abstract IWidgetExecuteHelper ExecuteHelper { get; }
        public abstract AbstractPrintWidget Widget { get; }
        public abstract string DataSource { get; }

        protected object GetValue(string fieldKey)
        {
            // No helper, or a blank data source, gives null before any read.
            if (ExecuteHelper == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataSource)) return null;

            // Whichever data helper is installed at call time answers, so a swapped-in wrapper or
            // first-row helper changes the row that is read.
            var value = ExecuteHelper.DataHelper.GetFieldValueHandler(DataSource, fieldKey, Widget as IWidgetFieldOutPut);

            if (value is List<LocaleValue> localeList)
            {
                if (Widget == null)
                {
                    // Without a widget, the list is resolved for the current thread culture's
                    // LCID.
                    return AbstractPrintWidget.GetMultiLanguageValue(localeList, CultureInfo.CurrentCulture.LCID, false);
                }
                return Widget.GetMultiLanguageValue(false, localeList);
            }

            return value;
        }

        protected object GetValue(string fieldKey, string formatStr)
        {
            // No JSON is passed here, so the flags come from the widget style alone.
            var valTuple = GetPropByJson(Widget, null);
            return GetValue(fieldKey, formatStr, valTuple.Item1, valTuple.Item2,valTuple.Item3);
        }

        /// <summary>
        /// 获取值功能调用, 其中包括根据公式从OrmContext中获取值
        /// </summary>
        /// <param name="fieldKey">字段Key</param>
        /// <param name="formatStr">格式化字符串</param>
        /// <param name="jsonStr">Json配置：IgonreDecimal-是否忽略小数、IgonreZero-是否忽略0</param>
        /// <returns></returns>
        protected object GetValue(string fieldKey, string formatStr, string jsonStr)
        {
            JSONObject jsonObject = null;
            System.Exception parseEx = null;
            try
            {
                jsonObject = JSONObject.Parse(jsonStr);
            }
            catch (System.Exception ex)
            {
                parseEx = ex;
            }
            // Both a parse exception and a null parse result end here. The exception, if any, is
            // kept as the inner one.
            if (jsonObject == null)
            {
                throw new KDNotePrintRuntimeException("NotePrint", $"GetValue 函数传入参数错误,请检查控件{Widget.ID}的参数3无法转换为JSONObject:{jsonStr}",parseEx);
            }

            var valTuple = GetPropByJson(Widget, jsonObject);
            return GetValue(fieldKey, formatStr, valTuple.Item1, valTuple.Item2, valTuple.Item3);
        }

        private object GetValue(string fieldKey, string formatStr, bool ignoreDecimal, bool ignoreZero,bool notShowZero)
        {
            // Marks the formatted path as used. The flag stays set on this function instance for
            // later calls.
            newVersion = true;
            var value = GetValue(fieldKey);
            // Formatting needs a widget, so these overloads require Widget to be set.
            return Widget.FunctionFormatVal(value, formatStr, ignoreDecimal, ignoreZero, notShowZero);
        }

    }
}
