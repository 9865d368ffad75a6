/*
 * Builds a spreadsheet-style number format string from the separator, red-negative and decimal
 * settings of a numeric cell type.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 数值样式类型类
    /// </summary>
    public class PivotNumberCellType : PivotBaseCellType
    {
        #region  属性
        /// <summary>
        /// 小数位数
        /// </summary>
        [DefaultValue(-1)]
        public int DecimalPlaces { get; set; }

        /// <summary>
        /// 小数点分隔符
        /// </summary>
        [DefaultValue("")]
        public string DecimalSeparator { get; set; }

        /// <summary>
        /// 负数是否红色显示
        /// </summary>
        [DefaultValue(false)]
        public bool NegativeRed { get; set; }
        /// <summary>
        /// 千分位符
        /// </summary>
        [DefaultValue("")]
        public string Separator { get; set; }

        /// <summary>
        /// 是否显示分隔符
        /// </summary>
        [DefaultValue(false)]
        public bool ShowSeparator { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 得到格式化样式
        /// </summary>
        /// <returns></returns>
        public string GetNumberFormatter()
        {
            string format = "0";
            // The thousands pattern is used only when Separator is non-blank and ShowSeparator is
            // true. The separator text itself never enters the format.
            if (string.IsNullOrWhiteSpace(this.Separator) || !this.ShowSeparator)
            {
                if (this.NegativeRed)
                {
                    format = "0;[Red]0";
                }
            }
            else if (this.NegativeRed)
            {
                format = "#,##0;[Red]#,##0";
            }
            else
            {
                format = "#,##0";
            }
            // DecimalPlaces of 0 or below adds no decimal part. A new instance has DecimalPlaces 0
            // despite the DefaultValue(-1) attribute.
            if (DecimalPlaces > 0)
            {
                string str = "";
                for (int i = 0; i < this.DecimalPlaces; i++)
                {
                    str = str + '0';
                }
                // Replaces every "0", one per section, with "0." plus the zeros. For example, two
                // decimals turn "0;[Red]0" into "0.00;[Red]0.00".
                format = Regex.Replace(format, "0", "0." + str, RegexOptions.Compiled);
            }
            return format;
        }
        #endregion
    }
}
