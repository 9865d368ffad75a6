/*
 * Base formatter whose two public entry points both go through one overridable
 * TryGetDisplayFormatValue. TryGetFormatValue passes its success flag and output straight through.
 * GetFormatValue returns the formatted output on success and the context's raw Value on failure.
 * Subclasses change behaviour by overriding only the protected method.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 抽象字段值格式化器
    /// </summary>
    public abstract class AbstractFieldValueFormatter : IFieldValueFormatter
    {
        /// <summary>
        /// 尝试获取字段值的显示格式化的值, 没有格式化时返回原始值
        /// </summary>
        /// <param name="formatterContext">字段值格式化上下文</param>
        /// <param name="val">字段值格式化器的数值输出参数</param>
        /// <returns>返回是否成功获字段值格式化后的结果</returns>
        public virtual bool TryGetFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            return this.TryGetDisplayFormatValue(formatterContext, out val);
        }

        /// <summary>
        /// 获取字段值的显示格式化的值
        /// </summary>
        /// <param name="formatterContext">字段值格式化上下文</param>
        /// <returns>返回字段格式化后的值, 并记录字段值的显示格式化的值</returns>
        public virtual object GetFormatValue(FieldValueFormatterContext formatterContext)
        {
            object val = null;
            // When formatting fails, whatever the override wrote to val is dropped in favour of
            // the unformatted value.
            if (this.TryGetDisplayFormatValue(formatterContext, out val))
            {
                return val;
            }

            return formatterContext.Value;
        }

        /// <summary>
        /// 获取字段值的显示格式化的值
        /// </summary>
        /// <param name="formatterContext">字段值格式化上下文</param>
        /// <param name="val">输出参数, 返回字段值或其对应的显示值</param>
        /// <returns>返回格式化是否成功</returns>
        protected virtual bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            // Default behaviour: no formatting, and the raw value, even null, is returned as a
            // success.
            val = formatterContext.Value;
            return true;
        }
    }
}
