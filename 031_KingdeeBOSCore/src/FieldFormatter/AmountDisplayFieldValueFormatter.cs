/*
 * Turns an amount into its written form using a style read from an AmountDisplayField. The field's
 * UpperStyle string is replaced by a per-language style whose LanguageId matches the context's
 * LCID, if one exists. That string is parsed into the UpperStyle enum, and the value's text is
 * sent with the enum's number to FormatTranslateUtil.Translate.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NumFormatTran;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 金额转大写字符串字段值格式化器
    /// </summary>
    public class AmountDisplayFieldValueFormatter : AbstractFieldValueFormatter
    {
        /// <summary>
        /// 获取字段值的显示格式化的值
        /// </summary>
        /// <param name="formatterContext">字段值格式化上下文</param>
        /// <param name="val">输出参数, 返回字段值或其对应的显示值</param>
        /// <returns>返回格式化是否成功</returns>
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            // A null value fails, so GetFormatValue returns the raw null.
            if (val == null)
            {
                return false;
            }

            var amountDisplayField = formatterContext.Field as AmountDisplayField;
            if (amountDisplayField != null)
            {
                var upperStyle = amountDisplayField.UpperStyle;
                //处理多语言字段
                if(!ListUtils.IsEmpty(amountDisplayField.MultiLangUpperStyle))
                {
                    var matchArg = amountDisplayField.MultiLangUpperStyle.Find(p => p.LanguageId == formatterContext.LCID);
                    if (matchArg != null)
                    {
                        upperStyle = matchArg.UpperStyle;
                    }
                }

                //显示值文本按大小写格式化
                if(Enum.TryParse(upperStyle, out UpperStyle x))
                {
                    val = this.GetFormatValue(val.ToString(), x);
                }
            }
            else
            {
                return base.TryGetDisplayFormatValue(formatterContext, out val);
            }

            return true;
        }

        /// <summary>
        /// Override point for the translation itself; the enum's integer value is sent as text in
        /// Type.
        /// </summary>
        public virtual string GetFormatValue(string value, UpperStyle upperStyle)
        {
            return FormatTranslateUtil.Translate(new NumFormatTran.FormatTranslate()
            {
                Resource = value,
                Type = ((int)upperStyle).ToString()
            });
        }
    }
}
