/*
 * Supplies field values to the BOS expression evaluator from one business object, and it rejects
 * all assignments. A name resolves only when the object's type has a property with that key.
 * Multi-language values are turned into one comma-joined string, so expressions see them as plain
 * text.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Scripting;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 打印计算表达式执行上下文
    /// </summary>
    internal class PrintExpressContext : ExpressionContext
    {
        private DynamicObject NotePrintObject;

        public PrintExpressContext(DynamicObject notePrintObject)
        {
            NotePrintObject = notePrintObject;

            // The handlers must be bound here, because the evaluator looks up names only through
            // them.
            this.BindSetField(new TrySetValueHandler(TrySetValueHandler));
            this.BindGetField(new TryGetValueHandler(TryGetValueHandler));


        }

        /// <summary>
        /// Always reports failure, so expressions cannot write back into the printed object.
        /// </summary>
        private bool TrySetValueHandler(string key, object newValue)
        {
            return false;
        }

        /// <summary>
        /// Returns false with a null value when there is no object, no type or property list, or no
        /// property named key.
        /// </summary>
        private bool TryGetValueHandler(string key, out object value)
        {
            value = null;
            if (NotePrintObject == null
                || NotePrintObject.DynamicObjectType == null
                || NotePrintObject.DynamicObjectType.Properties == null
                || !NotePrintObject.DynamicObjectType.Properties.ContainsKey(key))
            {
                return false;
            }
            value = NotePrintObject[key];
            if (value is List<LocaleValue>)
            {
                //多语言的特殊处理,多语言以逗号分隔所有语言
                List<LocaleValue> values = value as List<LocaleValue>;
                StringBuilder str = new StringBuilder();
                foreach (LocaleValue item in values)
                {
                    str.AppendFormat("{0},", item);
                }
                // For two values A and B the builder holds "A,B," and the trailing comma is cut,
                // giving "A,B"; an empty list gives an empty string.
                if (str.Length > 1) value = str.Remove(str.Length - 1, 1).ToString();
                else value = string.Empty;
            }
            return true;
        }
    }

}
