/*
 * Base for GetValue formula functions. It holds the argument separator and turns a widget's style
 * plus an optional JSON object into the three number-display flags used when formatting a value.
 * Subclasses decide where the value is read from; this base only resolves the flags.
 */
using System;
using System.Text.RegularExpressions;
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
    internal abstract class GetValueFunction : IFunction
    {

        /// <summary>
        /// 新公式版本(9.0.292)启用所有套打字段格式化  true
        /// </summary>
        internal bool newVersion = false;

        private static readonly string PropKey_IgnoreDecimal = "IgnoreDecimal";
        private static readonly string PropKey_IgnoreZero = "IgnoreZero";
        private static readonly string PropKey_NotShowZero = "NotShowZero";
        /// <summary>
        /// Subclasses split argument text on this quote-comma-quote sequence.
        /// </summary>
        internal static readonly string[] Separator = new string[] { "\",\"" };

        public abstract object Execute(string args);
        public abstract string GetFunctionKey();

        /// <summary>
        /// These base defaults return null.
        /// </summary>
        public virtual Regex GetFunctionRegex()
        {
            return null;
        }

        public virtual GetValueFunction CreateNewInstance()
        {
            return null;
        }

        public virtual string FunctionName() { return null; }

        protected Tuple<bool, bool, bool> GetPropByJson(AbstractPrintWidget widget, JSONObject jsonObject)
        {
            // Each flag is resolved on its own: a key present in the JSON wins, then the widget
            // style, then false.
            bool ignoreDecimal = false, ignoreZero = false, notShowZero = false;

            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style srcStyle = null;
            //1.取控件属性
            if (widget != null)
            {
                // No widget means no style, so any flag missing from the JSON stays false.
                srcStyle = StyleAccess.getStyle(widget);
            }

            //2.jsonString存在属性优先考虑
            if (jsonObject != null && jsonObject.ContainsKey(PropKey_IgnoreDecimal))
            {
                ignoreDecimal = ObjectUtils.Object2Bool(jsonObject[PropKey_IgnoreDecimal]);
            }
            else if (srcStyle != null)
            {
                ignoreDecimal = srcStyle.isIgnoreDecimal();
            }

            //3.jsonString存在属性优先考虑
            if (jsonObject != null && jsonObject.ContainsKey(PropKey_IgnoreZero))
            {
                ignoreZero = ObjectUtils.Object2Bool(jsonObject[PropKey_IgnoreZero]);
            }
            else if (srcStyle != null)
            {
                ignoreZero = srcStyle.isIgnoreZero();
            }
            //4.jsonString存在属性优先考虑
            if (jsonObject != null && jsonObject.ContainsKey(PropKey_NotShowZero))
            {
                notShowZero = ObjectUtils.Object2Bool(jsonObject[PropKey_NotShowZero]);
            }
            else if (srcStyle != null)
            {
                notShowZero = srcStyle.isNotShowZero();
            }

            // Example: with JSON holding only IgnoreZero:true and a style that ignores decimals,
            // the result is (true, true, the style's not-show-zero flag).
            return new Tuple<bool, bool, bool>(ignoreDecimal, ignoreZero, notShowZero);
        }
    }
}
