/*
 * Attaches a currency symbol to an amount string that is already formatted. The symbol goes after
 * the text when FormatOrder is "2" and before it otherwise.
 */
using System;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 金额格式转换器
    /// 金额动态格式化
    /// </summary>
    public class AmountSymbolConvertor
    {
        /// <summary>
        /// 货币符号
        /// </summary>
        public string Sysmbol { get; set; }

        /// <summary>
        /// 字符格式方式
        /// </summary>
        public string FormatOrder { get; set; }

        /// <summary>
        /// 转换方法
        /// </summary>
        /// <param name="amountValue"></param>
        /// <returns></returns>
        public string Convert(string amountValue)
        {
            string result = amountValue;
            // A blank symbol leaves the text unchanged.
            if (string.IsNullOrWhiteSpace(this.Sysmbol))
            {
                return result;
            }
            //指定货币符号后缀
            if (this.FormatOrder == "2")
            {
                // Example: "12.50" with symbol "¥" gives "12.50¥" here, and "¥12.50" for any other
                // FormatOrder, including null.
                result = result + this.Sysmbol;
            }
            else
            {
                result = this.Sysmbol + amountValue;
            }
            return result;
        }
    }
}
